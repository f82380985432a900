/*
 * A shift with its profile, start date, and flags for closed and created offline.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class OfflineShift
{
    public bool CreatedOffline { get; set; }
    public int Id { get; set; }
    public bool IsClosed { get; set; }
    public int PosProfileId { get; set; }
    public DateTime StartingDate { get; set; }
}
