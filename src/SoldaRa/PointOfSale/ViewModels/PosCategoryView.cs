namespace SoldaRa.PointOfSale.ViewModels;

public class PosCategoryView
{
}
