/*
 * Records one loyalty points entry of a customer: the invoice's net amount, the points received,
 * date and description, the invoice's guid and barcode as strings, and the cashier.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosCustomerPtsView
{
    public int Id { get; set; }
    public int PosCustomersId { get; set; }
    public double NetAmount { get; set; }
    public double PtsReceived { get; set; }
    public DateTime TransactionDate { get; set; }
    public string Description { get; set; } = string.Empty;
    public string InvoiceHeaderGuid { get; set; } = string.Empty;
    public string InvoiceBarcode { get; set; } = string.Empty;
    public int CashierId { get; set; }
    public string CashierName { get; set; } = string.Empty;
}
