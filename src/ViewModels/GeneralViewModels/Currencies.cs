namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class Currencies
{
    public byte Id { get; set; }
    public string CurrencyName { get; set; }
    public string CurrencyFullName { get; set; }
    public decimal Rate { get; set; } = 1;
    public byte DecimalPlaces { get; set; }
}
