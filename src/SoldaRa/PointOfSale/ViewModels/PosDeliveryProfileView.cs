namespace SoldaRa.PointOfSale.ViewModels;

public class PosDeliveryProfileView
{
}
