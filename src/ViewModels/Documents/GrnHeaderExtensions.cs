/*
 * Sums the base-unit quantity of every line for one product; no matching lines give 0.
 */
using System.Linq;
using SoldaRa.Shared.Helpers;

namespace GaldaTra.Common.ViewModels.Documents
{
    public static class GrnHeaderExtensions
    {
        public static double GetProductQtyInBase(this GrnHeader stockHeader, int productId)
        {
            return stockHeader.StockDetails.Where(x => x.ProductId == productId).Sum(x => x.GetDetailQtyInBase());
        }
    }
}
