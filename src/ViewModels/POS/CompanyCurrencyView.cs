/*
 * Holds a company currency's name, decimal places and main currency id.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class CompanyCurrencyView
{
    public string CurrencyName { get; set; } = string.Empty;
    public int DecimalPlaces { get; set; }
    /// <summary>
    /// With 2 places this gives "#0.00", so 3.456 formats as "3.46"; zero or fewer places give
    /// "#0".
    /// </summary>
    public string DecimalPlacesString => DecimalPlaces > 0 ? "#0." + new string('0', DecimalPlaces) : "#0";
    public byte? MainCurrencyId { get; set; }
}
