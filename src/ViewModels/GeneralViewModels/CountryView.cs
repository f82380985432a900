/*
 * Pairs a byte country id with its name, which starts null.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class CountryView
{
    public byte Id { get; set; }
    public string CountryName { get; set; }
}
