// Stand-in for Syncfusion Blazor (not the real package): the chart, barcode generator, pivot view
// and rich text editor types. These are plain renderers: they show their data as it is (a table
// of the series points, the barcode's value, a table of rows by columns).
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Charts
{
    public enum ConnectorType { Line }
    public enum AccumulationLabelPosition { Inside, Outside }

    /// <summary>A pie or doughnut chart shown as a table of each series' points.</summary>
    public class SfAccumulationChart : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public Theme Theme { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public bool EnableBorderOnMouseMove { get; set; }

        internal readonly List<AccumulationChartSeries> Series = new();
        internal void Changed() => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-accumulationchart", Height != null ? $"height:{Height};overflow:auto" : null);
            b.OpenComponent<CascadingValue<SfAccumulationChart>>(12);
            b.AddAttribute(13, "Value", this);
            b.AddAttribute(14, "IsFixed", true);
            b.AddAttribute(15, "ChildContent", ChildContent);
            b.CloseComponent();
            // Each series shows as a two-column table of its x and y values, so Theme, Radius,
            // InnerRadius, StartAngle, the explode settings and the tooltip, legend, data label
            // and connector settings have no effect here, whereas Syncfusion draws the series as
            // pie or doughnut slices in an SVG chart.
            foreach (var s in Series)
            {
                b.OpenElement(20, "table");
                b.AddAttribute(21, "class", "e-chart-series");
                if (s.Name != null) { b.OpenElement(22, "caption"); b.AddContent(23, s.Name); b.CloseElement(); }
                foreach (var point in s.DataSource ?? Enumerable.Empty<object>())
                {
                    b.OpenElement(24, "tr");
                    b.OpenElement(25, "td"); b.AddContent(26, DataOperations.Text(DataOperations.GetValue(point, s.XName))); b.CloseElement();
                    b.OpenElement(27, "td"); b.AddContent(28, DataOperations.Text(DataOperations.GetValue(point, s.YName))); b.CloseElement();
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class AccumulationChartSeriesCollection : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class AccumulationChartSeries : ComponentBase, IDisposable
    {
        [CascadingParameter] internal SfAccumulationChart Chart { get; set; }
        [Parameter] public IEnumerable<object> DataSource { get; set; }
        [Parameter] public string XName { get; set; }
        [Parameter] public string YName { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public string Radius { get; set; }
        [Parameter] public string InnerRadius { get; set; }
        [Parameter] public double StartAngle { get; set; }
        [Parameter] public bool Explode { get; set; }
        [Parameter] public double ExplodeIndex { get; set; }
        [Parameter] public string ExplodeOffset { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private object _source;

        protected override void OnInitialized() => Chart?.Series.Add(this);

        protected override void OnParametersSet()
        {
            if (!ReferenceEquals(_source, DataSource)) { _source = DataSource; Chart?.Changed(); }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
        public void Dispose() => Chart?.Series.Remove(this);
    }

    /// <summary>Chart settings the app passes; the plain table has no use for them.</summary>
    public class AccumulationChartTooltipSettings : ComponentBase
    {
        [Parameter] public bool Enable { get; set; }
        [Parameter] public string Header { get; set; }
        [Parameter] public string Format { get; set; }
    }

    public class AccumulationChartLegendSettings : ComponentBase
    {
        [Parameter] public bool Visible { get; set; } = true;
    }

    public class AccumulationDataLabelSettings : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public AccumulationLabelPosition Position { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class AccumulationChartDataLabelFont : ComponentBase
    {
        [Parameter] public string FontWeight { get; set; }
        [Parameter] public string Size { get; set; }
    }

    public class AccumulationChartConnector : ComponentBase
    {
        [Parameter] public ConnectorType Type { get; set; }
        [Parameter] public string Length { get; set; }
    }
}

namespace Syncfusion.Blazor.BarcodeGenerator
{
    public enum BarcodeType { Codabar, Code128, Code32, UpcE }

    /// <summary>Shows the barcode's value in a box of the barcode's size.</summary>
    public class SfBarcodeGenerator : SfBaseComponent
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public BarcodeType Type { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            // The value shows as plain monospace text, not as bars, and Type only becomes a
            // data-type attribute; Syncfusion draws the symbol for the chosen type as a graphic.
            OpenRoot(b, "div", "e-barcodegenerator", $"display:inline-block;font-family:monospace;{(Width != null ? $"width:{Width}px;" : "")}{(Height != null ? $"height:{Height}px;" : "")}");
            b.AddAttribute(10, "data-type", Type.ToString());
            b.AddContent(11, Value);
            b.CloseElement();
        }
    }
}

namespace Syncfusion.Blazor.PivotView
{
    /// <summary>A pivot table: a row per distinct row-field value, a column per distinct column-field value, the value field summed.</summary>
    public partial class SfPivotView<TValue> : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool EnableVirtualization { get; set; }
        [Parameter] public bool AllowDataCompression { get; set; }

        internal PivotViewDataSourceSettings<TValue> Settings;
        internal readonly List<PivotField> Rows = new(), Columns = new(), Values = new(), Formats = new();
        private bool _rendered;

        internal void Changed() { if (_rendered) StateHasChanged(); }

        protected override void OnAfterRender(bool firstRender)
        {
            if (!firstRender) return;
            _rendered = true;
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-pivotview", (Width != null ? $"width:{Width};" : "") + (Height != null ? $"max-height:{Height}px;overflow:auto" : ""));
            b.OpenComponent<CascadingValue<SfPivotView<TValue>>>(10);
            b.AddAttribute(11, "Value", this);
            b.AddAttribute(12, "IsFixed", true);
            b.AddAttribute(13, "ChildContent", ChildContent);
            b.CloseComponent();
            var data = (Settings?.DataSource ?? Enumerable.Empty<TValue>()).Cast<object>().ToList();
            string Key(object row, List<PivotField> fields) => string.Join(" / ", fields.Select(f => DataOperations.Text(DataOperations.GetValue(row, f.Name))));
            // Several row or column fields are joined into one flat key such as "A / B", so there
            // are no nested, expandable headers and ExpandAll is ignored, unlike Syncfusion's
            // pivot grid, which shows the fields as a hierarchy.
            var rowKeys = data.Select(r => Key(r, Rows)).Distinct().ToList();
            var colKeys = data.Select(r => Key(r, Columns)).Distinct().ToList();
            if (Settings?.EnableSorting == true) { rowKeys.Sort(StringComparer.CurrentCulture); colKeys.Sort(StringComparer.CurrentCulture); }
            // ShowRowGrandTotals and ShowColumnGrandTotals are ignored, so the table has no totals
            // row or column; EnableVirtualization and AllowDataCompression also change nothing
            // here.
            b.OpenElement(20, "table");
            b.AddAttribute(21, "class", "e-pivot-table");
            b.OpenElement(22, "tr");
            b.OpenElement(23, "th"); b.AddContent(24, string.Join(" / ", Rows.Select(r => r.Caption ?? r.Name))); b.CloseElement();
            foreach (var c in colKeys)
                foreach (var v in Values)
                {
                    b.OpenElement(25, "th");
                    b.AddContent(26, Values.Count > 1 ? $"{c} {v.Caption ?? v.Name}" : c);
                    b.CloseElement();
                }
            b.CloseElement();
            foreach (var r in rowKeys)
            {
                b.OpenElement(30, "tr");
                b.OpenElement(31, "th"); b.AddContent(32, r); b.CloseElement();
                foreach (var c in colKeys)
                    foreach (var v in Values)
                    {
                        var cells = data.Where(d => Key(d, Rows) == r && Key(d, Columns) == c).Select(d => DataOperations.GetValue(d, v.Name)).Where(x => x != null).ToList();
                        var format = Formats.FirstOrDefault(f => f.Name == v.Name)?.Format;
                        b.OpenElement(33, "td");
                        if (cells.Count > 0) b.AddContent(34, cells.Sum(x => Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToString(format, CultureInfo.CurrentCulture));
                        b.CloseElement();
                    }
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class PivotViewDataSourceSettings<TValue> : ComponentBase
    {
        [CascadingParameter] internal SfPivotView<TValue> Pivot { get; set; }
        [Parameter] public IEnumerable<TValue> DataSource { get; set; }
        [Parameter] public bool ExpandAll { get; set; }
        [Parameter] public bool EnableSorting { get; set; }
        [Parameter] public bool ShowColumnGrandTotals { get; set; }
        [Parameter] public bool ShowRowGrandTotals { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private object _source;

        protected override void OnParametersSet()
        {
            if (Pivot == null) return;
            Pivot.Settings = this;
            if (!ReferenceEquals(_source, DataSource)) { _source = DataSource; Pivot.Changed(); }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<IPivotFields>>(0);
            b.AddAttribute(1, "Value", Pivot);
            b.AddAttribute(2, "IsFixed", true);
            b.AddAttribute(3, "ChildContent", ChildContent);
            b.CloseComponent();
        }
    }

    internal class PivotField
    {
        public string Name, Caption, Format;
    }

    internal interface IPivotFields
    {
        List<PivotField> Fields(string kind);
    }

    public partial class SfPivotView<TValue> : IPivotFields
    {
        List<PivotField> IPivotFields.Fields(string kind) => kind switch { "row" => Rows, "column" => Columns, "value" => Values, _ => Formats };
    }

    /// <summary>A row, column, value or format field of the pivot.</summary>
    public abstract class PivotFieldBase : ComponentBase
    {
        [CascadingParameter] internal IPivotFields Pivot { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public string Caption { get; set; }

        protected abstract string Kind { get; }
        private PivotField _field;

        protected override void OnParametersSet()
        {
            if (_field == null && Pivot != null) { _field = new PivotField(); Pivot.Fields(Kind).Add(_field); }
            if (_field == null) return;
            _field.Name = Name;
            _field.Caption = Caption;
            _field.Format = (this as PivotViewFormatSetting)?.Format;
        }
    }

    public class PivotViewRow : PivotFieldBase { protected override string Kind => "row"; }
    public class PivotViewColumn : PivotFieldBase { protected override string Kind => "column"; }
    public class PivotViewValue : PivotFieldBase { protected override string Kind => "value"; }
    public class PivotViewFormatSetting : PivotFieldBase
    {
        [Parameter] public string Format { get; set; }
        protected override string Kind => "format";
    }

    public class PivotViewRows : PivotFieldGroup { }
    public class PivotViewColumns : PivotFieldGroup { }
    public class PivotViewValues : PivotFieldGroup { }
    public class PivotViewFormatSettings : PivotFieldGroup { }

    public abstract class PivotFieldGroup : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }
}

namespace Syncfusion.Blazor.RichTextEditor
{
    public enum ToolbarCommand
    {
        Bold, Italic, Underline, StrikeThrough, FontName, FontSize, Separator, OrderedList, UnorderedList,
        Alignments, Indent, Outdent, CreateLink, Image, SourceCode, ClearFormat
    }

    public class ToolbarItemModel
    {
        public ToolbarCommand Command { get; set; }
    }
}
