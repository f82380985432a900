/*
 * Groups invoices, shifts, shift users and user sessions with a UserId into one batch; every list
 * starts empty, never null.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class DataToSync
{
    public List<InvoiceHeaderViewModel> Invoices { get; set; } = new();
    public List<PosShiftUserView> ShiftUsers { get; set; } = new();
    public List<OfflineShift> Shifts { get; set; } = new();
    public int UserId { get; set; }
    public List<UserSessionView> UserSessions { get; set; } = new();
}
