/*
 * Links one product to one supplier by int ids, with both names alongside.
 */
namespace GaldaTra.Common.ViewModels.Masters;

public class ProductSupplierReferenceDto
{
    public int Id { get; set; }
    public int ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public int SupplierId { get; set; }
    public string SupplierName { get; set; } = string.Empty;
}
