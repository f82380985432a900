namespace SoldaRa.PointOfSale.ViewModels;

public class PrintFilePDF
{
}
