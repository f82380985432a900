namespace GaldaTra.Common.ViewModels.Products;

public class ProductSearchSupplierReferenceDto
{
}
