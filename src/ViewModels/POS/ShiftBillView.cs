/*
 * Describes one bill of a shift: barcode, code, date, quantity, status id and name, and its
 * payment amounts per type id.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ShiftBillView
{
    public string InvoiceBarcode { get; set; } = string.Empty;
    public byte StatusId { get; set; }
    public List<GroupedInvoicePaymentDto> InvoicePayments { get; set; } = new();
    public string InvoiceCode { get; set; } = string.Empty;
    public DateTime InvoiceDate { get; set; }
    public double Quantity { get; set; }
    public string StatusName { get; set; } = string.Empty;
}
