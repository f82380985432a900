namespace SoldaRa.PointOfSale.ViewModels;

public class UserDto
{
}
