namespace SoldaRa.PointOfSale.ViewModels;

public class PosProfileView
{
}
