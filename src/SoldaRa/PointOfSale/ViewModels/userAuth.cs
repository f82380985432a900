namespace SoldaRa.PointOfSale.ViewModels;

public class userAuth
{
}
