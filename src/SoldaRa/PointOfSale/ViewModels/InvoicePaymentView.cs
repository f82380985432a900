/*
 * A payment on an invoice: type, currency, optional rate, amount, extra amount and a return
 * invoice barcode. All members are values or strings, so Clone shares nothing.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class InvoicePaymentView
{
    public decimal Amount { get; set; }

    public int? CurrencyId { get; set; }
    public string CurrencyName { get; set; } = string.Empty;
    public decimal ExtraAmount { get; set; }
    public int Id { get; set; }
    public int InvoiceHeaderId { get; set; }
    public byte PaymentTypeId { get; set; }
    public string PaymentTypeName { get; set; } = string.Empty;
    public decimal? Rate { get; set; }
    /// <summary>
    /// Unlike the other strings it has no default, so it is null until set.
    /// </summary>
    public string ReturnInvoiceBarcode { get; set; }
    public bool UpdatedOffline { get; set; }

    public InvoicePaymentView Clone() => (InvoicePaymentView)MemberwiseClone();
    public string PaymentTypeForignName { get; set; } = string.Empty;
}
