/*
 * Lists the candidate retail prices of one product unit in a price group and records which retail
 * was chosen.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;
public class RetailsList
{
    public int ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public byte UnitOfMeasureId { get; set; }
    public string UnitName { get; set; } = string.Empty;
    public decimal PackUnits { get; set; }
    public int? PriceGroupId { get; set; }
    public string PriceGroupName { get; set; } = string.Empty;
    public decimal? ChosenRetail { get; set; }
    public List<decimal?> Retails { get; set; } = new List<decimal?>();
}
