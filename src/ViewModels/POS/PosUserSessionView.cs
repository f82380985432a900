/*
 * Holds a session id with optional start and end dates.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosUserSessionView
{
    public int Id { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
}
