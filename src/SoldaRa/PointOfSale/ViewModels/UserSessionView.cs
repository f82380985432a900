/*
 * A user's session within a shift: start date and optional end date, shift and shift-user ids, a
 * connection string, and flags for a session started or updated offline.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class UserSessionView
{
    public string ConnectionString { get; set; } = string.Empty;
    public DateTime? EndDate { get; set; }
    public int Id { get; set; }
    public int ShiftId { get; set; }
    public int ShiftUserId { get; set; }
    public DateTime StartDate { get; set; }
    public bool StartedOffline { get; set; }
    public int UserId { get; set; }
    public bool UpdatedOffline { get; set; }
}
