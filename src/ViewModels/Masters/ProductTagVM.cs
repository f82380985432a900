/*
 * Links a product master id to a tag id and the tag's name.
 */
namespace GaldaTra.Common.ViewModels.Masters;

public class ProductTagVM
{
    public int Id { get; set; }
    public int ProductMasterId { get; set; }
    public int TagId { get; set; }
    public string TagName { get; set; } = string.Empty;
}
