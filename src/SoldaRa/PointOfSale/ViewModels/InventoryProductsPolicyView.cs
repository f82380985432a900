/*
 * A single flag saying whether retail prices already include tax.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class InventoryProductsPolicyView
{
    public int Id { get; set; }
    public bool RetailPriceIsTaxInclusive { get; set; }
}
