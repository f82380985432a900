namespace SoldaRa.PointOfSale.ViewModels;

public class PosShiftUserView
{
}
