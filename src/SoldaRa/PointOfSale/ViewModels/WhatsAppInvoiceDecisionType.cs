namespace SoldaRa.PointOfSale.ViewModels;

public class WhatsAppInvoiceDecisionType
{
}
