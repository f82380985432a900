namespace SoldaRa.PointOfSale.ViewModels;

public class Currency
{
}
