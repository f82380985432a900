namespace SoldaRa.PointOfSale.ViewModels;

public class UserPermissions
{
}
