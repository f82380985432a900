/*
 * One points entry for a customer: points received, net amount, date, description and the invoice
 * guid it came from.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosCustomerPtsView
{
    public int Id { get; set; }
    public string Description { get; set; } = string.Empty;
    public string InvoiceHeaderGuid { get; set; } = string.Empty;
    public decimal NetAmount { get; set; }
    public int PosCustomersId { get; set; }
    public decimal PtsReceived { get; set; }
    public DateTime TransactionDate { get; set; }
}
