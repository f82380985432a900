/*
 * Describes a batch of products for entry or editing. A BatchProductMasterVM holds the shared
 * category, brand, type and unit-category fields and a list of BatchProductVM rows. Each row
 * repeats those fields beside its own SKU, name, units, attribute variants and supplier
 * references. Neither class has logic; both are only filled and read.
 */
using GaldaTra.Common.Pages.InventoryQuavoto.Products;

namespace GaldaTra.Common.ViewModels.Products;

public class BatchProductMasterVM
{
    public int Id { get; set; }
    public byte UnitCategoryId { get; set; }
    public bool HasVariants { get; set; } = false;
    public int CategoryId { get; set; }
    public int? BrandId { get; set; }
    public string ProductTitle { get; set; } = string.Empty;
    public byte ProductTypeId { get; set; } = 1;
    public string CategoryName { get; set; } = string.Empty;
    public string BrandName { get; set; } = string.Empty;
    public List<BatchProductVM> Products { get; set; } = new();
}

public class BatchProductVM
{
    public byte UnitCategoryId { get; set; }
    public bool HasVariants { get; set; } = false;
    public int CategoryId { get; set; }
    public int? BrandId { get; set; }
    public int Id { get; set; }
    public int ProductMasterId { get; set; }
    public string? ProductReference { get; set; }
    public byte ProductTypeId { get; set; } = 1;
    public string CategoryName { get; set; } = string.Empty;
    public string BrandName { get; set; } = string.Empty;
    public int BaseUnitId { get; set; }
    public string? Sku { get; set; } = string.Empty;
    public string ProductName { get; set; } = string.Empty;
    /// <summary>
    /// Has no initializer, so it is null until assigned, unlike ProductUnits below, which starts as
    /// an empty list.
    /// </summary>
    public List<ProductVariantsDto> ProductAttributeVariants { get; set; }
    public List<BatchProductUnitVm> ProductUnits { get; set; } = new();
    public List<SupplierReferenceDto>? ProductSupplierReferences { get; set; }
}
