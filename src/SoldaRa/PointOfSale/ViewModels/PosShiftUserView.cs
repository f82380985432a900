/*
 * A POS shift user: ShiftUserBaseView plus machine id, opening balance, offline login token, an
 * offline-start flag, and start and end dates held as strings.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosShiftUserView : ShiftUserBaseView
{
    public string? EndingDate { get; set; }
    public int MachineId { get; set; }
    public string OfflineLoginToken { get; set; } = string.Empty;
    public decimal OpeningBalance { get; set; }
    public bool StartedOffline { get; set; }
    public string? StartingDate { get; set; }
}
