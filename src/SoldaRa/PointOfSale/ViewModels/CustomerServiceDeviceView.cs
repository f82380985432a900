namespace SoldaRa.PointOfSale.ViewModels;

public class CustomerServiceDeviceView
{
}
