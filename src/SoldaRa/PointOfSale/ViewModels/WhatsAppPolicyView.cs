namespace SoldaRa.PointOfSale.ViewModels;

public class WhatsAppPolicyView
{
    public int Id { get; set; }
}
