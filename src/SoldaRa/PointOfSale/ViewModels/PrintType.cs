namespace SoldaRa.PointOfSale.ViewModels;

public class PrintType
{
}
