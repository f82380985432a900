namespace SoldaRa.PointOfSale.ViewModels;

public class PosCurrencyDenominationView
{
    public int Id { get; set; }
}
