/*
 * Renders an Excel export button, or in multi-page mode that button plus a dropdown of row limits,
 * and turns a click into a file download. A click runs DownloadXlsx, which first notifies the
 * parent. It then reads the grid's columns through getHeader into ColumnsName and HeadersName.
 * GetUrl builds a query string from ObjectPatameter's properties, the grid filter and those two
 * strings. The result is fetched with HttpClient and handed to the JavaScript saveAs function, and
 * IsLoading plus the captured button's loading state cover each download.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.SplitButtons;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.Utilities
{
    public class ExcelExport<TValue> : ComponentBase
    {
        [Inject] private HttpClientHelper httpClientHelper { get; set; }
        [Parameter] public SfGrid<TValue> Grid { get; set; } = new();
        [Parameter] public bool IsDisabled { get; set; } = false;
        [Parameter, EditorRequired] public string FileName { get; set; } = string.Empty;
        [Parameter] public bool MultiPage { get; set; } = false;
        /// <summary>
        /// Invoked at download time, so getHeader reads the grid instance that exists then rather
        /// than the Grid parameter as set at render.
        /// </summary>
        [Parameter, EditorRequired] public Func<SfGrid<TValue>> GetGrid { get; set; }
        [Parameter] public EventCallback OnActionBegin { get; set; }

        [Parameter, EditorRequired] public string URL { get; set; } = string.Empty;
        /// <summary>
        /// Each public property of this object becomes a name=value query parameter in GetUrl, in
        /// the order reflection returns them.
        /// </summary>
        [Parameter] public object ObjectPatameter { get; set; } = new();
        private string Parameter { get; set; } = string.Empty;
        /// <summary>
        /// Filled by getHeader and read by GetUrl, so getHeader has to run before GetUrl for the
        /// URL to carry the current columns.
        /// </summary>
        public string ColumnsName { get; set; } = string.Empty;
        public string HeadersName { get; set; } = string.Empty;
        public bool IsLoading { get; set; }

        /// <summary>
        /// The two branches use separate sequence-number ranges (0–26 and 30–36), so Blazor's diff
        /// treats the multi-page and single-button trees as different frames when MultiPage
        /// changes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (MultiPage)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex");
                builder.AddAttribute(2, "style", "box-shadow: 0px 3px 6px #00000029; border-radius: 5px;");
                builder.OpenComponent<MdButton>(3);
                builder.AddComponentParameter(4, "FontSize", 2d);
                builder.AddComponentParameter(5, "IconClass", "fa-solid fa-file-excel");
                builder.AddComponentParameter(6, "Color", MdButton.Colors.Green);
                // The main button always asks for 50 rows; other limits come only from the
                // dropdown items.
                builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, () => DownloadXlsx(50)));
                builder.AddComponentParameter(8, "IsDisabled", IsDisabled);
                // Captured so DownloadXlsx can start and end this button's loading indicator.
                builder.AddComponentReferenceCapture(9, value => PrintButton = (MdButton)value);
                builder.CloseComponent();
                builder.OpenComponent<SfDropDownButton>(10);
                builder.AddComponentParameter(11, "Disabled", IsDisabled);
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(dropDownBuilder =>
                {
                    dropDownBuilder.OpenComponent<DropDownButtonEvents>(13);
                    dropDownBuilder.AddComponentParameter(14, "ItemSelected", EventCallback.Factory.Create<MenuEventArgs>(this, new Action<MenuEventArgs>(ItemSelected)));
                    dropDownBuilder.CloseComponent();
                    dropDownBuilder.OpenComponent<DropDownMenuItems>(15);
                    dropDownBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(itemsBuilder =>
                    {
                        itemsBuilder.OpenComponent<DropDownMenuItem>(17);
                        itemsBuilder.AddComponentParameter(18, "Text", "50 Recored");
                        // ItemSelected parses this Id as the row limit; the "0" item omits $top
                        // from the URL.
                        itemsBuilder.AddComponentParameter(19, "Id", "50");
                        itemsBuilder.CloseComponent();
                        itemsBuilder.OpenComponent<DropDownMenuItem>(20);
                        itemsBuilder.AddComponentParameter(21, "Text", "100 Recored");
                        itemsBuilder.AddComponentParameter(22, "Id", "100");
                        itemsBuilder.CloseComponent();
                        itemsBuilder.OpenComponent<DropDownMenuItem>(23);
                        itemsBuilder.AddComponentParameter(24, "Text", "All Recored");
                        itemsBuilder.AddComponentParameter(25, "Id", "0");
                        itemsBuilder.CloseComponent();
                    }));
                    dropDownBuilder.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(26, value => DropdownBtn = (SfDropDownButton)value);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }
            builder.OpenComponent<MdButton>(30);
            builder.AddComponentParameter(31, "FontSize", 2d);
            builder.AddComponentParameter(32, "IconClass", "fa-solid fa-file-excel");
            builder.AddComponentParameter(33, "Color", MdButton.Colors.Green);
            builder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this, () => DownloadXlsx(50)));
            builder.AddComponentParameter(35, "IsDisabled", IsDisabled);
            builder.AddComponentReferenceCapture(36, value => PrintButton = (MdButton)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds two comma-separated lists. For example, visible columns Id/"No" and Name/"Full
        /// #Name" give ColumnsName "Id=No,Name=Full Name". Top-level columns give HeadersName as
        /// header=span pairs.
        /// </summary>
        public async Task getHeader()
        {
            Grid = GetGrid.Invoke();
            if (Grid == null)
                return;
            var headers = await Grid.GetVisibleColumnsAsync();
            string IngoredColumn = string.Empty;
            foreach (var item in headers)
            {
                if (item != null && !string.IsNullOrEmpty(item.HeaderText))
                {
                    // '#' and '/' are stripped from the header text, e.g. "Full #Name" becomes
                    // "Full Name".
                    item.HeaderText = item.HeaderText.Replace("#", "").Replace("/", "");
                    IngoredColumn += item.Field + "=" + item.HeaderText + ",";
                }
            }
            // Removes the trailing comma left by the loop.
            IngoredColumn = IngoredColumn.Substring(0, IngoredColumn.Length - 1);
            string headerTxt = string.Empty;
            var colAll = Grid.Columns;

            foreach (GridColumn item in colAll)
            {
                if (!string.IsNullOrEmpty(item.HeaderText))
                {
                    item.HeaderText = item.HeaderText.Replace("#", "").Replace("/", "");
                    // A column with child Columns is a stacked header whose value is how many
                    // columns it spans, e.g. "Address=2"; a plain column gives "=1".
                    if (item.Columns == null)
                        headerTxt += $"{item.HeaderText}=1,";
                    else
                        headerTxt += $"{item.HeaderText}={item.Columns.Count},";
                }
            }
            headerTxt = headerTxt.Substring(0, headerTxt.Length - 1);
            HeadersName = headerTxt;
            ColumnsName = IngoredColumn;

        }

        public class HeadersExcel
        {
            public object Value { get; set; }
            public IEnumerable<HeadersExcel> MyProperty { get; set; }
        }

        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private HttpClient httpClient { get; set; }
        private async Task DownloadXlsx(int? Take = 50)
        {
            // Stops a second click from starting another download while one is running.
            if (IsLoading) return;
            PrintButton.StartLoading();
            IsLoading = true;
            // Awaited before the columns are read, so the parent can act before the export URL is
            // built.
            await OnActionBegin.InvokeAsync();
            if (GetGrid != null)
                await getHeader();
            var URL = GetUrl("IsExcel", Take);

            var response = await (await httpClient.GetAsync(URL)).Content.ReadAsStringAsync();
            // Removes surrounding double quotes, so a JSON-quoted string body reaches JavaScript
            // as its bare content.
            response = response.Trim('"');
            // The current local time is appended in the current culture's default format.
            var fileName = $"{FileName}-{DateTime.Now}";
            string contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            string extension = "xlsx";

            await JSRuntime.InvokeAsync<object>("saveAs", fileName, response, contentType, extension);
            PrintButton.EndLoading();
            IsLoading = false;
        }

        /// <summary>
        /// Example: an object with Branch = 3 and Type = 1 and Take 50 gives URL +
        /// "?Branch=3&amp;Type=1&amp;" + filter string +
        /// "IsExcel=true&amp;ColumnsName=…&amp;NameFile=…&amp;HeadersName=…&amp;$top=50".
        /// </summary>
        private string GetUrl(string type = "IsExcel", int? Take = 50)
        {
            // Reset on every call so parameters from a previous download do not accumulate.
            Parameter = string.Empty;
            PropertyInfo[] Propertes = ObjectPatameter.GetType().GetProperties();
            foreach (var item in Propertes)
            {
                // The first property gets '?' and each later one gets '&'. Values are inserted
                // in the invariant culture's form and are not URL-encoded.
                if (Parameter == string.Empty)
                    Parameter += "?";
                else
                    Parameter += "&";
                Parameter += $"{item.Name}={Convert.ToString(item.GetValue(ObjectPatameter, null), System.Globalization.CultureInfo.InvariantCulture)}";
            }
            // Adds the separator before the filter string whether or not any properties were
            // written, "?" when none were.
            if (Parameter.IsNullOrEmpty())
                Parameter += "?";
            else
                Parameter += "&";

            Parameter += GetGrid.GetFilterString();
            // A Take of 0, from the "All" item, leaves out $top.
            if (Take != 0)
                return $"{URL}{Parameter}{type}=true&ColumnsName={ColumnsName}&NameFile={FileName}&HeadersName={HeadersName}&$top={Take}";
            else
                return $"{URL}{Parameter}{type}=true&ColumnsName={ColumnsName}&NameFile={FileName}&HeadersName={HeadersName}";
        }

        private SfDropDownButton DropdownBtn { get; set; } = new();
        private MdButton PrintButton { get; set; } = new();

        /// <summary>
        /// Passed as an Action&lt;MenuEventArgs&gt; in BuildRenderTree, hence async void. The
        /// chosen item's Id becomes the row limit, e.g. "100" gives $top=100.
        /// </summary>
        private async void ItemSelected(MenuEventArgs args)
        {
            await DownloadXlsx(int.Parse(args.Item.Id));
        }
    }
}
