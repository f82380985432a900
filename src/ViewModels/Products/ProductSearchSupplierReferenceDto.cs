using GaldaTra.Common.ViewModels.Partners;
namespace GaldaTra.Common.ViewModels.Products;

public class ProductSearchSupplierReferenceDto
{
    public string ProductReference { get; set; } = string.Empty;
    public SupplierDto? Supplier { get; set; }
}
