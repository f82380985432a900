/*
 * Logs one report retrieval: the report type and name, the retrieving user, an optional associated
 * user, the date, a free-text reason and a reason type, and a shift association id.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ReportRetrivalHistoryView
{
    public int Id { get; set; }
    public int ReportTypeid { get; set; }
    public string ReportName { get; set; } = string.Empty;
    public int UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
    public int? UserAssociationId { get; set; }
    public string UserAssociationName { get; set; } = string.Empty;
    public DateTime RetrivalDate { get; set; }
    public string Reason { get; set; } = string.Empty;
    public int ReasonTypeid { get; set; }
    public string ReasonTypeName { get; set; } = string.Empty;
    public int ShiftAssocationId { get; set; }
}
