/*
 * A Blazor page that lists shifts in two Syncfusion grids, one for active shifts and one for shift
 * history, each fed by a Web API endpoint, with a side panel that filters the history grid.
 * OnInitializedAsync loads the screen's translations, seeds the date range from the active
 * company, fetches the currency format, sets IsRender and then calls Filter. Filter and
 * ClearFilter turn ReportParameters into the Parameter query string with getParameters, re-render
 * so the history grid's data source picks up the new URL, and then refresh that grid. The render
 * tree is built by hand, with Perm wrapping all page content. Double-clicking a row in either grid
 * opens that shift's report page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using QRCoder;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.ReportComponents.FilterComponents;
using GaldaTra.Common.Components.Utilities;
using System.Linq.Expressions;
using System.Reflection;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/AllConcilReport")]
    public class AllConcilReport : ComponentBase
    {
        #region service inject
        [Inject] public NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Only GetCompanyCurrrency is called on this service; its result supplies the number
        /// format used for balances.
        /// </summary>
        [Inject] public ConcilReportService concilReportService { get; set; }
        [Inject] public DictionaryService dictionaryService { get; set; }
        [Inject] public Helper.LanguageHelper _languageHelper { get; set; }
        /// <summary>
        /// ActiveCompany supplies the date format and the default DateFrom/DateTo used by both
        /// initialization and ClearFilter.
        /// </summary>
        [Inject] private SharedAuthService SharedAuthService { get; set; }

        #endregion


        #region properies
        /// <summary>
        /// Holds a placeholder instance until the reference capture in BuildShiftHistoryGrid
        /// replaces it with the rendered grid; Filter and ClearFilter refresh whichever instance it
        /// holds at that moment.
        /// </summary>
        public SfGrid<ShiftFundsView> ShiftHistoryGrid { get; set; } = new SfGrid<ShiftFundsView>();
        /// <summary>
        /// Starts as an empty instance and is replaced in OnInitializedAsync;
        /// OpeningBalanceTemplate reads its DecimalPlacesString as a numeric format string.
        /// </summary>
        public CompanyCurrencyView CurrencyFormat { get; set; } = new CompanyCurrencyView();
        /// <summary>
        /// Assigned by reference capture but never refreshed here, so the filter panel does not
        /// affect the active-shift grid.
        /// </summary>
        public SfGrid<ShiftFundsView> ActiveShiftGrid { get; set; } = new SfGrid<ShiftFundsView>();

        /// <summary>
        /// Gates all page content inside Perm; it turns true only after the currency format has
        /// loaded, so templates never format balances with the empty default.
        /// </summary>
        public bool IsRender { get; set; }

        /// <summary>
        /// The current Parameter query string is appended to this at render time; the active-shift
        /// URL is used without it.
        /// </summary>
        public string ShiftHistoryURL { get; } = "api/PosReports/GetClosedShifts";
        public string ActiveShiftURL { get; } = "api/PosReports/GetActiveShift";
        /// <summary>
        /// Passed to the date range picker; falls back to "dd/MM/yyyy" when the company has none.
        /// </summary>
        public string DateFormat { get; set; }
        #endregion
        #region Translations
        /// <summary>
        /// Looks each key up under ScreenCode, which works only after PrepareScreenDictionaryAsync
        /// has run in OnInitializedAsync.
        /// </summary>
        public string Translate(string key) { return dictionaryService.GetDictionaryValue(key, ScreenCode); }
        /// <summary>
        /// Numeric screen code for translation lookups, separate from the string screen code handed
        /// to Perm.
        /// </summary>
        public int ScreenCode { get; set; } = 244;
        #endregion

        #region Parameters

        /// <summary>
        /// Bound two-way to the filter panel controls; every public property of this object ends up
        /// in the history query string, including whichever of Shift or the date range is hidden.
        /// </summary>
        public PosReportParametersView ReportParameters { get; set; } = new PosReportParametersView();
        /// <summary>
        /// Empty until getParameters first runs; an empty value leaves the history URL bare.
        /// </summary>
        public string Parameter { get; set; } = string.Empty;
        #endregion

        #region onInit

        protected override async Task OnInitializedAsync()
        {
            // Must complete before any Translate call during rendering, which is why it comes
            // first.
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            DateFormat = SharedAuthService.ActiveCompany.DateFormat ?? "dd/MM/yyyy";
            ReportParameters.DateFrom = SharedAuthService.ActiveCompany.StartDate;
            ReportParameters.DateTo = SharedAuthService.ActiveCompany.EndDate;
            // Built before the first render so the history grid's first request already carries
            // the company date range.
            Parameter = getParameters(ReportParameters);
            await Task.Delay(500);
            // IsRender is set only after this returns, so no part of the page renders until the
            // currency format is known.
            CurrencyFormat = await concilReportService.GetCompanyCurrrency();
            IsRender = true;
            // Filter is started without being awaited, so initialization returns while Filter
            // re-renders and refreshes the history grid.
            Filter();
        }

        /// <summary>
        /// Both grids use this handler because AddDataSource wires it into each grid's events; the
        /// row's Id becomes the last route segment.
        /// </summary>
        public void GoToConcilReport(RecordDoubleClickEventArgs<ShiftFundsView> recordClickEventArgs)
        {
            NavigationManager.NavigateTo($"BO/ConcilReport/{recordClickEventArgs.RowData.Id}");
        }
        #endregion

        #region Functions
        /// <summary>
        /// The history grid's data manager URL is set only when the tree is rebuilt, so the order
        /// matters: rebuild Parameter, request a render, yield so the render can run, then Refresh
        /// so the grid queries the new URL.
        /// </summary>
        public async Task Filter()
        {
            Parameter = getParameters(ReportParameters);
            StateHasChanged();
            await Task.Yield();
            await ShiftHistoryGrid.Refresh();  
        }

        /// <summary>
        /// Builds a query string from every public property of the object, in reflection order: "?"
        /// before the first pair and "&amp;" before each later one. With FilterBy = 1 and Shift =
        /// "S12" it yields something like
        /// "?DateFrom=...&amp;DateTo=...&amp;FilterBy=1&amp;Shift=S12". Values are written in the
        /// invariant culture's form and are not escaped, and a null property gives an empty value such
        /// as "Shift=". An object with no public properties yields an empty string, so the bare URL
        /// is used.
        /// </summary>
        private string getParameters(object ObjectParameter)
        {
            var Output= string.Empty;

            foreach (PropertyInfo prop in ObjectParameter.GetType().GetProperties())
            {
                // Every pair appends at least "?" or "&", so Output is empty only before the first
                // property and the check places "?" exactly once.
                if(Output == string.Empty)
                {
                    Output += "?";
                }
                else
                {
                    Output += "&";
                }
                // With the invariant culture a DateTime comes out month first with 24-hour time,
                // for example "DateFrom=MM/dd/yyyy HH:mm:ss", including the space and slashes.
                Output+= $"{prop.Name}={Convert.ToString(prop.GetValue(ObjectParameter), System.Globalization.CultureInfo.InvariantCulture)}";
            }

            return Output;

        }
        /// <summary>
        /// Restores the company date range and selects the date filter (FilterBy = 1) but leaves
        /// Shift as it was, so its current value is still sent in the query string. It then follows
        /// the same render, yield and refresh order as Filter.
        /// </summary>
        public async Task ClearFilter()
        {
            ReportParameters.DateFrom = SharedAuthService.ActiveCompany.StartDate;
            ReportParameters.DateTo = SharedAuthService.ActiveCompany.EndDate;
            ReportParameters.FilterBy = 1;
            Parameter = getParameters(ReportParameters);
            StateHasChanged();
            await Task.Yield();
            await ShiftHistoryGrid.Refresh();
        }

        #endregion

        #region Layout
        /// <summary>
        /// CSS for the classes used in the markup below (description-row, description, title,
        /// header cells); emitted once at the end of BuildRenderTree.
        /// </summary>
        private const string PageStyle = "<style>\n    .description-row {\n        display: flex;\n        justify-content: flex-end;\n        gap: 0.5rem;\n        padding: 5px;\n    }\n    \n    .description {\n        font-size: 1.4rem;\n        color: #606060;\n        text-align: right;\n    }\n\n\n    .header{\n        border-bottom: 1px solid #f96b0152 !important;\n        background-color: #f5f6fa !important;\n    }\n\n    .e-headercelldiv {\n    font-weight: bold !important;\n    color: black;\n    }\n\n    .blue-button {\n        background-color: #2699FB;\n        color: white;\n        border: none;\n        font-size: 1.2rem;\n        padding: 0.8rem 0.8rem;\n        box-shadow: 0px 3px 6px #00000029;\n        border-radius: 0.6rem;\n        font-weight: bold;\n        text-decoration: none;\n    }\n\n        .blue-button:hover {\n            background-color: #0062b5;\n            color: white !important\n        }\n\n    .HeadingTitle {\n        font-weight: bold;\n        color: #606060;\n    }\n\n    .title {\n        font-size: 1.6rem;\n        font-weight: bold;\n        color: #606060;\n    }\n\n    .database {\n        font-size: 1.6rem;\n        color: green;\n    }\n\n</style>";

        /// <summary>
        /// Perm receives its child content as a RenderFragment over a string dictionary, and this
        /// page reads that dictionary only by key. Nothing inside it renders until IsRender is
        /// true.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "IVVHU");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content =>
            {
                // Only the presence of the key matters; its value is ignored. The flag decides
                // whether the history grid gets its balance column.
                bool canViewSalesInsights = perms.ContainsKey("VIEW SALES INSIGHTS");
                if (IsRender)
                {
                    content.OpenComponent<PageTemplate>(0);
                    content.AddComponentParameter(1, "BodyPadding", "1rem");
                    content.AddComponentParameter(2, "TopLeft", (RenderFragment)BuildHeader);
                    content.AddComponentParameter(3, "BottomLeft", (RenderFragment)BuildSubtitle);
                    // The permission flag is captured here and passed down through BuildBody to
                    // BuildShiftHistoryGrid.
                    content.AddComponentParameter(4, "ChildContent", (RenderFragment)(body => BuildBody(body, canViewSalesInsights)));
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
            // Added after Perm closes, outside its child content, so the style block is emitted
            // even while IsRender is false.
            builder.AddMarkupContent(5, PageStyle);
        }

        /// <summary>
        /// A breadcrumb trail of two items, Home and this page, above a bold page title, stacked in
        /// one flex column.
        /// </summary>
        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-1");
            builder.OpenComponent<SfBreadcrumb>(2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(breadcrumb =>
            {
                breadcrumb.OpenComponent<BreadcrumbItems>(0);
                breadcrumb.AddComponentParameter(1, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<BreadcrumbItem>(0);
                    // The Home label is the one fixed string that bypasses Translate;
                    // right-to-left mode switches it to a literal right-to-left label.
                    items.AddComponentParameter(1, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                    items.AddComponentParameter(2, "IconCss", "e-icons e-home");
                    items.AddComponentParameter(3, "Url", "/");
                    items.CloseComponent();
                    items.OpenComponent<BreadcrumbItem>(4);
                    items.AddComponentParameter(5, "Text", Translate("Cash Handover"));
                    items.AddComponentParameter(6, "Url", "./BO/AllConcilReport");
                    items.CloseComponent();
                }));
                breadcrumb.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<UIComponents.Title>(4);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(0, "h1");
                title.AddAttribute(1, "class", "fw-bold");
                title.AddContent(2, Translate("Cash Handover Dashboard"));
                title.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildSubtitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h3");
            builder.AddAttribute(1, "class", "title");
            builder.AddAttribute(2, "style", " font-weight: normal;");
            builder.AddContent(3, Translate("Peruse and initiate the process of cash handover for both active and closed shifts, through the medium of this page."));
            builder.CloseElement();
        }

        /// <summary>
        /// Builds two stacked rows: active shifts with their hint, then history. In the history row
        /// the grid and its hint take col-lg-10, and the filter panel follows as a sibling, with
        /// order classes swapping their order below the lg breakpoint.
        /// </summary>
        private void BuildBody(RenderTreeBuilder builder, bool canViewSalesInsights)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-3");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row-1");
            builder.AddAttribute(4, "style", "margin-top: 2rem;");
            BuildSectionTitle(builder, 5, "fa-solid fa-desktop", Translate("Active Shifts:"));
            BuildActiveShiftGrid(builder, 6);
            BuildDoubleClickHint(builder, 7);
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row-2");
            builder.AddAttribute(10, "style", "margin-top: 2rem;");
            BuildSectionTitle(builder, 11, "fa-solid fa-clock", Translate("Shifts History:"));
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "row");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "col-12 col-lg-10 order-2 order-lg-1");
            BuildShiftHistoryGrid(builder, 16, canViewSalesInsights);
            BuildDoubleClickHint(builder, 17);
            builder.CloseElement();
            BuildFilterPanel(builder, 18);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Each helper opens a region so its own sequence numbers can start at 0 without clashing
        /// with the caller's numbers. The caller's sequence identifies the whole block.
        /// </summary>
        private static void BuildSectionTitle(RenderTreeBuilder builder, int sequence, string iconClass, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", " d-flex justify-content-start");
            // The icon class is written into raw markup, so it is inserted as given and not
            // encoded as text content.
            builder.AddMarkupContent(2, $"<i class=\"{iconClass}\" aria-hidden=\"true\" style=\"font-size: 2rem; padding-right: 9px; padding-bottom: 10px;\"></i>");
            builder.OpenElement(3, "h3");
            builder.AddAttribute(4, "class", "title");
            builder.AddContent(5, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows the translated double-click hint under a grid, right-aligned by the
        /// description-row style.
        /// </summary>
        private void BuildDoubleClickHint(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "description-row ");
            builder.OpenElement(2, "h4");
            builder.AddAttribute(3, "class", "description");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "style", "background-color: #FF4500; color: white; padding: 10px; border-radius: 5px; display: inline-block;");
            builder.AddMarkupContent(6, "<i class=\"fa fa-mouse-pointer\" aria-hidden=\"true\"></i> ");
            builder.AddContent(7, Translate("Double Click Entry To View More."));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The active-shift grid pages and filters but does not sort or group, and its URL never
        /// carries Parameter. Its columns mix fields and templates: the Id column displays
        /// SequenceName through a template.
        /// </summary>
        private void BuildActiveShiftGrid(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfGrid<ShiftFundsView>>(0);
            builder.AddComponentParameter(1, "Height", "100%");
            builder.AddComponentParameter(2, "AllowPaging", true);
            builder.AddComponentParameter(3, "AllowFiltering", true);
            builder.AddComponentParameter(4, "AllowResizing", true);
            builder.AddComponentParameter(5, "EnableAdaptiveUI", true);
            builder.AddComponentParameter(6, "AdaptiveUIMode", AdaptiveMode.Mobile);
            builder.AddComponentParameter(7, "RowRenderingMode", RowDirection.Vertical);
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(grid =>
            {
                AddEditSettings(grid, 0);
                AddDataSource(grid, 1, ActiveShiftURL);
                grid.OpenComponent<GridColumns>(2);
                grid.AddComponentParameter(3, "ChildContent", (RenderFragment)(columns =>
                {
                    // Filtering and binding use the Id field while the cell shows the shift's
                    // SequenceName, so what users filter on is not what they see.
                    AddColumn(columns, 0, "Id", Translate("Shift"), Syncfusion.Blazor.Operator.Contains, ShiftNameTemplate);
                    AddColumn(columns, 1, "StartingDate", Translate("Date"), Syncfusion.Blazor.Operator.Contains, StartingDateTemplate);
                    // No operator and no template, so this column keeps the grid's default filter
                    // and shows the raw CurrUsers value.
                    AddColumn(columns, 2, "CurrUsers", Translate("Current Active Users"), null, null);
                    AddColumn(columns, 3, "OpeningBalance", Translate("Total Opening Balance"), Syncfusion.Blazor.Operator.Contains, OpeningBalanceTemplate);
                    AddColumn(columns, 4, "IsClosed", Translate("Shift Closed?"), Syncfusion.Blazor.Operator.Contains, ShiftClosedTemplate);
                }));
                grid.CloseComponent();
            }));
            // Replaces the placeholder instance with the rendered grid on each render.
            builder.AddComponentReferenceCapture(9, value => ActiveShiftGrid = (SfGrid<ShiftFundsView>)value);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The history grid groups by StartingDateGrouping with the drop area hidden, so users
        /// cannot change the grouping. It sorts that field descending, so the newest group appears
        /// first.
        /// </summary>
        private void BuildShiftHistoryGrid(RenderTreeBuilder builder, int sequence, bool canViewSalesInsights)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfGrid<ShiftFundsView>>(0);
            builder.AddComponentParameter(1, "Height", "100%");
            builder.AddComponentParameter(2, "AllowResizing", true);
            builder.AddComponentParameter(3, "EnableAdaptiveUI", true);
            builder.AddComponentParameter(4, "AllowGrouping", true);
            builder.AddComponentParameter(5, "AdaptiveUIMode", AdaptiveMode.Mobile);
            builder.AddComponentParameter(6, "RowRenderingMode", RowDirection.Vertical);
            builder.AddComponentParameter(7, "AllowPaging", true);
            builder.AddComponentParameter(8, "AllowSorting", true);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridGroupSettings>(0);
                grid.AddComponentParameter(1, "ShowDropArea", false);
                grid.AddComponentParameter(2, "Columns", new string[] { "StartingDateGrouping" });
                grid.CloseComponent();

                AddEditSettings(grid, 3);

                grid.OpenComponent<GridSortSettings>(4);
                grid.AddComponentParameter(5, "ChildContent", (RenderFragment)(sortSettings =>
                {
                    sortSettings.OpenComponent<GridSortColumns>(0);
                    sortSettings.AddComponentParameter(1, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(0);
                        sortColumns.AddComponentParameter(1, "Field", "StartingDateGrouping");
                        sortColumns.AddComponentParameter(2, "Direction", Syncfusion.Blazor.Grids.SortDirection.Descending);
                        sortColumns.CloseComponent();
                    }));
                    sortSettings.CloseComponent();
                }));
                grid.CloseComponent();

                // The concatenation is evaluated each time this fragment renders; a changed
                // Parameter reaches the grid only after a re-render, which is why Filter calls
                // StateHasChanged before Refresh.
                AddDataSource(grid, 6, ShiftHistoryURL + Parameter);

                grid.OpenComponent<GridColumns>(7);
                grid.AddComponentParameter(8, "ChildContent", (RenderFragment)(columns =>
                {
                    AddColumn(columns, 0, "SequenceName", Translate("Shift"), Syncfusion.Blazor.Operator.StartsWith, ShiftNameTemplate);
                    AddColumn(columns, 1, "StartingDateGrouping", Translate("Date"), Syncfusion.Blazor.Operator.StartsWith, null);
                    AddColumn(columns, 2, "CurrUsers", Translate("Total Users"), Syncfusion.Blazor.Operator.StartsWith, null);
                    // Without the permission the column is left out entirely; sequence 3 simply
                    // goes unused, which is valid because sequence numbers stay fixed per call
                    // site.
                    if (canViewSalesInsights)
                    {
                        // Binds the OpeningBalance field but shows it under the translated "Total
                        // sales" header, formatted by OpeningBalanceTemplate.
                        AddColumn(columns, 3, "OpeningBalance", Translate("Total sales"), Syncfusion.Blazor.Operator.StartsWith, OpeningBalanceTemplate);
                    }
                    AddColumn(columns, 4, "IsClosed", Translate("Shift Closed?"), Syncfusion.Blazor.Operator.Contains, ShiftClosedTemplate);
                }));
                grid.CloseComponent();
            }));
            // Filter and ClearFilter refresh this captured instance.
            builder.AddComponentReferenceCapture(10, value => ShiftHistoryGrid = (SfGrid<ShiftFundsView>)value);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Turns off editing and deleting, and places a GridFilterSettings with Contains, immediate
        /// mode and a 100 ms delay inside the edit settings' child content.
        /// </summary>
        private static void AddEditSettings(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridEditSettings>(0);
            builder.AddComponentParameter(1, "AllowEditing", false);
            builder.AddComponentParameter(2, "AllowDeleting", false);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(editSettings =>
            {
                editSettings.OpenComponent<GridFilterSettings>(0);
                editSettings.AddComponentParameter(1, "Operators", Syncfusion.Blazor.Operator.Contains);
                editSettings.AddComponentParameter(2, "Mode", FilterBarMode.Immediate);
                editSettings.AddComponentParameter(3, "ImmediateModeDelay", 100);
                editSettings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds the pieces both grids share: a WebApiAdaptor data manager on the given URL, pages
        /// of 15 rows, and the double-click handler that navigates to GoToConcilReport's target.
        /// </summary>
        private void AddDataSource(RenderTreeBuilder builder, int sequence, string url)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfDataManager>(0);
            builder.AddComponentParameter(1, "Adaptor", Syncfusion.Blazor.Adaptors.WebApiAdaptor);
            builder.AddComponentParameter(2, "Url", url);
            builder.CloseComponent();
            builder.OpenComponent<GridPageSettings>(3);
            builder.AddComponentParameter(4, "PageSize", 15);
            builder.CloseComponent();
            builder.OpenComponent<GridEvents<ShiftFundsView>>(5);
            builder.AddComponentParameter(6, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<ShiftFundsView>>(this, GoToConcilReport));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The filter and template parameters are added only when supplied, so a null leaves the
        /// grid's own default in place. Every column uses justified text alignment.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, Syncfusion.Blazor.Operator? filterOperator, RenderFragment<object> template)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "HeaderText", headerText);
            builder.AddComponentParameter(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            if (filterOperator.HasValue)
            {
                builder.AddComponentParameter(4, "FilterSettings", new FilterSettings { Operator = filterOperator });
            }
            if (template != null)
            {
                builder.AddComponentParameter(5, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The grid passes each row as object; this template and the ones below cast it to
        /// ShiftFundsView with as and then read its fields.
        /// </summary>
        private RenderFragment ShiftNameTemplate(object context) => builder =>
        {
            var shift = context as ShiftFundsView;
            builder.OpenElement(0, "span");
            builder.AddContent(1, shift.SequenceName);
            builder.CloseElement();
        };

        /// <summary>
        /// ToShortDateString uses the current culture's short date pattern, not the company
        /// DateFormat used by the filter's date picker.
        /// </summary>
        private RenderFragment StartingDateTemplate(object context) => builder =>
        {
            var shift = context as ShiftFundsView;
            builder.OpenElement(0, "span");
            builder.AddContent(1, shift.StartingDate.ToShortDateString());
            builder.CloseElement();
        };

        /// <summary>
        /// The balance is formatted with the company's DecimalPlacesString; with a format such as
        /// "0.00", 12.5 would display as "12.50".
        /// </summary>
        private RenderFragment OpeningBalanceTemplate(object context) => builder =>
        {
            var shift = context as ShiftFundsView;
            builder.OpenElement(0, "h5");
            builder.AddAttribute(1, "style", "font-weight: normal;");
            builder.AddContent(2, shift.OpeningBalance.ToString(CurrencyFormat.DecimalPlacesString));
            builder.CloseElement();
        };

        private RenderFragment ShiftClosedTemplate(object context) => builder =>
        {
            var shift = context as ShiftFundsView;
            builder.OpenElement(0, "span");
            // The boolean is mapped to the keys "YES" or "NO" and then translated, so the cell
            // shows localized text rather than True/False.
            builder.AddContent(1, Translate(shift.IsClosed ? "YES" : "NO"));
            builder.CloseElement();
        };

        /// <summary>
        /// The radio pair chooses which input is shown: FilterBy 1 shows the date range picker, any
        /// other value shows the Shift ID textbox. Changing the radio or the inputs only updates
        /// ReportParameters; nothing is queried until the Filter button runs.
        /// </summary>
        private void BuildFilterPanel(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SidePanel>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<InputField>(0);
                panel.AddComponentParameter(1, "Title", Translate("Filter By"));
                panel.AddComponentParameter(2, "ChildContent", (RenderFragment)(field =>
                {
                    field.OpenElement(0, "div");
                    field.AddAttribute(1, "class", "d-flex gap-4");
                    AddFilterOption(field, 2, Translate("Date"), "1");
                    AddFilterOption(field, 3, Translate("Shift ID"), "2");
                    field.CloseElement();
                }));
                panel.CloseComponent();

                // Because the radio callback is created with this component as receiver, the
                // component re-renders after a selection, and this branch then switches the
                // visible input.
                if (ReportParameters.FilterBy == 1)
                {
                    // The two branches use different sequences (3 and 6) so the diff treats them
                    // as separate components rather than reusing one.
                    panel.OpenComponent<InputField>(3);
                    panel.AddComponentParameter(4, "Title", Translate("Date"));
                    panel.AddComponentParameter(5, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<SfDateRangePicker<DateTime>>(0);
                        field.AddComponentParameter(1, "Format", DateFormat);
                        field.AddComponentParameter(2, "StartDate", ReportParameters.DateFrom);
                        // Value, changed callback and expression together give the same two-way
                        // binding that @bind-StartDate would, writing straight into
                        // ReportParameters.DateFrom.
                        field.AddComponentParameter(3, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, date => ReportParameters.DateFrom = date));
                        field.AddComponentParameter(4, "StartDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateFrom));
                        field.AddComponentParameter(5, "EndDate", ReportParameters.DateTo);
                        field.AddComponentParameter(6, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, date => ReportParameters.DateTo = date));
                        field.AddComponentParameter(7, "EndDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateTo));
                        field.CloseComponent();
                    }));
                    panel.CloseComponent();
                }
                else
                {
                    panel.OpenComponent<InputField>(6);
                    panel.AddComponentParameter(7, "Title", Translate("Shift ID"));
                    panel.AddComponentParameter(8, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<SfTextBox>(0);
                        // Passed as a component parameter, so the textbox limits Shift ID entry to
                        // 14 characters.
                        field.AddComponentParameter(1, "maxlength", "14");
                        field.AddComponentParameter(2, "Value", ReportParameters.Shift);
                        field.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, text => ReportParameters.Shift = text));
                        field.AddComponentParameter(4, "ValueExpression", (Expression<Func<string>>)(() => ReportParameters.Shift));
                        field.CloseComponent();
                    }));
                    panel.CloseComponent();
                }

                // Both buttons hand their Func<Task> to AddPanelButton, which ignores the mouse
                // arguments and awaits the method.
                AddPanelButton(panel, 9, Translate("Filter"), Filter);
                AddPanelButton(panel, 10, Translate("Clear"), ClearFilter);
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Both options share the group name "options". Value is given as the string "1" or "2"
        /// while Checked and CheckedChanged use the byte FilterBy, so the option whose value equals
        /// FilterBy appears selected. Picking "Shift ID" sets FilterBy to 2.
        /// </summary>
        private void AddFilterOption(RenderTreeBuilder builder, int sequence, string label, string value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfRadioButton<byte>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Name", "options");
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "Checked", ReportParameters.FilterBy);
            builder.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<byte>(this, selected => ReportParameters.FilterBy = selected));
            builder.AddComponentParameter(6, "CheckedExpression", (Expression<Func<byte>>)(() => ReportParameters.FilterBy));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Creates a full-width primary button. Its callback uses this component as receiver, so
        /// the page re-renders after the awaited action finishes.
        /// </summary>
        private void AddPanelButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfButton>(0);
            builder.AddComponentParameter(1, "IsPrimary", true);
            builder.AddComponentParameter(2, "class", "w-100 mt-3");
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onClick));
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
        #endregion
    }

}
