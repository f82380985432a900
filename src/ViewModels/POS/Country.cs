/*
 * Holds a country's name and its numeric, three-letter and two-letter codes as strings.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class Country
{
    public string Name { get; set; } = string.Empty;
    public string NumericCode { get; set; } = string.Empty;
    public string ThreeLetterCode { get; set; } = string.Empty;
    public string TwoLetterCode { get; set; } = string.Empty;
}
