/*
 * A count of one currency denomination, with its value and unit, for a POS profile.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosOpeningBalanceByDenominationDto
{
    public short PosProfileId { get; set; }
    public int Id { get; set; }
    public int PosCurrencyDenominationsId { get; set; }
    public double DenominationValue { get; set; }
    public string DenominationUnit { get; set; } = string.Empty;
    public int Count { get; set; }
}
