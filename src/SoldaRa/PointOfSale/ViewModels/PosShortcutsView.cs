namespace SoldaRa.PointOfSale.ViewModels;

public class PosShortcutsView
{
}
