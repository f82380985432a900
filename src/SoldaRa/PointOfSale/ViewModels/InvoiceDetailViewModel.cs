/*
 * One invoice line: product, price, quantity, tax, discount and points, plus flags for voided
 * lines and offline edits. In the POS store InvoiceHeaderId ties the line to its invoice.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class InvoiceDetailViewModel
{
    public decimal Amount { get; set; }

    public int Id { get; set; }
    public int InvoiceHeaderId { get; set; }
    public decimal Price { get; set; }
    /// <summary>
    /// Quantity is text while OriginalQuantity is a decimal, so comparing them takes a parse.
    /// </summary>
    public string Quantity { get; set; } = string.Empty;
    public decimal Tax { get; set; }
    public bool UpdatedOffline { get; set; }

    /// <summary>
    /// Every member is a value type or a string, so the copy shares nothing with this line.
    /// </summary>
    public InvoiceDetailViewModel Clone() => (InvoiceDetailViewModel)MemberwiseClone();
    public bool IsVoided { get; set; }
    public decimal? RoyaltyPts { get; set; }
    public decimal? DiscountAmount { get; set; }
    public bool IsDiscountByPercent { get; set; }
    public decimal TaxPercentage { get; set; }
    public DateTime CreatedOrUpdatedAt { get; set; }
    public decimal OriginalQuantity { get; set; }
    public int ProductBarcodeId { get; set; }
    public string ProductCode { get; set; } = string.Empty;
    public string ProductDescription { get; set; } = string.Empty;
    public string ProductDescription2 { get; set; } = string.Empty;
    public int ProductTypeId { get; set; }
    public int? TaxId { get; set; }
}
