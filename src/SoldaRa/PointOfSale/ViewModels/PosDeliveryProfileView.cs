namespace SoldaRa.PointOfSale.ViewModels;

public class PosDeliveryProfileView
{
    public int Id { get; set; }
}
