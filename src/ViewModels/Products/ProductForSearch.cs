using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.ViewModels.Products;

/// <summary>
/// A product as the product search answers it, with its units and its supplier references.
/// </summary>
public class ProductForSearch
{
    public int Id { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public string ProductName2 { get; set; } = string.Empty;
    public string Sku { get; set; } = string.Empty;
    public string CategoryName { get; set; } = string.Empty;
    public string UnitCategoryName { get; set; } = string.Empty;
    public bool Disabled { get; set; }
    public bool Expires { get; set; }
    public string? FeaturedImagePath { get; set; }
    public string? Base64Image { get; set; }
    public List<ProductUnitPO> ProductUnits { get; set; } = new();
    public List<ProductSearchSupplierReferenceDto>? ProductSupplierReferences { get; set; }

    /// <summary>
    /// The product as a document line holds it.
    /// </summary>
    public StockDetailProduct ConvertToProductPO() => new()
    {
        Id = Id,
        Disabled = Disabled,
        CategoryName = CategoryName,
        ProductUnits = ProductUnits,
    };
}
