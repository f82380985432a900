/*
 * Pairs a user id with a shift user id.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ReconciliationDone
{
    public int UserId { get; set; }
    public int ShiftUserId { get; set; }
}
