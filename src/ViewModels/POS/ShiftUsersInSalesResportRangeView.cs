/*
 * Pairs a user id with that user's name.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ShiftUsersInSalesResportRangeView
{
    public int UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
}
