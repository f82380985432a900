namespace GaldaTra.Common.ViewModels.Products;

public class ProductForSearch
{
}
