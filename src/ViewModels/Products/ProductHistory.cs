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
    public string ReferenceNumber { get; set; } = string.Empty;
    public DateTime PostingDate { get; set; }
    public string DocumentTypeName { get; set; } = string.Empty;
    public string LocationName { get; set; } = string.Empty;
    public string TargetLocationName { get; set; } = string.Empty;
    public string UnitName { get; set; } = string.Empty;
    public double UnitCost { get; set; }
    public double Balance { get; set; }
}
