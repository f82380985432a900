namespace GaldaTra.Common.ViewModels.POS;

public class PosSalesReportParameters
{
    public DateTime Date { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public string InvoiceDetailsReportType { get; set; } = string.Empty;
    public string SelectedFilterValue { get; set; } = string.Empty;
    public string ShiftIdValue { get; set; } = string.Empty;
}
