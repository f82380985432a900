/*
 * Holds the count of one denomination in a POS profile's opening balance, with that denomination's
 * value and unit.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosOpeningBalanceByDenominationView
{
    public int Id { get; set; }
    public short PosProfileId { get; set; }
    public int PosCurrencyDenominationsId { get; set; }
    public double DenominationValue { get; set; }
    public string DenominationUnit { get; set; } = string.Empty;
    public int Count { get; set; }

    /// <summary>
    /// Clone copies every member, all values or strings, so it is independent.
    /// </summary>
    public PosOpeningBalanceByDenominationView Clone() => (PosOpeningBalanceByDenominationView)MemberwiseClone();
}
