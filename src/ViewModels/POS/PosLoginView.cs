/*
 * Carries an optional user id, a shift id, and login and connection flags.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosLoginView
{
    public int? UserId { get; set; }
    public int UserShiftId { get; set; }
    public bool LoggedIn { get; set; }
    public bool Connected { get; set; }
}
