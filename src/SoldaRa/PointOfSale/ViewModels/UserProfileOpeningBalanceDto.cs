/*
 * A POS profile's opening-balance settings for a company and location: a default amount, the
 * OpeningBalanceByDenomaination flag, a per-denomination list and the POS currency.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class UserProfileOpeningBalanceDto
{
    public short CompanyId { get; set; }
    public byte? CurrencyId { get; set; }
    /// <summary>
    /// This is a double, unlike the decimal OpeningBalance of PosShiftUserView, so moving a value
    /// between them needs a cast.
    /// </summary>
    public double DefaultOpeningBalance { get; set; }
    public short LocationId { get; set; }
    public string LocationName { get; set; } = string.Empty;
    public bool OpeningBalanceByDenomaination { get; set; }
    public Currency PosCurrency { get; set; }
    public List<PosOpeningBalanceByDenominationDto> PosOpeningBalanceByDenomination { get; set; } = new();
    public short ProfileId { get; set; }
}
