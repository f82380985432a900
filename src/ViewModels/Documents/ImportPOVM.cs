/*
 * Import row kept as text; only ProductCode has an Excel attribute, Qty starts empty, and Price,
 * Discount, FOC and ExactQty may be null.
 */
using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class ImportPOVM
    {
        public int Id { get; set; }
        public string? ProductName { get; set; }
        public string? Packing { get; set; }
        [StringValueExcel]
        public string ProductCode { get; set; } = string.Empty;
        public string Qty { get; set; } = string.Empty; 
        public string? Price { get; set; }
        public string? Discount { get; set; }
        public string? FOC { get; set; }
        public string? ExactQty { get; set; }
      
    }
}
