namespace SoldaRa.PointOfSale.ViewModels;

public class NewUserShiftView
{
    public string DeviceInfo { get; set; } = string.Empty;
    public string Id { get; set; } = string.Empty;
    public decimal OpeningBalance { get; set; }
    public string Password { get; set; } = string.Empty;
}
