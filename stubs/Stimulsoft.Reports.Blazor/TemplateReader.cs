// Stand-in for the Stimulsoft report renderer (not the real one): reads a plain report template,
// JSON or XML, through Newtonsoft.Json. Collections (Pages, Components) may be arrays, objects
// keyed by position, or repeated XML elements; properties may be JSON properties, XML attributes
// or XML child elements.
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stimulsoft.Report.Components;

namespace Stimulsoft.Base.Json.Linq
{
    internal static class StiTemplateReader
    {
        internal static (string ReportName, List<StiPage> Pages) Read(byte[] template)
        {
            var text = template == null ? string.Empty : Encoding.UTF8.GetString(template).Trim('\uFEFF', ' ', '\t', '\r', '\n');
            if (text.Length == 0)
                return (string.Empty, new List<StiPage> { new() });
            JToken root;
            try
            {
                root = text[0] == '<'
                    ? JToken.Parse(JsonConvert.SerializeXNode(XDocument.Parse(text), Formatting.None, omitRootObject: true))
                    : JToken.Parse(text);
            }
            catch (Exception e) when (e is JsonException or System.Xml.XmlException)
            {
                throw new InvalidDataException("The report template is neither JSON nor XML.", e);
            }
            var pages = Items(Property(root, "Pages")).Select(ReadPage).ToList();
            return (Text(Property(root, "ReportName")), pages);
        }

        private static StiPage ReadPage(JToken token)
        {
            var page = new StiPage
            {
                Orientation = string.Equals(Text(Property(token, "Orientation")), "Landscape", StringComparison.OrdinalIgnoreCase)
                    ? StiPageOrientation.Landscape
                    : StiPageOrientation.Portrait
            };
            foreach (var item in Items(Property(token, "Components")))
            {
                page.Components.Add(new StiComponent
                {
                    Name = Text(Property(item, "Name")),
                    Left = Number(Property(item, "Left")),
                    Top = Number(Property(item, "Top")),
                    Width = Number(Property(item, "Width")),
                    Text = Text(Property(item, "Text")),
                });
            }
            return page;
        }

        private static JToken Property(JToken token, string name)
        {
            if (token is not JObject obj)
                return null;
            return obj.GetValue(name, StringComparison.OrdinalIgnoreCase) ?? obj.GetValue("@" + name, StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<JToken> Items(JToken token) => token switch
        {
            JArray array => array,
            JObject obj => obj.Properties().SelectMany(p => p.Value is JArray repeated ? repeated : (IEnumerable<JToken>)new[] { p.Value }),
            _ => Enumerable.Empty<JToken>()
        };

        private static string Text(JToken token) => token switch
        {
            JValue value => Convert.ToString(value.Value, CultureInfo.InvariantCulture) ?? string.Empty,
            JObject obj => Text(obj.GetValue("Value", StringComparison.OrdinalIgnoreCase) ?? obj.GetValue("#text")),
            _ => string.Empty
        };

        private static double Number(JToken token) =>
            double.TryParse(Text(token), NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : 0;
    }
}
