namespace SoldaRa.PointOfSale.ViewModels;

public class PosCurrencyDenominationView
{
    public int Id { get; set; }
    public double DenominationValue { get; set; }
    public string DenominationUnit { get; set; } = string.Empty;
}
