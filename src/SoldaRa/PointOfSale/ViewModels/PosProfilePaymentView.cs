namespace SoldaRa.PointOfSale.ViewModels;

public class PosProfilePaymentView
{
    public int Id { get; set; }
}
