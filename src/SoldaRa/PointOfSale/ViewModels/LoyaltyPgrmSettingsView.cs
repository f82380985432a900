namespace SoldaRa.PointOfSale.ViewModels;

public class LoyaltyPgrmSettingsView
{
}
