/*
 * Holds stock figures. ProductStockDto gives the quantity and cost at one location.
 * CompanyProductStock gives per-company cost and stock for a product. CreatedAdjustment identifies
 * an adjustment that was created, with an optional request id.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;

public class ProductStockDto
{
    /// <summary>
    /// The member names are lowercase. The supplier id and date are stored as strings that may be
    /// null, not as numeric or date types.
    /// </summary>
    public short locationId { get; set; }
    public double? cost { get; set; }
    public double quantity { get; set; }
    public string? supplierid { get; set; }
    public string? date { get; set; }
    public string locationName { get; set; } = string.Empty;
}
public class CompanyProductStock
{
    public byte CompanyId { get; set; }
    public int ProductId { get; set; }
    public double? AvgCost { get; set; }
    public double? LandingCost { get; set; }
    public double? StockQty { get; set; }
    public double? InitialCost { get; set; }
}
public class CreatedAdjustment
{
    public int Id { get; set; }
    public int ProductId { get; set; }
    public string? ReferenceNumber { get; set; }
    public int? RequestId { get; set; }


}
