/*
 * Holds one currency row: a decimal Rate, symbol, labels, byte DecimalPlaces and Rounding, and two
 * flags. CompanyId is nullable, and every string starts empty, not null.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class Currencies
{
    public byte Id { get; set; }
    public string CurrencyName { get; set; } = string.Empty;
    public string CurrencyFullName { get; set; } = string.Empty;
    public decimal Rate { get; set; }
    public bool BaseUnit { get; set; }
    public string Symbol { get; set; } = string.Empty;
    public byte DecimalPlaces { get; set; }
    public byte Rounding { get; set; }
    public bool IsRight { get; set; }
    public string Label { get; set; } = string.Empty;
    public string LabelSubUnit { get; set; } = string.Empty;
    public byte? CompanyId { get; set; }
}
