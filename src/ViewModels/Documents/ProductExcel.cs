/*
 * Products joins the internal id list with commas, e.g. 3, 7 and 9 give "3,7,9"; a null list gives
 * an empty string.
 */
using System.Collections.Generic;
using System.Linq;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class ProductExcel
    {
        internal List<int> ProductsId { get; set; } = new List<int>();
        public string Products => string.Join(",", ProductsId ?? new List<int>());
    }
}
