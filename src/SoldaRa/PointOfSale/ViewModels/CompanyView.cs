namespace SoldaRa.PointOfSale.ViewModels;

public class CompanyView
{
}
