/*
 * Holds an id and InvoiceHeaderId, its foreign key to the invoice in the POS store.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class InvoiceDeliveryDetailView
{
    public int Id { get; set; }
    public int InvoiceHeaderId { get; set; }
}
