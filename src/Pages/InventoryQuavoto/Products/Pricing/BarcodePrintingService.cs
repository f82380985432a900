/*
 * Contains only data classes for barcode label printing. They hold the label field layout with a
 * label count, a location with the barcodes to print there, and per-unit data with stock, barcodes
 * and retail.
 */
using GaldaTra.Common.Pages.InventoryQuavoto.Response;
using GaldaTra.Common.ViewModels.BarcodePrinting;

namespace GaldaTra.Common.Pages.InventoryQuavoto.Products.Pricing;

public class PrintRequestVM
{
    public BarcodeFields BarcodeFields { get; set; } = new BarcodeFields(); 
    public int Labels { get; set; }
}
public class BarcodesPrintingDetails
{
    public short LocationId { get; set; }
    public List<BarcodeprintingDto> BarcodesToPrint { get; set; } = new List<BarcodeprintingDto>();

}
public class BarcodePrintUnits
{
    public int Id { get; set; }
    public string UoMName { get; set; } = string.Empty;
    public byte UnitOfMeasureId { get; set; }
    public string UOMCode { get; set; } = string.Empty;
    public decimal PackUnits { get; set; }
    public byte UnitTypeId { get; set; }
    public double Stock { get; set; }
    /// <summary>
    /// Unlike the other members, these two have no default and stay null until set.
    /// </summary>
    public List<BarcodeDto>? ProductBarcodes { get; set; }
    public RetailDto? ProductRetail { get; set; }
}
