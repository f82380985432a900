/*
 * Holds one report filter choice, a text box value and a date.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ReportFilterDataView
{
    public int SelectReportFilterValue { get; set; }
    public string TextboxValue { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to the local time at which the instance is created.
    /// </summary>
    public DateTime DateSelectionValue { get; set; } = DateTime.Now;
}
