/*
 * An invoice with its lines, payments, delivery details, customer, points entry, totals and
 * status. In the POS store all three lists hang off it by their InvoiceHeaderId. Clone lets a
 * caller edit copied lines and payments without touching these.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class InvoiceHeaderViewModel
{
    public string? Barcode { get; set; }
    public string CalledInvoiceGuid { get; set; } = string.Empty;

    public string Comment { get; set; } = string.Empty;
    public decimal GrandTotal { get; set; }
    public int Id { get; set; }
    public string InvoiceCode { get; set; } = string.Empty;
    public DateTime InvoiceDate { get; set; }
    public List<InvoiceDeliveryDetailView> InvoiceDeliveryDetail { get; set; } = new();
    public List<InvoiceDetailViewModel> InvoiceDetails { get; set; } = new();
    public string InvoiceGuid { get; set; } = string.Empty;
    public int? InvoiceNo { get; set; }
    public List<InvoicePaymentView> InvoicePayments { get; set; } = new();
    public string InvoiceQrcode { get; set; } = string.Empty;
    public bool IsRePrint { get; set; }
    public PosCustomerView? PosCustomer { get; set; }
    public int? PosCustomerId { get; set; }
    public PosCustomerPtsView? PtsDistribution { get; set; }
    public string Reference { get; set; } = string.Empty;
    public int ShiftId { get; set; }
    public int ShiftUserId { get; set; }
    /// <summary>
    /// New instances start with status 1; no other value is named here.
    /// </summary>
    public byte StatusId { get; set; } = 1;
    public decimal TaxAmount { get; set; }
    public decimal TaxInclusiveDiscountAmt { get; set; }
    public int? UserId { get; set; }
    public bool isMadeOffline { get; set; }

    /// <summary>
    /// A copy whose detail and payment lists are copies too, so edits to it leave this invoice as
    /// it is.
    /// </summary>
    public InvoiceHeaderViewModel Clone()
    {
        // MemberwiseClone copies references only, so the delivery details, customer and points
        // entry stay shared with the original; only the two lists below are replaced.
        var copy = (InvoiceHeaderViewModel)MemberwiseClone();
        // A null list stays null in the copy instead of throwing.
        copy.InvoiceDetails = InvoiceDetails?.Select(v => v.Clone()).ToList();
        copy.InvoicePayments = InvoicePayments?.Select(v => v.Clone()).ToList();
        return copy;
    }
    public bool UpdatedOffline { get; set; }
}
