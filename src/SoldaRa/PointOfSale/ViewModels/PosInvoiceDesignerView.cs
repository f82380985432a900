namespace SoldaRa.PointOfSale.ViewModels;

public class PosInvoiceDesignerView
{
}
