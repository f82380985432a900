namespace SoldaRa.PointOfSale.ViewModels;

public class SyncLog
{
}
