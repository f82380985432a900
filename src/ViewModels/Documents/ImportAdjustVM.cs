using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
    /// <summary>
    /// Adjustment import row; the two quantities must be whole numbers and Cost any number.
    /// </summary>
    public class ImportAdjustVM
    {
        public int Id { get; set; }
        public string? ProductName { get; set; }
        public string? Packing { get; set; }
        [StringValueExcel]
        public string ProductCode { get; set; } = string.Empty;
        [IntValueExcel]
        public string QtyDifference { get; set; } = string.Empty;
        [IntValueExcel]
        public string PhysicalQty { get; set; } = string.Empty;
        [DoubleValueExcel]
        public string Cost { get; set; } = string.Empty;
    }
}
