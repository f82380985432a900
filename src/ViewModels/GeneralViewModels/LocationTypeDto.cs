/*
 * Pairs a byte location type id with its name, which starts empty.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class LocationTypeDto
{
    public byte Id { get; set; }
    public string TypeName { get; set; } = string.Empty;
}
