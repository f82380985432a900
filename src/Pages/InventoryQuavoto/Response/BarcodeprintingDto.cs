/*
 * A memberless class; instances carry no values as written here.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Response;

public class BarcodeprintingDto
{
}
