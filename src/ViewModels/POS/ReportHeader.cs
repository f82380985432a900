/*
 * Lists user reconciliations with the name and user name of whoever printed them.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ReportHeader
{
    public List<UserReconciliation> UserReconciliations { get; set; } = new();
    public string PrintedBy { get; set; } = string.Empty;
    public string PrintedByUserName { get; set; } = string.Empty;
}
