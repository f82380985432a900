namespace SoldaRa.PointOfSale.ViewModels;

public class PosOpeningBalanceByDenominationDto
{
    public short PosProfileId { get; set; }
    public int Id { get; set; }
}
