namespace SoldaRa.PointOfSale.ViewModels;

public class CompanyReciptView
{
}
