// Stand-in for the Stimulsoft report renderer (not the real one): writes rendered text lines as a
// plain PDF in the standard Courier font, wrapping long lines and starting a new page when one is
// full. Characters outside Latin-1 are written as '?'.
using System.Globalization;
using System.Text;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Print;
using Stimulsoft.Shared.Design;

namespace Stimulsoft.Report.Export
{
    internal static class StiPdfWriter
    {
        internal static void Write(StiRenderedDocument document, Stream stream)
        {
            var sheets = new List<(double Width, double Height, List<string> Lines)>();
            foreach (var page in document.Pages)
            {
                var landscape = page.Orientation == StiPageOrientation.Landscape;
                var width = landscape ? StiPageSize.Height : StiPageSize.Width;
                var height = landscape ? StiPageSize.Width : StiPageSize.Height;
                var charsPerLine = (int)((width - 2 * StiPageSize.Margin) / StiPageSize.CharWidth);
                var linesPerSheet = (int)((height - 2 * StiPageSize.Margin) / StiPageSize.Leading);
                var lines = page.Lines.SelectMany(line => Wrap(line, charsPerLine)).ToList();
                for (var start = 0; start == 0 || start < lines.Count; start += linesPerSheet)
                    sheets.Add((width, height, lines.Skip(start).Take(linesPerSheet).ToList()));
            }

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content for each sheet.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", sheets.Select((_, i) => $"{4 + 2 * i} 0 R"))}] /Count {sheets.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>"
            };
            for (var i = 0; i < sheets.Count; i++)
            {
                var (width, height, lines) = sheets[i];
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {N(width)} {N(height)}] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * i} 0 R >>");
                var content = new StringBuilder();
                content.Append($"BT /F1 {N(StiPageSize.FontSize)} Tf {N(StiPageSize.Leading)} TL {N(StiPageSize.Margin)} {N(height - StiPageSize.Margin - StiPageSize.FontSize)} Td\n");
                foreach (var line in lines)
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add($"<< /Length {content.Length} >>\nstream\n{content}\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            // One character is one byte in Latin-1, so the offsets above are byte offsets.
            var bytes = Encoding.Latin1.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The real renderer fits text into each component's bounds in that component's font, while
        /// here a line is cut every width characters with no regard for word breaks, and an empty
        /// line still gives one blank line.
        /// </summary>
        private static IEnumerable<string> Wrap(string line, int width)
        {
            line ??= string.Empty;
            if (line.Length == 0)
                yield return line;
            for (var start = 0; start < line.Length; start += width)
                yield return line.Substring(start, Math.Min(width, line.Length - start));
        }

        private static string Escape(string line)
        {
            var escaped = new StringBuilder(line.Length);
            foreach (var c in line)
            {
                if (c is '\\' or '(' or ')')
                    escaped.Append('\\').Append(c);
                else if (c < ' ' || (c > '~' && c < '\u00A0') || c > '\u00FF')
                    escaped.Append('?');
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        private static string N(double value) => value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
