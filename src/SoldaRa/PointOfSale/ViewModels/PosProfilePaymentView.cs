namespace SoldaRa.PointOfSale.ViewModels;

public class PosProfilePaymentView
{
}
