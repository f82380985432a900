namespace SoldaRa.PointOfSale.ViewModels;

public class DataToSync
{
}
