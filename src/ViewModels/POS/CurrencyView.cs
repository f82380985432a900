/*
 * Describes one POS currency with a double Rate, a string BaseUnit and its list of denominations.
 */
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.ViewModels.POS;

public class CurrencyView
{
    public byte Id { get; set; }
    public string CurrencyName { get; set; } = string.Empty;
    public string CurrencyFullName { get; set; } = string.Empty;
    public double Rate { get; set; }
    public string BaseUnit { get; set; } = string.Empty;
    public string Symbol { get; set; } = string.Empty;
    public int DecimalPlaces { get; set; }
    public double Rounding { get; set; }
    public bool IsRight { get; set; }
    public string Label { get; set; } = string.Empty;
    public string LabelSubUnit { get; set; } = string.Empty;
    public bool ShowInProfiles { get; set; }
    public List<PosCurrencyDenominationView> PosCurrencyDenominations { get; set; } = new();

    /// <summary>
    /// Clone is shallow: the copy gets its own value fields but shares the same
    /// PosCurrencyDenominations list, so adding or removing a denomination on either one shows on
    /// both.
    /// </summary>
    public CurrencyView Clone() => (CurrencyView)MemberwiseClone();
}
