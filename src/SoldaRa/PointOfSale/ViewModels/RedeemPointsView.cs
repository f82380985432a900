/*
 * A points redemption: a number of points and an amount, both decimal.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class RedeemPointsView
{
    public decimal Amount { get; set; }
    public decimal Points { get; set; }
}
