/*
 * Rows for stock reports. StockReportView holds the category-level figures and a derived Subtotal.
 * SalesStockReportView and PurchaseStockReportView extend it with the same set of product fields,
 * so either can be read through the base type when only category data and Subtotal are needed.
 */
using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.ViewModels.Reports
{
    /// <summary>
    /// Quantities and price are plain doubles, while tax, discount, average cost and net amount are
    /// nullable, so a row may carry no value for them.
    /// </summary>
    public class StockReportView
    {
        public int CategoryId { get; set; }
        public byte? CategoryLevel { get; set; }
        public int? ParentCategoryId { get; set; }
        public string? ForeignCategoryName { get; set; }
        public string? CategoryImagePath { get; set; }
        public string CategoryCode { get; set; } = string.Empty;
        public string CategoryName { get; set; } = string.Empty;
        public double Qty { get; set; }
        public double StockQuantity { get; set; }
        public double? TaxAmount { get; set; }
        public double? DiscountAmount { get; set; }
        public double? AvgCost { get; set; }
        public double? NetAmount { get; set; }
        public double PriceTaxinclusive { get; set; }

        /// <summary>
        /// A null DiscountAmount counts as 0, so the subtotal is then
        /// the price. For example 110 - 10 gives 100, and 110 - null gives 110.
        /// </summary>
        public double Subtotal { get => PriceTaxinclusive - DiscountAmount.GetValueOrDefault(); }
    }

    public class SalesStockReportView : StockReportView
    {
        public int ProductId { get; set; }
        public string Barcode { get; set; } = string.Empty;
        public string ProductName { get; set; } = string.Empty;
        public string? ForeignProductName { get; set; }
        public string? SKU { get; set; }
        public string? ProductImagePath { get; set; }
        public string UnitName { get; set; } = string.Empty;
        /// <summary>
        /// Decimal, unlike the double quantities in the base class, so combining the two needs an
        /// explicit conversion.
        /// </summary>
        public decimal PackageUnitRatio { get; set; }

    }
    /// <summary>
    /// Has the same members as SalesStockReportView but does not derive from it, so a change to one
    /// must be copied to the other by hand if they are to stay alike.
    /// </summary>
    public class PurchaseStockReportView : StockReportView
    {
        public int ProductId { get; set; }
        public string Barcode { get; set; } = string.Empty;
        public string ProductName { get; set; } = string.Empty;
        public string? ForeignProductName { get; set; }
        public string? SKU { get; set; }
        public string? ProductImagePath { get; set; }
        public string UnitName { get; set; } = string.Empty;
        public decimal PackageUnitRatio { get; set; }
    }
}
