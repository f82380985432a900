namespace SoldaRa.PointOfSale.ViewModels;

public class PosCurrencyDenominationView
{
}
