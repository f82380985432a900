namespace GaldaTra.Common.ViewModels.Products;

public class ProductHistory
{
    public int StockHeaderId { get; set; }
    public byte DocumentTypeId { get; set; }
    public bool IsDraft { get; set; }
    public double Qty { get; set; }
    public double QtyInBase { get; set; }
    public double LandingCost { get; set; }
    public double AvgCost { get; set; }
}
