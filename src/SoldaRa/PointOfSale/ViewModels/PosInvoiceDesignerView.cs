/*
 * Per-company strings for the invoice's description, total amount, paid, balance, reference,
 * reference number and comment. Clone copies only ints and strings, so it shares nothing with the
 * original.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosInvoiceDesignerView
{
    public int Id { get; set; }
    public int CompanyId { get; set; }
    public string Description { get; set; } = string.Empty;
    public string TotalAmount { get; set; } = string.Empty;
    public string Paid { get; set; } = string.Empty;
    public string Balance { get; set; } = string.Empty;
    public string Reference { get; set; } = string.Empty;
    public string ReferenceNumber { get; set; } = string.Empty;
    public string Comment { get; set; } = string.Empty;

    public PosInvoiceDesignerView Clone() => (PosInvoiceDesignerView)MemberwiseClone();
}
