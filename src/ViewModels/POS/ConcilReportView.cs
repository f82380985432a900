/*
 * Summarises one user's shift reconciliation as double totals for cash, discount, opening balance,
 * returns and FX, beside a list of UserReconciliation rows that starts empty.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ConcilReportView
{
    public double Cash { get; set; }
    public double Discount { get; set; }
    public double OpeningBalance { get; set; }
    public double Returns { get; set; }
    public List<UserReconciliation> SalesStatements { get; set; } = new();
    public int UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
    public double FX { get; set; }
    public int Id { get; set; }
    public int UserShiftId { get; set; }
}
