namespace GaldaTra.Common.ViewModels.POS;

public class ReportHeader
{
    public List<UserReconciliation> UserReconciliations { get; set; } = new();
}
