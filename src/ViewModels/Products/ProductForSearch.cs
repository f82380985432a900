using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.ViewModels.Products;

/// <summary>
/// A product as the product search answers it, with its units and its supplier references.
/// </summary>
public class ProductForSearch
{
    public int Id { get; set; }
    public string Sku { get; set; }
    public string ProductName { get; set; }
    public bool Disabled { get; set; }
    public bool Expires { get; set; }
    public List<ProductUnitPO> ProductUnits { get; set; } = new();
    public List<ProductSearchSupplierReferenceDto> ProductSupplierReferences { get; set; }

    /// <summary>
    /// The product as a document line holds it.
    /// </summary>
    public StockDetailProduct ConvertToProductPO() => new()
    {
        Id = Id,
        Disabled = Disabled,
        ProductUnits = ProductUnits,
    };
}
