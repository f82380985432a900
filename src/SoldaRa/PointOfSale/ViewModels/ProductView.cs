namespace SoldaRa.PointOfSale.ViewModels;

public class ProductView
{
}
