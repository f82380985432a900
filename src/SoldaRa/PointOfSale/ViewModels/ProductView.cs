/*
 * A product as the POS lists and sells it: two names, barcode and SKU, price with its tax and
 * discount settings, quantity, tags and display flags such as image, weight printing and disabled.
 * Every string starts empty and the tag list starts empty, so none of them is null on a new
 * instance.
 */
using GaldaTra.Common.ViewModels.Masters;

namespace SoldaRa.PointOfSale.ViewModels;

public class ProductView
{
    public int BarcodeTypeId { get; set; }
    public int CategoryId { get; set; }
    public int Id { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public string ProductName2 { get; set; } = string.Empty;
    /// <summary>
    /// ProductTags and ProductTagsList hold tags in two forms, and nothing here keeps them in step.
    /// </summary>
    public string ProductTags { get; set; } = string.Empty;
    public List<TagVM> ProductTagsList { get; set; } = new();
    public int ProductTypeId { get; set; }
    public string Barcode { get; set; } = string.Empty;
    public string Sku { get; set; } = string.Empty;
    public string ImagePath { get; set; } = string.Empty;
    public decimal Price { get; set; }
    public decimal Tax { get; set; }
    /// <summary>
    /// TaxId may be null, while Tax is a separate plain decimal that is not derived from it here.
    /// </summary>
    public int? TaxId { get; set; }
    public bool IsTaxInclusive { get; set; }
    public bool IsBarcodeTaxInclusive { get; set; }
    public decimal DiscountAmount { get; set; }
    public bool IsDiscountPrecentage { get; set; }
    public decimal Quantity { get; set; }
    public decimal? RoyalityPtsPercentage { get; set; }
    public bool PrintWeight { get; set; }
    public bool HasImage { get; set; }
    public bool IsDisabled { get; set; }
}
