namespace SoldaRa.PointOfSale.ViewModels;

public class PosProfileProductView
{
}
