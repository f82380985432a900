// Stand-in for Syncfusion Blazor (not the real package): the data request types (Query,
// WhereFilter, DataManagerRequest, DataResult) and the in-memory operations that apply them.
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Syncfusion.Blazor.Data
{
    /// <summary>A filter on one field, or (IsComplex) a group of filters joined by Condition.</summary>
    public class WhereFilter
    {
        public string Field { get; set; }
        public string Operator { get; set; }
        public object value { get; set; }
        public bool IgnoreCase { get; set; }
        public string Condition { get; set; }
        public bool IsComplex { get; set; }
        public List<WhereFilter> predicates { get; set; } = new();

        public static WhereFilter And(List<WhereFilter> filters) => new() { IsComplex = true, Condition = "and", predicates = filters };
        public static WhereFilter Or(List<WhereFilter> filters) => new() { IsComplex = true, Condition = "or", predicates = filters };
    }

    public class Sort
    {
        public string Name { get; set; }
        public string Direction { get; set; }
    }

    public class SearchFilter
    {
        public List<string> Fields { get; set; }
        public string Key { get; set; }
        public string Operator { get; set; }
        public bool IgnoreCase { get; set; }
    }

    public class Aggregate
    {
        public string Field { get; set; }
        public string Type { get; set; }
    }

    /// <summary>What a data-bound component asks of its data: filters, search, sort and page.</summary>
    public class DataManagerRequest
    {
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool RequiresCounts { get; set; }
        public List<WhereFilter> Where { get; set; }
        public List<SearchFilter> Search { get; set; }
        public List<Sort> Sorted { get; set; }
        public List<Aggregate> Aggregates { get; set; }
        public IDictionary<string, object> Params { get; set; }
    }

    public class DataResult
    {
        public IEnumerable Result { get; set; }
        public int Count { get; set; }
        public IDictionary<string, object> Aggregates { get; set; }
    }

    /// <summary>A query that a grid or dropdown adds to each request it makes.</summary>
    public class Query
    {
        internal List<WhereFilter> Wheres { get; } = new();
        internal Dictionary<string, object> Parameters { get; } = new();
        internal List<string> Fields { get; private set; }
        internal int? TakeCount { get; private set; }
        internal bool Counts { get; private set; }

        public Query Where(WhereFilter filter) { Wheres.Add(filter); return this; }

        /// <summary>
        /// The ignoreAccent argument is accepted but dropped here, unlike Syncfusion, where it
        /// makes the filter ignore diacritics when comparing.
        /// </summary>
        public Query Where(string field, string op, object value, bool ignoreCase = false, bool ignoreAccent = false)
            => Where(new WhereFilter { Field = field, Operator = op, value = value, IgnoreCase = ignoreCase });

        public Query Take(int count) { TakeCount = count; return this; }
        public Query RequiresCount() { Counts = true; return this; }
        public Query Select(List<string> fields) { Fields = fields; return this; }
        public Query AddParams(string key, object value) { Parameters[key] = value; return this; }

        /// <summary>What the query asks, as text: two queries asking the same thing compare equal.</summary>
        internal static string Signature(Query q)
        {
            if (q == null) return "";
            static string W(WhereFilter w) => w.IsComplex
                ? $"({w.Condition}:{string.Join(",", (w.predicates ?? new()).Select(W))})"
                : $"{w.Field}|{w.Operator}|{DataOperations.Text(w.value)}|{w.IgnoreCase}";
            return string.Join(";", q.Wheres.Select(W)) + "#" + string.Join(",", q.Parameters.Select(p => p.Key + "=" + DataOperations.Text(p.Value)))
                + "#" + q.TakeCount + "#" + q.Counts + "#" + string.Join(",", q.Fields ?? new());
        }

        /// <summary>Adds this query's parts to a request.</summary>
        internal void ApplyTo(DataManagerRequest dm)
        {
            if (Wheres.Count > 0) (dm.Where ??= new()).AddRange(Wheres);
            if (Parameters.Count > 0)
            {
                dm.Params ??= new Dictionary<string, object>();
                foreach (var p in Parameters) dm.Params[p.Key] = p.Value;
            }
            if (TakeCount.HasValue && dm.Take == 0) dm.Take = TakeCount.Value;
            if (Counts) dm.RequiresCounts = true;
        }
    }

    /// <summary>Filtering, searching, sorting, paging and aggregates over an in-memory list.</summary>
    internal static class DataOperations
    {
        public static IEnumerable<T> PerformFiltering<T>(IEnumerable<T> data, List<WhereFilter> where, string condition = "and")
            => where == null || where.Count == 0 ? data : data.Where(x => Matches(x, where, condition)).ToList();

        public static IEnumerable<T> PerformSearching<T>(IEnumerable<T> data, List<SearchFilter> search)
        {
            if (search == null) return data;
            foreach (var s in search.Where(s => !string.IsNullOrEmpty(s.Key)))
            {
                var fields = s.Fields;
                data = data.Where(x =>
                {
                    var names = fields != null && fields.Count > 0 ? fields : x?.GetType().GetProperties().Select(p => p.Name).ToList();
                    return names != null && names.Any(f => Compare(GetValue(x, f), s.Operator ?? "contains", s.Key, s.IgnoreCase));
                }).ToList();
            }
            return data;
        }

        public static IEnumerable<T> PerformSorting<T>(IEnumerable<T> data, List<Sort> sorted)
        {
            if (sorted == null || sorted.Count == 0) return data;
            IOrderedEnumerable<T> ordered = null;
            foreach (var s in sorted)
            {
                var desc = string.Equals(s.Direction, "descending", StringComparison.OrdinalIgnoreCase);
                Func<T, object> key = x => GetValue(x, s.Name);
                ordered = ordered == null
                    ? (desc ? data.OrderByDescending(key, ValueComparer.Instance) : data.OrderBy(key, ValueComparer.Instance))
                    : (desc ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance));
            }
            return ordered.ToList();
        }

        public static IEnumerable<T> PerformSkip<T>(IEnumerable<T> data, int skip) => skip > 0 ? data.Skip(skip) : data;
        public static IEnumerable<T> PerformTake<T>(IEnumerable<T> data, int take) => take > 0 ? data.Take(take) : data;

        /// <summary>Runs a whole request over a list: filter, search, sort, count, then page.</summary>
        public static DataResult Execute<T>(IEnumerable<T> data, DataManagerRequest dm)
        {
            data = PerformFiltering(data ?? Enumerable.Empty<T>(), dm.Where);
            data = PerformSearching(data, dm.Search);
            data = PerformSorting(data, dm.Sorted);
            var all = data.ToList();
            return new DataResult
            {
                Count = all.Count,
                Aggregates = dm.Aggregates != null ? DataUtil.PerformAggregation(all, dm.Aggregates) : null,
                Result = PerformTake(PerformSkip(all, dm.Skip), dm.Take).ToList()
            };
        }

        internal static bool Matches(object item, List<WhereFilter> filters, string condition)
        {
            bool or = string.Equals(condition, "or", StringComparison.OrdinalIgnoreCase);
            foreach (var f in filters)
            {
                bool hit = f.IsComplex
                    ? Matches(item, f.predicates ?? new(), f.Condition)
                    : Compare(GetValue(item, f.Field), f.Operator ?? "equal", f.value, f.IgnoreCase);
                if (or && hit) return true;
                if (!or && !hit) return false;
            }
            return !or || filters.Count == 0;
        }

        internal static bool Compare(object left, string op, object right, bool ignoreCase)
        {
            var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            string ls = Text(left), rs = Text(right);
            switch (op.ToLowerInvariant())
            {
                case "contains": return left != null && ls.Contains(rs ?? "", cmp);
                case "doesnotcontain": return left == null || !ls.Contains(rs ?? "", cmp);
                case "startswith": return left != null && ls.StartsWith(rs ?? "", cmp);
                case "endswith": return left != null && ls.EndsWith(rs ?? "", cmp);
                case "notequal": return ValueComparer.Instance.Compare(left, right) != 0 && !(ignoreCase && string.Equals(ls, rs, cmp));
                case "greaterthan": return ValueComparer.Instance.Compare(left, right) > 0;
                case "greaterthanorequal": return ValueComparer.Instance.Compare(left, right) >= 0;
                case "lessthan": return ValueComparer.Instance.Compare(left, right) < 0;
                case "lessthanorequal": return ValueComparer.Instance.Compare(left, right) <= 0;
                default: return ValueComparer.Instance.Compare(left, right) == 0 || (ignoreCase && left != null && string.Equals(ls, rs, cmp));
            }
        }

        internal static string Text(object v) => v switch
        {
            null => null,
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => v.ToString()
        };

        /// <summary>Reads a field, or a dotted path of fields, from an object or a dictionary.</summary>
        public static object GetValue(object item, string field)
        {
            if (item == null || string.IsNullOrEmpty(field)) return null;
            foreach (var part in field.Split('.'))
            {
                if (item == null) return null;
                if (item is IDictionary<string, object> d) { d.TryGetValue(part, out item); continue; }
                var p = item.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                item = p?.GetValue(item);
            }
            return item;
        }

        internal static void SetValue(object item, string field, object value)
        {
            var p = item?.GetType().GetProperty(field ?? "", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (p != null && p.CanWrite) p.SetValue(item, Convert(value, p.PropertyType));
        }

        /// <summary>Converts a value (often text from an input) to the given type; null when it can't.</summary>
        public static object Convert(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || (value is string s0 && s0.Length == 0 && target != typeof(string)))
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value)) return value;
            try
            {
                if (target.IsEnum) return value is string es ? Enum.Parse(target, es, true) : Enum.ToObject(target, value);
                if (target == typeof(Guid)) return Guid.Parse(value.ToString());
                if (target == typeof(DateTimeOffset)) return DateTimeOffset.Parse(value.ToString(), CultureInfo.InvariantCulture);
                if (target == typeof(TimeOnly)) return TimeOnly.Parse(value.ToString(), CultureInfo.InvariantCulture);
                if (target == typeof(DateOnly)) return DateOnly.FromDateTime(System.Convert.ToDateTime(value, CultureInfo.InvariantCulture));
                return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception) when (value is string)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
        }
    }

    public static class DataUtil
    {
        /// <summary>Aggregates keyed "Field - type" (sum, average, min, max, count).</summary>
        public static IDictionary<string, object> PerformAggregation(IEnumerable data, List<Aggregate> aggregates)
        {
            var rows = data?.Cast<object>().ToList() ?? new();
            var result = new Dictionary<string, object>();
            foreach (var a in aggregates ?? new())
            {
                var type = a.Type?.ToLowerInvariant() ?? "sum";
                var nums = rows.Select(r => DataOperations.GetValue(r, a.Field)).Where(v => v != null)
                    .Select(v => System.Convert.ToDouble(v, CultureInfo.InvariantCulture)).ToList();
                result[$"{a.Field} - {type}"] = type switch
                {
                    "count" => rows.Count,
                    "average" => nums.Count > 0 ? nums.Average() : 0,
                    "min" => nums.Count > 0 ? nums.Min() : 0,
                    "max" => nums.Count > 0 ? nums.Max() : 0,
                    _ => nums.Sum()
                };
            }
            return result;
        }
    }

    /// <summary>Orders values of mixed types: nulls first, numbers by value, the rest as text.</summary>
    internal sealed class ValueComparer : IComparer<object>
    {
        public static readonly ValueComparer Instance = new();

        public int Compare(object x, object y)
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
            if (x.GetType() == y.GetType() && x is IComparable c) return c.CompareTo(y);
            if (IsNumber(x) || IsNumber(y))
            {
                if (TryNumber(x, out var a) && TryNumber(y, out var b)) return a.CompareTo(b);
            }
            if (x is DateTime dx && DateTime.TryParse(DataOperations.Text(y), CultureInfo.InvariantCulture, DateTimeStyles.None, out var dy)) return dx.CompareTo(dy);
            return string.Compare(DataOperations.Text(x), DataOperations.Text(y), StringComparison.Ordinal);
        }

        private static bool IsNumber(object v) => v is byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal || v.GetType().IsEnum;

        private static bool TryNumber(object v, out decimal d)
        {
            d = 0;
            if (v is bool) return false;
            try { d = System.Convert.ToDecimal(v.GetType().IsEnum ? System.Convert.ToInt64(v) : v, CultureInfo.InvariantCulture); return true; }
            catch (Exception) { return false; }
        }
    }
}
