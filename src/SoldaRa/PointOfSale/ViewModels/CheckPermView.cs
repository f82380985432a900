namespace SoldaRa.PointOfSale.ViewModels;

public class CheckPermView
{
}
