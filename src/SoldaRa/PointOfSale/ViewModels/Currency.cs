/*
 * A currency with its decimal places, an optional rate and its denominations, the list starting
 * empty.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class Currency
{
    public List<PosCurrencyDenominationView> PosCurrencyDenominations { get; set; } = new();
    public int Id { get; set; }
    public string CurrencyName { get; set; } = string.Empty;
    public byte DecimalPlaces { get; set; }
    public decimal? Rate { get; set; }
}
