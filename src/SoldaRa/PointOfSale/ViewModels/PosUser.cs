namespace SoldaRa.PointOfSale.ViewModels;

public class PosUser
{
}
