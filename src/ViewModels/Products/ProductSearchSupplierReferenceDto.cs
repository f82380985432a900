namespace GaldaTra.Common.ViewModels.Products;

public class ProductSearchSupplierReferenceDto
{
    public int? SupplierId { get; set; }
    public string ProductReference { get; set; }
}
