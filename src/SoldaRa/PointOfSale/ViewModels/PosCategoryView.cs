/*
 * A category with main and foreign names, an optional parent and an optional level.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosCategoryView
{
    public int Id { get; set; }
    public int? ParentId { get; set; }
    public string CategoryName { get; set; } = string.Empty;
    public string ForeignCategoryName { get; set; } = string.Empty;
    public int? CategoryLevel { get; set; }
}
