/*
 * One imported stock grid row with every value kept as text; only ProductCode carries an Excel
 * validation attribute.
 */
using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class ImportGridStockViewModel
    {
        public int Id { get; set; }
        public string? ProductName { get; set; }
        public string? Packing { get; set; }
        [StringValueExcel]
        public string ProductCode { get; set; } = string.Empty;
        public string RecievedQty { get; set; } = string.Empty;
        /// <summary>
        /// Unlike RecievedQty and Price, which start empty, this and the later columns start null.
        /// </summary>
        public string OutgoingQty { get; set; }
        public string ReturnedQty { get; set; }
        public string Price { get; set; } = string.Empty;
        public string Discount { get; set; }
        public string FOC { get; set; }
        public string ExactQty { get; set; }
    }
}
