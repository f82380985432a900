namespace SoldaRa.PointOfSale.ViewModels;

public class ShiftUserBaseView
{
    public string MachineName { get; set; } = string.Empty;
    public int StatusId { get; set; }
}
