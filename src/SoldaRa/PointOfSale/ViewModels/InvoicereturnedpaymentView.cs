namespace SoldaRa.PointOfSale.ViewModels;

public class InvoicereturnedpaymentView
{
}
