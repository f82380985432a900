using GaldaTra.Common.ViewModels.Partners;
namespace GaldaTra.Common.ViewModels.Products;

public class ProductSearchSupplierReferenceDto
{
    public string ProductReference { get; set; } = string.Empty;
    public int? SupplierId { get; set; }
    /// <summary>
    /// Supplier starts null and is not filled from SupplierId by this class.
    /// </summary>
    public SupplierDto? Supplier { get; set; }
}
