namespace GaldaTra.Common.Extensions
{
    /// <summary>
    /// Calendar bounds used as default date ranges.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime FirstDayOfYear(this DateTime date) => new DateTime(date.Year, 1, 1);

        public static DateTime LastDayOfYear(this DateTime date) => new DateTime(date.Year, 12, 31);
    }
}
