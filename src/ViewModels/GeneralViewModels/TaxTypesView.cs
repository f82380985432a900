/*
 * Holds an int tax type id with two names, both empty by default.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class TaxTypesView
{
    public int Id { get; set; }
    public string TypeName { get; set; } = string.Empty;
    public string TypeName2 { get; set; } = string.Empty;
}
