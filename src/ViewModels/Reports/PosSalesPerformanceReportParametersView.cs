/*
 * Filter for POS sales performance reports, holding an optional barcode; Clone returns a shallow
 * copy with the same value.
 */
namespace GaldaTra.Common.ViewModels.Reports;

public class PosSalesPerformanceReportParametersView
{
    public string? Barcode { get; set; }

    public PosSalesPerformanceReportParametersView Clone()
    {
        return (PosSalesPerformanceReportParametersView)MemberwiseClone();
    }
}
