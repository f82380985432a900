namespace GaldaTra.Common.ViewModels.Products;

public class ProductUnitPO
{
}
