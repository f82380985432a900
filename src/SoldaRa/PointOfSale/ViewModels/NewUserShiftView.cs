/*
 * Shift opening data: id, password, device info, company, location, and an opening balance both as
 * a total and by denomination.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class NewUserShiftView
{
    public string DeviceInfo { get; set; } = string.Empty;
    public string Id { get; set; } = string.Empty;
    public double OpeningBalance { get; set; }
    public short LocationId { get; set; }
    public short CompanyId { get; set; }
    public List<ShiftUsersOpeningBalanceView> OpeningBalaceByDenomination { get; set; } = new();
    public string Password { get; set; } = string.Empty;
}
