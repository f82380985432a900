namespace SoldaRa.PointOfSale.ViewModels;

public class PosOpeningBalanceByDenominationDto
{
}
