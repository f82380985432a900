/*
 * Transfer import row: ProductCode and Qty carry the string and integer Excel attributes and start
 * empty.
 */
using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class ImportTransferVM
    {
        public int Id { get; set; }
        public string? ProductName { get; set; }
        public string? Packing { get; set; }
        [StringValueExcel]
        public string ProductCode { get; set; } = string.Empty;
        [IntValueExcel]
        public string Qty { get; set; } = string.Empty;
       
        /// <summary>
        /// No Excel attribute here, and the value may be null.
        /// </summary>
        public string? ExactQty { get; set; }
       
    }
}
