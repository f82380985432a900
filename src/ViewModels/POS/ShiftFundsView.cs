/*
 * Summarises a shift's funds: sequence name, start date, opening balance, a closed flag, the
 * current user count and a start date grouping string.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ShiftFundsView
{
    public int Id { get; set; }
    public string SequenceName { get; set; } = string.Empty;
    public DateTime StartingDate { get; set; }
    public double OpeningBalance { get; set; }
    public bool IsClosed { get; set; }
    public int CurrUsers { get; set; }
    public string StartingDateGrouping { get; set; } = string.Empty;
}
