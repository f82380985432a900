/*
 * A payment tied to a returned invoice, carrying old and return barcodes, payment type, currency,
 * rate and an optional customer. Every string starts empty.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class InvoicereturnedpaymentView
{
    public decimal Amount { get; set; }
    public int? CurrencyId { get; set; }
    public string CurrencyName { get; set; } = string.Empty;
    public int Id { get; set; }
    public int InvoiceHeaderId { get; set; }
    public string OldBarcode { get; set; } = string.Empty;
    public byte PaymentTypeId { get; set; }
    public string PaymentTypeName { get; set; } = string.Empty;
    public PosCustomerView? PosCustomer { get; set; }
    public decimal? Rate { get; set; }
    public string ReturnInvoiceBarcode { get; set; } = string.Empty;
}
