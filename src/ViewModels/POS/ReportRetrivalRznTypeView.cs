/*
 * Pairs a reason type id with its name.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ReportRetrivalRznTypeView
{
    public int Id { get; set; }
    public string ReasonName { get; set; } = string.Empty;
}
