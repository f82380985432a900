/*
 * A reason type with Qty, Cost and Stock flags; new ones default to category 1, Stock true, Qty
 * and Cost false, and voucher creation allowed.
 */
namespace GaldaTra.Common.ViewModels.Documents
{
    public class ReasonTypes
    {
        public byte Id { get; set; }
        public byte ReasonTypeCategoryId { get; set; } = 1;
        public string Reason { get; set; }
        public bool? Qty { get; set; } = false;
        public bool? Cost { get; set; } = false;
        public bool? Stock { get; set; } = true;
        public byte? AccountsShownId { get; set; }
        public int? CreditAccount { get; set; }
        public bool IsSystemGenerated { get; set; }
        public bool AllowVoucherCreation { get; set; } = true;
    }
}
