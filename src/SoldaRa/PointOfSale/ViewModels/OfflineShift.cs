namespace SoldaRa.PointOfSale.ViewModels;

public class OfflineShift
{
}
