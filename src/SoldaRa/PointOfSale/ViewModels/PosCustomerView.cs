namespace SoldaRa.PointOfSale.ViewModels;

public class PosCustomerView
{
}
