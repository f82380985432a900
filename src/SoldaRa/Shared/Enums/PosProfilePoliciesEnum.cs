/*
 * POS profile policy ids for voiding, cancelling, holding sales and replacements.
 */
namespace SoldaRa.Shared.Enums;

public enum PosProfilePoliciesEnum
{
    VoidInvoice = 2,
    CancelationOfInvoice = 3,
    HoldingSale = 7,
    Replacement = 8,
}
