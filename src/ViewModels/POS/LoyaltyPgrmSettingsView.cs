/*
 * Holds one company's loyalty program settings as numbers plus a currency label.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class LoyaltyPgrmSettingsView
{
    public int Id { get; set; }
    public int CompanyId { get; set; }
    public byte BasePoint { get; set; }
    public double BaseDenominationValue { get; set; }
    public double CurrencyEquivBase { get; set; }
    public string Currencylabel { get; set; } = string.Empty;
    public double MinRedeemLimit { get; set; }
    public double BonusPts { get; set; }

    /// <summary>
    /// Every member is a value type or a string, so Clone yields an independent copy.
    /// </summary>
    public LoyaltyPgrmSettingsView Clone() => (LoyaltyPgrmSettingsView)MemberwiseClone();
}
