namespace SoldaRa.PointOfSale.ViewModels;

public class UserExtraDetailsDto
{
}
