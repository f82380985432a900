// Stand-in for the Stimulsoft report renderer (not the real one): turns a registered data source
// (an object, a list, a dictionary or JSON) into rows of named fields, and writes field values as
// text.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Stimulsoft.Data.Extensions
{
    internal static class StiDataExtensions
    {
        internal static IEnumerable<List<(string Field, object Value)>> ToRows(this object data)
        {
            switch (data)
            {
                case null:
                    yield break;
                case JArray array:
                    foreach (var item in array)
                        yield return ToRow(item);
                    break;
                case string or JToken or IDictionary:
                    yield return ToRow(data);
                    break;
                case IEnumerable items:
                    foreach (var item in items)
                        yield return ToRow(item);
                    break;
                default:
                    yield return ToRow(data);
                    break;
            }
        }

        private static List<(string, object)> ToRow(object item)
        {
            switch (item)
            {
                case null:
                    return new() { ("Value", null) };
                case JObject obj:
                    return obj.Properties().Select(p => (p.Name, (object)p.Value)).ToList();
                case JToken token:
                    return new() { ("Value", token) };
                case IDictionary dictionary:
                    return dictionary.Keys.Cast<object>().Select(key => (Convert.ToString(key, CultureInfo.InvariantCulture), dictionary[key])).ToList();
            }
            var type = item.GetType();
            if (type.IsPrimitive || type.IsEnum || item is string or decimal or DateTime or DateTimeOffset or Guid or TimeSpan)
                return new() { ("Value", item) };
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => (p.Name, p.GetValue(item)))
                .ToList();
        }

        /// <summary>The value of a field of the source's first row, or null when there is none.</summary>
        internal static object FirstRowField(this object data, string field)
        {
            foreach (var (name, value) in data.ToRows().FirstOrDefault() ?? new())
            {
                if (string.Equals(name, field, StringComparison.OrdinalIgnoreCase))
                    return value;
            }
            return null;
        }
    }
}

namespace Stimulsoft.Report.Components.TextFormats
{
    internal static class StiValueFormat
    {
        private const int MaxLength = 100;

        internal static string Format(object value)
        {
            var text = value switch
            {
                null => string.Empty,
                string s => s,
                DateTime date => date.TimeOfDay == TimeSpan.Zero ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                JValue json => Convert.ToString(json.Value, CultureInfo.InvariantCulture),
                JToken json => json.ToString(Newtonsoft.Json.Formatting.None),
                byte[] bytes => $"[{bytes.Length} bytes]",
                IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
                IEnumerable items => $"[{items.Cast<object>().Count()} items]",
                _ => value.ToString()
            } ?? string.Empty;
            // Long values such as base64 images are cut, so a line stays readable.
            return text.Length > MaxLength ? text[..(MaxLength - 3)] + "..." : text;
        }
    }
}
