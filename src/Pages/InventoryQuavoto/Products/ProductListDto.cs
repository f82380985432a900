/*
 * Holds one row of a product list: names, SKU, category, barcode, cost, retail, stock, unit,
 * supplier, image, tags and whether the product has variants or is disabled.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;
public class ProductListDto
{
    public int Id { get; set; }
    public int ProductMasterId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public string ProductName2 { get; set; } = string.Empty;
    public string SKU { get; set; } = string.Empty;
    public int CategoryId { get; set; }
    public string TypeName { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string Barcode { get; set; } = string.Empty;
    /// <summary>
    /// Cost, Retail and Stock are nullable, so null, meaning no value, stays distinct from 0. Cost
    /// is double and Retail is decimal.
    /// </summary>
    public double? Cost { get; set; }
    public decimal? Retail { get; set; }
    public double? Stock { get; set; }
    public string UOM { get; set; } = string.Empty;
    public int SupplierId { get; set; }
    public string? SupplierName { get; set; }
    public string? ProductSupplierCode { get; set; }
    public string ImagePath { get; set; } = string.Empty;
    public string ImageBase64 { get; set; } = string.Empty;
    public bool? HasVariants { get; set; }
    public bool Disabled { get; set; }
    /// <summary>
    /// ProductTags starts as a shared empty array. TagString is a separate member, and nothing here
    /// keeps the two in step.
    /// </summary>
    public string[] ProductTags { get; set; } = Array.Empty<string>();
    public string TagString { get; set; } = string.Empty;

}
