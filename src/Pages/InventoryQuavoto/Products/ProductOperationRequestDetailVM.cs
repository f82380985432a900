/*
 * An empty type; as written it has no members and carries no data.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;

public class ProductOperationRequestDetailVM
{
}
