/*
 * Carries sales report inputs: a single date, a date range, a report type, a filter value and a
 * shift id as text.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosSalesReportParameters
{
    public DateTime Date { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public int InvoiceDetailsReportType { get; set; }
    public int SelectedFilterValue { get; set; }
    public string ShiftIdValue { get; set; } = string.Empty;
}
