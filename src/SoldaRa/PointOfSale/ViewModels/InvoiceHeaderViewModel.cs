namespace SoldaRa.PointOfSale.ViewModels;

public class InvoiceHeaderViewModel
{
}
