namespace SoldaRa.PointOfSale.ViewModels;

public class NewUserShiftView
{
}
