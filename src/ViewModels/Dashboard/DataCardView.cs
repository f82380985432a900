/*
 * Holds one dashboard figure as a current amount and an earlier amount.
 */
namespace GaldaTra.Common.ViewModels.Dashboard
{
    public class DataCardView
    {
        public double Amount { get; set; }
        public double AmountBefore { get; set; }
    }
}
