/*
 * A discount given by amount or by percent, each also held as a string. It refers to an invoice, a
 * detail and an optional Line.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class InvoiceDiscountView
{
    public decimal Amount { get; set; }
    public string AmountInString { get; set; } = string.Empty;
    public bool ByPercent { get; set; }
    public int DetailId { get; set; }
    public int InvoiceId { get; set; }
    public int? Line { get; set; }
    public decimal Percent { get; set; }
    public string PercentInString { get; set; } = string.Empty;
}
