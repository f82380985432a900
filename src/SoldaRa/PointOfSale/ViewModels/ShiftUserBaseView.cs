/*
 * The fields shared by shift-user views and extended by PosShiftUserView: record id, shift, user,
 * machine name and status id.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class ShiftUserBaseView
{
    public int Id { get; set; }
    public string MachineName { get; set; } = string.Empty;
    public int ShiftId { get; set; }
    public int StatusId { get; set; }
    public int UserId { get; set; }
}
