namespace SoldaRa.PointOfSale.ViewModels;

public class PosCustomerPtsView
{
}
