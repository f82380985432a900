/*
 * Opening balance import row kept as text; ProductCode, Qty and Cost carry the string, integer and
 * double Excel attributes, and all three start empty.
 */
using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class ImportOpeningBalanceVM
    {
        public int Id { get; set; }
        public string? ProductName { get; set; }
        public string? Packing { get; set; }
        [StringValueExcel]
        public string ProductCode { get; set; } = string.Empty;
        [IntValueExcel]
        public string Qty { get; set; } = string.Empty;
        [DoubleValueExcel]
        public string Cost { get; set; } = string.Empty;
    }
}
