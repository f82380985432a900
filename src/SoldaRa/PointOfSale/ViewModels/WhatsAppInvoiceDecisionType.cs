/*
 * Whether an invoice should be sent to the customer over WhatsApp.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class WhatsAppInvoiceDecisionType
{
    public bool DoSendInvoice { get; set; }
}
