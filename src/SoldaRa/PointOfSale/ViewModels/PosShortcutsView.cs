namespace SoldaRa.PointOfSale.ViewModels;

public class PosShortcutsView
{
    public int Id { get; set; }
}
