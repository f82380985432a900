namespace GaldaTra.Common.ViewModels.POS;

public class ShiftUsersInSalesResportRangeView
{
    public int UserId { get; set; }
}
