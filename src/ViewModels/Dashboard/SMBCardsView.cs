/*
 * Groups four amount cards for sales, returns, cancelled and tax collected, each with a current
 * and earlier amount, plus currency display text and shift status; cards start as new objects and
 * strings as empty.
 */
namespace GaldaTra.Common.ViewModels.Dashboard
{
    public class SMBCardsView
    {
        public DataCardView Sales { get; set; } = new DataCardView();
        public DataCardView Returns { get; set; } = new DataCardView();
        public DataCardView Cancelled { get; set; } = new DataCardView();
        public DataCardView TaxCollected { get; set; } = new DataCardView();
        public string CurrencyFormat { get; set; } = string.Empty;
        public string CurrencyName { get; set; } = string.Empty;
        public string ShiftSequenceString { get; set; } = string.Empty;
        public bool isShiftActive { get; set; }
        /// <summary>
        /// Shift user counts are kept as text, not numbers.
        /// </summary>
        public string ActiveShiftUsers { get; set; } = string.Empty;
        public string TotalShiftUsers { get; set; } = string.Empty;
    }
}
