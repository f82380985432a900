// Stand-in for the Stimulsoft date helpers (not the real ones): the first and last day of the
// year and of the calendar quarter of a date, as the report screens use them for their periods.
namespace Stimulsoft.Data.Extensions
{
    public static class StiDateTimeExtensions
    {
        public static DateTime FirstDayOfYear(this DateTime date) => new(date.Year, 1, 1);

        public static DateTime LastDayOfYear(this DateTime date) => new(date.Year, 12, 31);

        public static DateTime FirstDayOfQuarter(this DateTime date) => new(date.Year, (date.Month - 1) / 3 * 3 + 1, 1);

        public static DateTime LastDayOfQuarter(this DateTime date) => date.FirstDayOfQuarter().AddMonths(3).AddDays(-1);
    }
}
