/*
 * Describes the units a product is sold in. A unit has a measure, pack size, price and flags, and
 * it owns its barcodes and retail prices. A barcode belongs to a unit through ProductUnitId, and a
 * retail price belongs to a unit through ProductUnitId and a price group. A retail price can also
 * carry colour, size, promotion price and a validity window.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;

public class ProductUnitsDto
{
    public int Id { get; set; }
    public int ProductId { get; set; }
    public byte UnitOfMeasureId { get; set; }
    /// <summary>
    /// PackGrade starts at 1 and AllowChanging starts as true, so a new unit allows changes unless
    /// this is set to false.
    /// </summary>
    public byte PackGrade { get; set; } = 1;
    public decimal PackUnits { get; set; }
    public bool AllowChanging { get; set; } = true;
    public string Barcode { get; set; } = string.Empty;
    public int? UpdatedBy { get; set; }
    public DateTime? DateLastModified { get; set; }
    public int? OldId { get; set; }
    public bool? HasTransactions { get; set; }
    public string? UoMName { get; set; }
    public decimal price { get; set; }
    public bool IsDisabled { get; set; }
    /// <summary>
    /// Both child lists have no initializer and are null until assigned, so callers must check for
    /// null before iterating them.
    /// </summary>
    public List<BarcodeDto>? ProductBarcodes { get; set; }
    public List<RetailDto>? ProductRetails { get; set; }
}

public class BarcodeDto
{
    public int Id { get; set; }
    public int ProductUnitId { get; set; }
    public string Barcode { get; set; } = string.Empty;
    public string ShortDescription { get; set; } = string.Empty;
    public string ForeignDescription { get; set; } = string.Empty;
    /// <summary>
    /// BarcodeTypeId starts at 1 on every new barcode.
    /// </summary>
    public byte BarcodeTypeId { get; set; } = 1;
    public string BarcodePrintType { get; set; } = string.Empty;
    public bool IsSystemGenerated { get; set; }
    public bool IsDisabled { get; set; }
    public string UnitName { get; set; } = string.Empty;
    public DateTime? ExpiryDate { get; set; }
    public bool PrintWeight { get; set; }
    /// <summary>
    /// Each new barcode gets a fresh random Guid when it is constructed. A value assigned later
    /// replaces it, so the key identifies this in-memory instance until it is overwritten.
    /// </summary>
    public Guid ProductUniTempKey { get; set; } = Guid.NewGuid();
}

public class RetailDto
{
    public int Id { get; set; }
    public int ProductUnitId { get; set; }
    public int PriceGroupId { get; set; }
    public string PriceGroupName { get; set; } = string.Empty;
    public byte? ColorId { get; set; }
    public byte? SizeId { get; set; }
    /// <summary>
    /// Retail, PrevRetail and PromoRetail are nullable decimals, so a missing price stays distinct
    /// from 0.
    /// </summary>
    public decimal? Retail { get; set; }
    public decimal? PrevRetail { get; set; }
    public decimal? PromoRetail { get; set; }
    public DateTime? ValidFrom { get; set; }
    public DateTime? ValidTo { get; set; }
    public int? UpdatedBy { get; set; }
    public string UpdatedByName { get; set; } = string.Empty;
    public DateTime? DateLastModified { get; set; }
    public string UnitName { get; set; } = string.Empty;
        /// <summary>
        /// profitPercent is a double that starts at 0, while the prices it sits beside are
        /// decimals.
        /// </summary>
        public double profitPercent { get; set; }= 0;
    public byte? PriceWeight { get; set; }
    public byte? CompanyId { get; set; }
}
