namespace SoldaRa.PointOfSale.ViewModels;

public class LoyaltyPgrmSettingsView
{
    public int Id { get; set; }
}
