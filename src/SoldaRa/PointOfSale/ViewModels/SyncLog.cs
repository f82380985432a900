/*
 * One sync log entry: a disconnection time and whether it is synced.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class SyncLog
{
    public DateTime DisconnectionTime { get; set; }
    public bool IsSynced { get; set; }
    public int Id { get; set; }
}
