/*
 * Carries one product with its master id, two names, SKU, cost, stock quantity, audit names and
 * dates, and lists of units, images, supplier references and attribute variants. The lists,
 * numbers and dates may be null, while the strings start empty instead.
 */
using GaldaTra.Common.ViewModels.Products;
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;

public class NewProductDto
{
    public int Id { get; set; }
    public int ProductMasterId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public string ProductName2 { get; set; } = string.Empty;
    public string Sku { get; set; } = string.Empty;
    public string? Remarks { get; set; }
    public double? Cost { get; set; }
    public double? StockQuantity { get; set; }
    public string BaseUnitName { get; set; } = string.Empty;
    public string CreatedByName { get; set; } = string.Empty;
    public string UpdatedByName { get; set; } = string.Empty;
    public DateTime? DateCreated { get; set; }
    public DateTime? DateLastModified { get; set; }
    public List<ProductUnitsDto>? ProductUnits { get; set; }
    public List<ProductImagesDto>? ProductImages { get; set; }
    public List<SupplierReferenceDto>? ProductSupplierReferences { get; set; }
    public List<ProductVariantsDto>? ProductAttributeVariants { get; set; }
}
