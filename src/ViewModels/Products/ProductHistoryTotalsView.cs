namespace GaldaTra.Common.ViewModels.Products;

public class ProductHistoryTotalsView
{
    public double TotalIn { get; set; }
    public double TotalOut { get; set; }
    public double Balance { get; set; }
}
