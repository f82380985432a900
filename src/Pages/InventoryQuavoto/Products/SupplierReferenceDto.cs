/*
 * Links a product to a supplier's reference code. IsMain marks it, and it may carry a company id.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;
public class SupplierReferenceDto
{
    public int Id { get; set; }
    public int? SupplierId { get; set; }
    public int ProductId { get; set; }
    public bool IsMain { get; set; }
    public string ProductReference { get; set; } = string.Empty;
    public string SupplierName { get; set; } = string.Empty;
    public byte? CompanyId { get; set; }
}
