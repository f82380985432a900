/*
 * One row of a POS sales report grouped by category. It holds quantity, amount, discount, tax,
 * cost and tax-inclusive price figures, along with the category's level, parent, code, names and
 * image path, and the location. Nullable annotations are enabled for this file.
 */
#nullable enable
using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.ViewModels.Reports;
public class PosCategorySalesPerformanceView
{
    public int CategoryId { get; set; }
    public byte? CategoryLevel { get; set; }
    public double? GrandTotal { get; set; }
    public string? CategoryImagePath { get; set; }
    public DateTime? InvoiceDate { get; set; }
    public short LocationId { get; set; }
    public int? ParentCategoryId { get; set; }
    public float TaxPercentage { get; set; }
    public double TotalAmount { get; set; }
    public double TotalDiscount { get; set; }
    public double TotalQuantity { get; set; }
    public double TotalTax { get; set; }
    public double Cost { get; set; }
    public byte CompanyId { get; set; }
    public double PriceTaxinclusive { get; set; }
    public string Barcode { get; set; } = string.Empty;
    public string CategoryCode { get; set; } = string.Empty;
    public string CategoryName { get; set; } = string.Empty;
    /// <summary>
    /// Declared nullable, yet it starts as an empty string rather than null.
    /// </summary>
    public string? ForeignCategoryName { get; set; } = string.Empty;
    public string LocationName { get; set; } = string.Empty;
}
