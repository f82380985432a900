/*
 * Base document header holding parties, locations, currency, status, tax type, reference numbers
 * and stored totals, followed by a filter type with date, supplier, location, status and currency.
 * The totals are plain stored values; nothing in this class derives them from lines.
 */
using System;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class  TransactionHeaderParentView
    {
        public int Id { get; set; }
        public string ReferenceNumber { get; set; } = string.Empty;
        public int? SupplierId { get; set; }
        public short TargetLocationId { get; set; }
        public byte CurrencyId { get; set; }
        public byte DocumentTypeId { get; set; }
        public int? PriceGroupId { get; set; }
        /// <summary>
        /// New headers start as Draft; DocumnetStatusName defaults to "Draft" on its own, so
        /// setting one does not change the other.
        /// </summary>
        public byte DocumentStatusId { get; set; } = (byte)DocumentStatues.Type.Draft;
        public string? DocumentRefNumber { get; set; }
        /// <summary>
        /// New headers default to Exclusive tax, and IsDiscountByInvoice defaults to true.
        /// </summary>
        public byte? TaxType { get; set; } = (byte)ServiceTaxTypes.Type.Exclusive;
        public string? DocumentTerms { get; set; }
        public bool? IsDiscountByInvoice { get; set; } = true;
        public string? Remarks { get; set; }
        public int? RepresentiveId { get; set; }
        public int? VoucherRefId { get; set; }
        public byte? VoucherStatusId { get; set; }
        public double? DiscountPercent { get; set; }
        public DateTime? DocumentDate { get; set; }
        public int ItemCounts { get; set; }
        public short SourceLocationId { get; set; }
        public string TargetLocationName { get; set; }
        public string? SupplierName { get; set; }
        public string? Reason { get; set; }
        public byte DecimalPlaces { get; set; }
        public string DocumentTypeName { get; set; } = string.Empty;
        public string CurrencyName { get; set; } = string.Empty;
        public string VoucherRefCode { get; set; }
        public string SourceLocationName { get; set; } 
        public double? DiscountAmount { get; set; }
        public double? FxTotalAmount { get; set; }
        public double? TotalAmountForList { get; set; }
        public double? TotalAmount { get; set; }
        public double? SubTotal { get; set; }
        public double? TaxAmount { get; set; } 
        public double? ItemsDiscount { get; set; } //total items discount
        public string DocumnetStatusName { get; set; } = "Draft";

    }

    public class TransactionHeaderFilter
    {
        /// <summary>
        /// Defaults to the local date and time at construction, not to midnight.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Now;
        public int? SupplierId { get; set; }
        public short LocationId { get; set; }
        public byte StatusId { get; set; }
        public byte CurrencyId { get; set; }
    }
}
