/*
 * Carries the full detail of one product: titles, type, category, brand, manufacturer, origin,
 * expiry, company and location, the related product entries and the purchase and sales taxes. Text
 * members default to empty strings. Ids that are optional are nullable.
 */
using GaldaTra.Common.ViewModels.Products;
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;

public class ProductDetailDto
{
    public int Id { get; set; }
    public byte ProductTypeId { get; set; }
    public string ProductTitle { get; set; } = string.Empty;
    public string ProductTitle2 { get; set; } = string.Empty;
    /// <summary>
    /// Description and UnitCategoryName are nullable but start as empty strings, so they are null
    /// only when something sets them to null.
    /// </summary>
    public string? Description { get; set; } = string.Empty;
    public int? BrandId { get; set; }
    public int CategoryId { get; set; }
    public byte UnitCategoryId { get; set; }
    public bool HasVariants { get; set; }
    public string? UnitCategoryName { get; set; } = string.Empty;
    public string TypeName { get; set; } = string.Empty;
    public string ForeignTypeName { get; set; } = string.Empty;
    public string BrandName { get; set; } = string.Empty;
    public string ManufacturerName { get; set; } = string.Empty;
    public short? ManufacturerId { get; set; }
    public string OriginCountry { get; set; } = string.Empty;
    public byte? CountryId { get; set; }
    public bool Expires { get; set; }
    public bool Disabled { get; set; }
    public byte? CompanyId { get; set; }
    public short? LocationId { get; set; }
    public DateTime? ExpiryDate { get; set; }
    /// <summary>
    /// Products, PurchaseTax and SalesTax have no initializer and are null until assigned.
    /// </summary>
    public List<NewProductDto>? Products { get; set; }
    public ProductTax? PurchaseTax { get; set; }
    public ProductTax? SalesTax { get; set; }
    public bool ScaleBarcode { get; set; }
}
