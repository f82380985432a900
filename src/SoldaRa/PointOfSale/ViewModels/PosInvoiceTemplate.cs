/*
 * PDF bytes with a report name, keyed in the POS store by ReportId.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosInvoiceTemplate
{
    public byte[] PdfData { get; set; }
    public int ReportId { get; set; }
    public string ReportName { get; set; } = string.Empty;
}
