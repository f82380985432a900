/*
 * Holds a tag's id and name together with a single product id.
 */
namespace GaldaTra.Common.ViewModels.Masters;

public class TagVM
{
    public int Id { get; set; }
    public int ProductId { get; set; }
    public string TagName { get; set; } = string.Empty;
}
