namespace SoldaRa.PointOfSale.ViewModels;

public class UserProfileOpeningBalanceDto
{
}
