/*
 * Stock report options; Clone copies every member, and all are values or strings, so edits to the
 * copy stay separate.
 */
namespace GaldaTra.Common.ViewModels.Reports;

public class StockReportParameters
{
    public bool IsSales { get; set; } = true;
    /// <summary>
    /// Both defaults are taken at construction, so a new object covers the 24 hours before it was
    /// created.
    /// </summary>
    public DateTime DateFrom { get; set; } = DateTime.Now.AddDays(-1);
    public DateTime DateTo { get; set; } = DateTime.Now;
    public string? Code { get; set; }
    public string? DocumentTypesListString { get; set; }
    public StockReportParameters Clone()
    {
        return (StockReportParameters)MemberwiseClone();
    }
}
