/*
 * Import row of a product code and quantity as text, marked with the string and integer Excel
 * attributes; both start empty.
 */
using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
public class ImportSupplyReleaseOrderVM
    {
        public int Id { get; set; }
        public string? ProductName { get; set; }
        public string? Packing { get; set; }
        [StringValueExcel]
        public string ProductCode { get; set; } = string.Empty;
        [IntValueExcel]
        public string Qty { get; set; } = string.Empty;
       
    }
}
