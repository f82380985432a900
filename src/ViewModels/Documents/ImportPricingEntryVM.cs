/*
 * Pricing import row: a product code marked with the string Excel attribute and a price kept as
 * text, both starting empty.
 */
using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class ImportPricingEntryVM
    {
        public int Id { get; set; }
        public string? ProductName { get; set; }
        public string? Packing { get; set; }
        [StringValueExcel]
        public string ProductCode { get; set; } = string.Empty;
        public string Price { get; set; } = string.Empty;
      
    }
}
