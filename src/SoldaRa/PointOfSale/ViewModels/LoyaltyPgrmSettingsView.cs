/*
 * Loyalty settings: base point, bonus points, currency equivalent and label, and an optional
 * minimum redeem limit.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class LoyaltyPgrmSettingsView
{
    public int Id { get; set; }
    public int BasePoint { get; set; }
    public decimal BonusPts { get; set; }
    public decimal CurrencyEquivBase { get; set; }
    public string Currencylabel { get; set; } = string.Empty;
    public decimal? MinRedeemLimit { get; set; }
}
