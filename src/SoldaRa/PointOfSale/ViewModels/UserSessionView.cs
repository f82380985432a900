namespace SoldaRa.PointOfSale.ViewModels;

public class UserSessionView
{
}
