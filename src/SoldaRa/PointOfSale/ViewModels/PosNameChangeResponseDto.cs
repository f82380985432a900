namespace SoldaRa.PointOfSale.ViewModels;

public class PosNameChangeResponseDto
{
}
