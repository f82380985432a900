/*
 * Builds an OData-style $filter query fragment from the filter columns of the grid that the
 * delegate returns. Each column becomes one parenthesized clause, joined to the previous clause by
 * that column's predicate. The fragment ends with '&' so further query parts can follow it.
 */
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor;

namespace GaldaTra.Common.Extensions
{
    public static class SfGridExtensions
    {
        public static string GetFilterString<TValue>(this Func<SfGrid<TValue>?>? GetGrid)
        {
            // Only a null delegate gives an empty string; a null grid or an empty column list
            // still gives "$filter=&".
            if (GetGrid == null)
            {
                return string.Empty;
            }

            var grid = GetGrid.Invoke();
            var filterString = string.Empty;

            foreach (var column in grid?.FilterSettings?.Columns ?? [])
            {
                var filterOperator = column.Operator.ToString();

                // Dates are moved back one day, formatted with a fixed Z suffix and written back
                // into column.Value, which changes the grid's own filter settings; the new string
                // then goes through the generic branch below.
                if (column.Value is DateTime)
                {
                    var date = (DateTime)column.Value;
                    var dateInUTC = date.AddDays(-1).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture);
                    column.Value = $"datetime\\ {dateInUTC} \\";
                }

                // Only the six comparison operators get short names here; StartsWith, EndsWith and
                // Contains are matched by name further down.
                switch (column.Operator.ToString())
                {
                    case "Equal":
                        filterOperator = "eq";
                        break;
                    case "NotEqual":
                        filterOperator = "ne";
                        break;
                    case "LessThan":
                        filterOperator = "lt";
                        break;
                    case "LessThanOrEqual":
                        filterOperator = "le";
                        break;
                    case "GreaterThan":
                        filterOperator = "gt";
                        break;
                    case "GreaterThanOrEqual":
                        filterOperator = "ge";
                        break;
                }

                if (filterString != string.Empty)
                {
                    filterString += $" {column.Predicate} ";
                }

                if (column.Operator.ToString() == "StartsWith" || column.Operator.ToString() == "EndsWith")
                {
                    // Example: Field Name, StartsWith and value "Ab Cd" give
                    // (startswith(tolower(Name),'ab%20cd')); single quotes are doubled before
                    // percent-escaping.
                    filterString += $"({column.Operator.ToString().ToLower()}(tolower({column.Field}),'{Uri.EscapeDataString(column.Value?.ToString()?.ToLower().Replace("'", "''") ?? string.Empty)}'))";
                }
                else if (column.Operator.ToString() == "Contains")
                {
                    filterString += $"(substringof('{Uri.EscapeDataString(column.Value?.ToString()?.ToLower().Replace("'", "''") ?? string.Empty)}',tolower({column.Field})))";
                }
                else
                {
                    // Operators not in the switch keep their enum name, and the value is
                    // lower-cased and escaped for the query string without quoting.
                    filterString += $"({column.Field} {filterOperator} {Uri.EscapeDataString(column.Value?.ToString()?.ToLower() ?? string.Empty)})";
                }
            }

            return "$filter=" + filterString + "&";
        }
        }
}
