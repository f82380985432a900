namespace SoldaRa.PointOfSale.ViewModels;

public class InvoiceDetailViewModel
{
}
