// Stand-in for the Stimulsoft report renderer (not the real one): fills a template text with the
// report's data, keeps the rendered pages as text lines, and sizes the pages they are written on.
using System.Text.RegularExpressions;
using Stimulsoft.Data.Extensions;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Components.TextFormats;

namespace Stimulsoft.Report.Helpers
{
    internal static class StiExpressionHelper
    {
        private static readonly Regex Expression = new(@"\{([^{}]+)\}");

        /// <summary>
        /// {Variable} takes a variable; {source.Field.Field} a field of the first row of a
        /// registered data source. An expression that names neither stays as it is.
        /// </summary>
        internal static string Fill(string text, StiReport report) => Expression.Replace(text, match =>
        {
            var path = match.Groups[1].Value.Trim().Split('.');
            object value;
            if (path.Length == 1 && report.Dictionary.Variables.TryGetValue(path[0], out value))
                return StiValueFormat.Format(value);
            if (!report.DataStore.TryGetValue(path[0], out value))
                return match.Value;
            foreach (var field in path.Skip(1))
                value = value?.FirstRowField(field);
            return StiValueFormat.Format(value);
        });
    }
}

namespace Stimulsoft.Report.Print
{
    internal class StiRenderedDocument
    {
        internal List<StiRenderedPage> Pages { get; } = new();
    }

    internal record StiRenderedPage(StiPageOrientation Orientation, List<string> Lines);
}

namespace Stimulsoft.Shared.Design
{
    /// <summary>A4 in PDF points, with the margin and the monospaced text size used on it.</summary>
    internal static class StiPageSize
    {
        internal const double Width = 595;
        internal const double Height = 842;
        internal const double Margin = 36;
        internal const double FontSize = 9;
        internal const double Leading = 11;
        internal const double CharWidth = FontSize * 0.6;
    }
}
