/*
 * One denomination of a currency, with its value and unit.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosCurrencyDenominationView
{
    public int Id { get; set; }
    public double DenominationValue { get; set; }
    public string DenominationUnit { get; set; } = string.Empty;
    public byte PosCurrenciesId { get; set; }

    /// <summary>
    /// Holds only numbers and a string, so the copy is independent.
    /// </summary>
    public PosCurrencyDenominationView Clone() => (PosCurrencyDenominationView)MemberwiseClone();
}
