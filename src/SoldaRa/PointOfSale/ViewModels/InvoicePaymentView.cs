namespace SoldaRa.PointOfSale.ViewModels;

public class InvoicePaymentView
{
}
