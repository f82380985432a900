/*
 * Pairs a product id with the name shown for it.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;
public class ProductDropDownView
{
    public int Id { get; set; }
    public string ProductName { get; set; } = string.Empty;
}
