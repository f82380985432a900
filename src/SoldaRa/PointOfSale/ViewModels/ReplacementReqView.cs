namespace SoldaRa.PointOfSale.ViewModels;

public class ReplacementReqView
{
}
