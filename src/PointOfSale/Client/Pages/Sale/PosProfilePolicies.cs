/*
 * Printing options numbered one to seven, each naming what a receipt or invoice prints.
 */
namespace PointOfSale.Client.Pages.Sale;

public enum PosProfilePolicies
{
    PrintLogo = 1,
    PrintQrCodeInReceipt = 2,
    PrintArabicArticleDescription = 3,
    PrintBarcodeOnInvoice = 4,
    PrintSignaturOnInvoice = 5,
    PrintLoyaltyProgramDetails = 6,
    PrintVoidedItemsOnInvoice = 7,
}
