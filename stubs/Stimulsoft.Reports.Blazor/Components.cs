// Stand-in for the Stimulsoft report renderer (not the real one): the pages of a loaded template
// and the named components on them.
using Stimulsoft.Base.Drawing;

namespace Stimulsoft.Report.Components
{
    public enum StiPageOrientation
    {
        Portrait,
        Landscape
    }

    public class StiComponent
    {
        public string Name { get; set; } = string.Empty;

        public double Left { get; set; }

        public double Top { get; set; }

        public double Width { get; set; }

        /// <summary>The template text, where {source.Field} and {Variable} stand for data.</summary>
        internal string Text { get; set; } = string.Empty;
    }

    public class StiPage
    {
        public StiPageOrientation Orientation { get; set; }

        public StiWatermark Watermark { get; } = new();

        internal List<StiComponent> Components { get; } = new();
    }
}
