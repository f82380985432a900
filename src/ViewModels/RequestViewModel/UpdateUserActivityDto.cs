/*
 * Selects users by an id list, an all-pages flag and an optional search string.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;

public class UpdateUserActivityDto
{
    public List<int> UserId { get; set; } = new List<int>();

    public bool AllPages { get; set; }

    public string? SearchString { get; set; }
}
