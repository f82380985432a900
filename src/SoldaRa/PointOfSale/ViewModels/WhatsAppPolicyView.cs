namespace SoldaRa.PointOfSale.ViewModels;

public class WhatsAppPolicyView
{
}
