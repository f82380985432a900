/*
 * Describes one country by name, image, currency code and its numeric, three-letter and two-letter
 * codes, all strings that start empty.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class Countries
{
    public string CountryImage { get; set; } = string.Empty;
    public string CurrencyCode { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string NumericCode { get; set; } = string.Empty;
    public string ThreeLetterCode { get; set; } = string.Empty;
    public string TwoLetterCode { get; set; } = string.Empty;
}
