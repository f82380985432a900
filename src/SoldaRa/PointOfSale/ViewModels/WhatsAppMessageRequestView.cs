/*
 * A request to message a customer over WhatsApp about the invoice with this barcode.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class WhatsAppMessageRequestView
{
    public int CustomerId { get; set; }
    public string InvoiceBarcode { get; set; } = string.Empty;
}
