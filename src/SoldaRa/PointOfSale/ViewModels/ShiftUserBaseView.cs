namespace SoldaRa.PointOfSale.ViewModels;

public class ShiftUserBaseView
{
}
