namespace SoldaRa.PointOfSale.ViewModels;

public class PosOpeningBalanceByDenominationDto
{
    public short PosProfileId { get; set; }
}
