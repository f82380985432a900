/*
 * Carries report filter choices, a report type, a user id and a shift id, with both dates held as
 * strings rather than DateTime.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ReportSelectionFilterViewV2
{
    public int SelectedFilterValue { get; set; }
    public int SelectedSubFilterValue { get; set; }
    public int InvoiceDetailsReportType { get; set; }
    public string DateFrom { get; set; } = string.Empty;
    public string DateTo { get; set; } = string.Empty;
    public int UserId { get; set; }
    public string ShiftId { get; set; } = string.Empty;
}
