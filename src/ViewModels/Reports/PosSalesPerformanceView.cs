/*
 * One row of a POS sales report per product. It holds price, quantity, amount, discount, tax and
 * cost figures, with the product's id, SKU, barcode, description and image details, and its
 * category and location. Unlike the category-level row, it has no tax-inclusive price. Nullable
 * annotations are enabled for this file.
 */
#nullable enable
using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.ViewModels.Reports;
public class PosSalesPerformanceView
{
    public int CategoryId { get; set; }
    public byte? CategoryLevel { get; set; }
    public double? GrandTotal { get; set; }
    /// <summary>
    /// Nothing here ties this flag to ProductImagePath, so whoever fills the row sets both.
    /// </summary>
    public bool ProductHasImage { get; set; }
    public string? CategoryImagePath { get; set; }
    public string? ProductImagePath { get; set; }
    public DateTime? InvoiceDate { get; set; }
    public short LocationId { get; set; }
    public int? ParentCategoryId { get; set; }
    public double Price { get; set; }
    public int ProductId { get; set; }
    public string? SKU { get; set; }
    public float TaxPercentage { get; set; }
    public double TotalAmount { get; set; }
    public double TotalDiscount { get; set; }
    public double TotalQuantity { get; set; }
    public double TotalTax { get; set; }
    public double Cost { get; set; }
    public byte CompanyId { get; set; }
    public string Barcode { get; set; } = string.Empty;
    public string CategoryCode { get; set; } = string.Empty;
    public string CategoryName { get; set; } = string.Empty;
    public string LocationName { get; set; } = string.Empty;
    public string ProductDescription { get; set; } = string.Empty;
}
