/*
 * Carries POS report filters: a byte FilterBy, a shift as text, a date range and an optional user.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosReportParametersView
{
    public byte FilterBy { get; set; }
    public string Shift { get; set; } = string.Empty;
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public int? UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
}
