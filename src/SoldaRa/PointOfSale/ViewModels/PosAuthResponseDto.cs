namespace SoldaRa.PointOfSale.ViewModels;

public class PosAuthResponseDto
{
}
