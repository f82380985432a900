// Stand-in for the Stimulsoft report renderer (not the real one): a report loads a plain template
// (JSON or XML: ReportName, and Pages with Orientation and Components, each with Name, Left, Top,
// Width and Text), takes the data and variables the code registers, renders them as text
// lines (the components' texts with their {source.Field} and {Variable} filled in, then a listing
// of every data source and variable) and exports those lines as a plain PDF.
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Data.Extensions;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Components.TextFormats;
using Stimulsoft.Report.Export;
using Stimulsoft.Report.Helpers;
using Stimulsoft.Report.Print;

namespace Stimulsoft.Report
{
    public enum StiExportFormat
    {
        Pdf
    }

    public class StiReport
    {
        private StiRenderedDocument renderedDocument;

        public StiReport()
        {
            Dictionary = new StiDictionary(this);
        }

        public List<StiPage> Pages { get; } = new();

        public StiDictionary Dictionary { get; }

        internal string ReportName { get; private set; } = string.Empty;

        /// <summary>Every data source registered with RegData, by name, in order.</summary>
        internal OrderedDictionary<string, object> DataStore { get; } = new();

        /// <summary>Sets a variable that the template's texts can name as {name}.</summary>
        public object this[string name]
        {
            get => Dictionary.Variables.TryGetValue(name, out var value) ? value : null;
            set => Dictionary.Variables[name] = value;
        }

        /// <summary>Empty bytes give one blank portrait page; bytes that are neither JSON nor XML throw.</summary>
        public void Load(byte[] template)
        {
            var read = StiTemplateReader.Read(template);
            ReportName = read.ReportName;
            Pages.Clear();
            Pages.AddRange(read.Pages);
            renderedDocument = null;
        }

        public List<StiComponent> GetComponents() => Pages.SelectMany(page => page.Components).ToList();

        public void RegData(string name, object data)
        {
            DataStore[name] = data;
        }

        public void Render()
        {
            var document = new StiRenderedDocument();
            var pages = Pages.Count > 0 ? Pages : new List<StiPage> { new() };
            foreach (var page in pages)
            {
                var lines = new List<string>();
                if (page == pages[0] && !string.IsNullOrEmpty(ReportName))
                    lines.Add(ReportName);
                if (!StiLicense.IsValid)
                    lines.Add("Unlicensed report renderer stand-in");
                if (page.Watermark.Enabled && !string.IsNullOrEmpty(page.Watermark.Text))
                    lines.Add($"*** {page.Watermark.Text} ***");
                foreach (var component in page.Components.Where(c => !string.IsNullOrEmpty(c.Text)).OrderBy(c => c.Top).ThenBy(c => c.Left))
                    lines.AddRange(StiExpressionHelper.Fill(component.Text, this).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));
                if (page == pages[^1])
                    lines.AddRange(ListData());
                document.Pages.Add(new StiRenderedPage(page.Orientation, lines));
            }
            renderedDocument = document;
        }

        /// <summary>Renders first when Render has not been called since the template was loaded.</summary>
        public void ExportDocument(StiExportFormat format, Stream stream)
        {
            if (renderedDocument == null)
                Render();
            StiPdfWriter.Write(renderedDocument, stream);
        }

        private IEnumerable<string> ListData()
        {
            foreach (var name in Dictionary.DataSources)
            {
                yield return string.Empty;
                yield return $"[{name}]";
                var first = true;
                foreach (var row in DataStore[name].ToRows())
                {
                    if (!first)
                        yield return "  -";
                    first = false;
                    foreach (var (field, value) in row)
                        yield return $"  {field}: {StiValueFormat.Format(value)}";
                }
            }
            if (Dictionary.Variables.Count == 0)
                yield break;
            yield return string.Empty;
            yield return "[Variables]";
            foreach (var (name, value) in Dictionary.Variables)
                yield return $"  {name}: {StiValueFormat.Format(value)}";
        }
    }

    public class StiDictionary
    {
        private readonly StiReport report;

        internal StiDictionary(StiReport report)
        {
            this.report = report;
        }

        /// <summary>The registered data sources the report shows, as of the last Synchronize.</summary>
        internal List<string> DataSources { get; } = new();

        internal OrderedDictionary<string, object> Variables { get; } = new();

        /// <summary>Forgets the data sources and variables; registered data stays registered.</summary>
        public void Clear()
        {
            DataSources.Clear();
            Variables.Clear();
        }

        /// <summary>Takes in every data source registered so far.</summary>
        public void Synchronize()
        {
            DataSources.Clear();
            DataSources.AddRange(report.DataStore.Keys);
        }
    }
}
