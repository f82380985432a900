/*
 * Paging and search input; PageNumber starts at 1 and PageSize at 20.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class PaginationParams
{

    private int _pageSize = 20;
    private int MaxPageSize = 100;

    public string? SearchString { get; set; }
    public int PageNumber { get; set; } = 1;
    public int PageSize
    {
        get { return _pageSize; }
        set
        {
            // Caps the size at 100: 50 stays 50 and 250 becomes 100. Only the upper bound is
            // applied.
            _pageSize = (value < MaxPageSize) ? value : MaxPageSize;
        }
    }

}
