/*
 * Lists the reference codes one supplier has for a product and records which reference was chosen.
 * The supplier appears as an id, a name and a search record.
 */
using GaldaTra.Common.ViewModels.Products;
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;

public class ReferencesList
{
    public int? supplierId { get; set; }
    public string SupplierName { get; set; } = string.Empty;
    public string ChosenReference { get; set; } = string.Empty;
    public SearchSupplierDTO Supplier { get; set; } = new SearchSupplierDTO();
    public List<string> ProductReferences { get; set; } = new List<string>();
}
