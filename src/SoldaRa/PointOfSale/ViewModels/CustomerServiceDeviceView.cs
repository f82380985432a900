namespace SoldaRa.PointOfSale.ViewModels;

public class CustomerServiceDeviceView
{
    public int Id { get; set; }
}
