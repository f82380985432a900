/*
 * WhatsApp settings: whether customer invoices are sent and whether a session is active.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class WhatsAppPolicyView
{
    public int Id { get; set; }
    public bool DoSendCustomerInvoice { get; set; }
    public bool IsSessionActive { get; set; }
}
