/*
 * Pairs a pricing type name with an id that may be null.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products.Pricing;

public class PricingType
{
    public byte? Id { get; set; }
    public string PricingTypeName { get; set; } = string.Empty;
}
