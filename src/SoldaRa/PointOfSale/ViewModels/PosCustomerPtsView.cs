namespace SoldaRa.PointOfSale.ViewModels;

public class PosCustomerPtsView
{
    public int Id { get; set; }
}
