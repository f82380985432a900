namespace GaldaTra.Common.ViewModels.Products;

public class ProductHistoryTotalsView
{
}
