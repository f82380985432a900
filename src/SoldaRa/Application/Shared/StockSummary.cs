namespace SoldaRa.Application.Shared;

/// <summary>
/// A product's stock at a location and its latest costs and prices, per base unit.
/// </summary>
public class StockSummary
{
    public double LocationStockQty { get; set; }
    public double CompanyAvgCost { get; set; }
    public double LatestLandingCost { get; set; }
    public double LatestSupplierPrice { get; set; }
    public double LatestSalePrice { get; set; }
}
