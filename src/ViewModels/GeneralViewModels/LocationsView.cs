/*
 * Pairs a short location id with its name, which starts empty.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class LocationsView
{
    public short Id { get; set; }
    public string LocationName { get; set; } = string.Empty;
}
