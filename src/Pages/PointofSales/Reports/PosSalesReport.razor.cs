/*
 * Renders a point-of-sale sales report page in code rather than markup: the user picks a report
 * type, then either a shift id or a date range, retrieves the users active in that shift or range,
 * and is shown print buttons for statements. All choices live in ReportParameters, which the
 * button and input callbacks mutate and the render methods read back on every re-render.
 * RetrieveRecords fills ShiftUsers, and BuildResults turns it into shift-level and per-user print
 * buttons. Each print button gets its own ReportSelectionFilterViewV2 built by StatementFilter
 * from the current ReportParameters, and all of them post to the same endpoint. Nothing renders
 * until OnInitializedAsync has loaded the translation dictionary.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;

using GaldaTra.Common.ViewModels.POS;
using PosReportFilter = GaldaTra.Common.Pages.PointofSales.Components.PosReportsV2.PosReportFilter;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.Services;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.Components.Utilities;
using Blazored.Toast.Services;
using SoldaRa.Shared.Extensions;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Calendars;

namespace GaldaTra.Common.Pages.PointofSales.Reports;

[Authorize]
public class PosSalesReport : ComponentBase {
    /// <summary>
    /// Single endpoint shared by every PrintReport button; requests differ only in the filter
    /// object passed with them.
    /// </summary>
    private const string SalesStatementUrl = "api/PosSalesStatement/GetSalesStatment";

    [Inject]
    public DictionaryService dictionaryService { get; set; }
    [Inject]
    public LanguageHelper _languageHelper { get; set; }
    [Inject]
    public PosSalesReportService posSalesReportService { get; set; }
    [Inject]
    public IToastService toastService { get; set; }
    /// <summary>
    /// Filter options shown as toggle buttons, whose Id values drive the switch in
    /// CheckReportFilter. The second entry has no IconClass, so its button gets a null icon.
    /// </summary>
    private List<PosReportFilter> PosReportFilterList = new List<PosReportFilter>{
                new PosReportFilter { Id = 1, Description = "Report Of Specific Shift", IconClass = "fa-solid fa-briefcase" },
                new PosReportFilter { Id = 2, Description = "Report via Data Range" }
        };
    /// <summary>
    /// Result of the last successful retrieval. It is never null after RetrieveRecords runs,
    /// because a null service result is replaced with an empty list.
    /// </summary>
    public List<ShiftUsersInSalesResportRangeView> ShiftUsers { get; set; } = new List<ShiftUsersInSalesResportRangeView>();

    public PosSalesReportParameters ReportParameters { get; set; } = new PosSalesReportParameters();
    public ReportSelectionFilterView ReportSelectionParameters { get; set; } = new ReportSelectionFilterView();
    /// <summary>
    /// Display format for the date range picker only; StatementFilter sends dates to the server in
    /// a separate yyyyMMdd form.
    /// </summary>
    public string DateFormat { get; set; } = "yyyy-MM-dd";
    public bool ShowFilters { get; set; } = true;
    public bool ShowTextBox { get; set; } = true;
    public bool ShowCalender { get; set; } = false;
    public bool ShowResults { get; set; } = false;

    /// <summary>
    /// Key passed to GetScreenDictionaryAsync to load this page's translations.
    /// </summary>
    public int ScreenCode { get; set; } = 3387;
    public Dictionary<string, string> langDictionary { get; set; } = new();
    /// <summary>
    /// Gate for BuildRenderTree. It stays false until the dictionary has loaded, so no page content
    /// is built before Translate has data.
    /// </summary>
    public bool IsRender { get; set; }
    public string Translate(string key) => DictionaryExtension.GetValueOrDefault(langDictionary, key);
    /// <summary>
    /// The dictionary is loaded before IsRender is set, so the first full render already has its
    /// translations.
    /// </summary>
    protected override async Task OnInitializedAsync() {
        langDictionary = await dictionaryService.GetScreenDictionaryAsync(ScreenCode);
        IsRender = true;
    }

    /// <summary>
    /// Switches the filter mode and resets the dependent UI. All three flags are cleared first, so
    /// exactly one input shows for 1 or 2, and any other value hides both. Clearing ShowResults
    /// hides earlier results, but ShiftUsers is left in place until the next retrieval.
    /// </summary>
    public void CheckReportFilter(int Value) {
        ReportParameters.SelectedFilterValue = Value;

        ShowTextBox = false;
        ShowCalender = false;
        ShowResults = false;

        switch (ReportParameters.SelectedFilterValue) {
            case 1:
                ShowTextBox = true;
                break;
            case 2:
                ShowCalender = true;
                break;
        }
        StateHasChanged();
    }

    /// <summary>
    /// Called from the Retrieve button's EventCallback, which re-renders the component once the
    /// task completes. On success the results card is shown. On any exception a translated warning
    /// is raised, and ShowResults and ShiftUsers keep their previous values.
    /// </summary>
    public async Task RetrieveRecords() {
        try {
            var results = await posSalesReportService.GetShiftUsers(ReportParameters);
            ShiftUsers = results ?? new List<ShiftUsersInSalesResportRangeView>();
            ShowResults = true;
        } catch {
            toastService.ShowWarning(Translate("Please ensure the date range is accurate"));
        }
    }

    /// <summary>
    /// Builds the page shell: a card holding the filter section and the Retrieve button, plus a
    /// second result card only when ShowResults is true. Before initialization finishes, only the
    /// style block below is emitted.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        if (IsRender) {
            builder.OpenComponent<PageTemplate>(0);
            // An empty fragment is passed so the template's TopLeft slot renders nothing.
            builder.AddAttribute(1, "TopLeft", (RenderFragment)(topLeft => { }));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(page => {
                page.OpenComponent<SfCard>(3);
                page.AddAttribute(4, "ID", "BasicCard");
                page.AddAttribute(5, "ChildContent", (RenderFragment)(card => {
                    card.OpenComponent<CardContent>(6);
                    card.AddAttribute(7, "ChildContent", (RenderFragment)BuildFilterSection);
                    card.CloseComponent();
                    card.OpenComponent<CardFooter>(8);
                    card.AddAttribute(9, "ChildContent", (RenderFragment)(footer => {
                        footer.OpenComponent<CardFooterContent>(10);
                        footer.AddAttribute(11, "ChildContent", (RenderFragment)BuildRetrieveButton);
                        footer.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                page.CloseComponent();
                if (ShowResults) {
                    page.OpenComponent<SfCard>(12);
                    page.AddAttribute(13, "ID", "ResultCard");
                    page.AddAttribute(14, "ChildContent", (RenderFragment)BuildResults);
                    page.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
        // Added outside the IsRender check, so the ResultCard spacing style is present on every
        // render, including the first.
        builder.AddMarkupContent(15, "<style>\n    div#ResultCard {\n        margin-top: 3rem;\n    }\n</style>");
    }

    /// <summary>
    /// Lays out, top to bottom: the report type buttons, the filter type toggles (while ShowFilters
    /// is true), then either the shift id text box or the date range picker, depending on the flags
    /// set by CheckReportFilter.
    /// </summary>
    private void BuildFilterSection(RenderTreeBuilder builder) {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column gap-4");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-column gap-1");
        builder.OpenElement(4, "h3");
        builder.AddAttribute(5, "class", "fw-bold");
        builder.AddContent(6, Translate("Select Report Type:"));
        builder.CloseElement();
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex justify-content-start gap-3");
        // Report types 1 to 3 are written to InvoiceDetailsReportType on click. Type 3 is rendered
        // disabled, so only 1 and 2 can be chosen from the UI.
        BuildReportTypeButton(builder, 9, 1, "Sold & Return Items Report", false);
        BuildReportTypeButton(builder, 10, 2, "Cancelled Invoices Report", false);
        BuildReportTypeButton(builder, 11, 3, "Voided Items Report", true);
        builder.CloseElement();
        builder.CloseElement();

        if (ShowFilters) {
            builder.OpenComponent<GridItem>(12);
            builder.AddAttribute(13, "NameTemplate", (RenderFragment)(name => {
                name.OpenElement(0, "b");
                name.AddContent(1, Translate("Select Filter Type:"));
                name.CloseElement();
            }));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(filters => {
                // One MdButton per filter entry. Each click closure captures its own loop
                // variable, so each button passes its own Id to CheckReportFilter.
                foreach (var reportFilter in PosReportFilterList) {
                    filters.OpenComponent<MdButton>(0);
                    filters.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, () => CheckReportFilter(reportFilter.Id)));
                    // The selected filter is shown in blue and the others in gray; this is
                    // recomputed on each render from SelectedFilterValue.
                    filters.AddAttribute(2, "Color", ReportParameters.SelectedFilterValue == reportFilter.Id ? MdButton.Colors.Blue : MdButton.Colors.Gray);
                    filters.AddAttribute(3, "IconClass", reportFilter.IconClass);
                    filters.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, Translate(reportFilter.Description))));
                    filters.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        if (ShowTextBox) {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "d-flex flex-column gap-1");
            builder.OpenElement(17, "h3");
            builder.AddAttribute(18, "class", "fw-bold");
            builder.AddContent(19, Translate("Enter Shift Id:"));
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(20);
            builder.AddAttribute(21, "Placeholder", Translate("Shift Id"));
            builder.AddAttribute(22, "Value", ReportParameters.ShiftIdValue);
            // Written on every keystroke rather than on blur, so the Retrieve button's shift id
            // check in BuildRetrieveButton is re-evaluated as the user types.
            builder.AddAttribute(23, "OnInput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { ReportParameters.ShiftIdValue = e.Value.ToString(); }));
            builder.AddAttribute(24, "ShowClearButton", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (ShowCalender) {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "d-flex flex-column gap-1");
            builder.OpenElement(27, "h3");
            builder.AddAttribute(28, "class", "fw-bold");
            builder.AddContent(29, Translate("Date Period:"));
            builder.CloseElement();
            builder.OpenComponent<SfDateRangePicker<DateTime>>(30);
            // Caps the selectable range at the current moment, so future dates cannot be picked.
            builder.AddAttribute(31, "Max", DateTime.Now);
            builder.AddAttribute(32, "Format", DateFormat);
            builder.AddAttribute(33, "StartDate", ReportParameters.DateFrom);
            builder.AddAttribute(34, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, value => { ReportParameters.DateFrom = value; }));
            // Expressions identifying the bound properties are supplied alongside the Changed
            // callbacks, matching what two-way binding syntax would pass to the picker.
            builder.AddAttribute(35, "StartDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateFrom));
            builder.AddAttribute(36, "EndDate", ReportParameters.DateTo);
            builder.AddAttribute(37, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, value => { ReportParameters.DateTo = value; }));
            builder.AddAttribute(38, "EndDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateTo));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Renders one report-type button inside its own region, so the sequence numbers 0 to 6 inside
    /// it do not clash with the caller's sequence numbers. The button is blue when its reportType
    /// matches the current selection.
    /// </summary>
    private void BuildReportTypeButton(RenderTreeBuilder builder, int sequence, int reportType, string text, bool isDisabled) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MdButton>(0);
        builder.AddAttribute(1, "FontSize", 1.5);
        builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create(this, () => { ReportParameters.InvoiceDetailsReportType = reportType; }));
        if (isDisabled) {
            // The IsDisabled attribute is added only when needed, so enabled buttons fall back to
            // MdButton's own default.
            builder.AddAttribute(3, "IsDisabled", true);
        }
        builder.AddAttribute(4, "Color", ReportParameters.InvoiceDetailsReportType == reportType ? MdButton.Colors.Blue : MdButton.Colors.Gray);
        builder.AddAttribute(5, "IconClass", "fa-solid fa-money-bill");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, Translate(text))));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shows Retrieve only when a search is possible. Because &amp;&amp; binds tighter than ||, the
    /// condition reads as (shift mode and id looks like a shift id) or any filter above 1. For
    /// example, "sh-12/3" passes case-insensitively, while "SH-12" fails for lack of a slash. Date
    /// mode (2) shows the button regardless of the chosen dates.
    /// </summary>
    private void BuildRetrieveButton(RenderTreeBuilder builder) {
        if (ReportParameters.SelectedFilterValue == 1 && ReportParameters.ShiftIdValue.StartsWith("SH-", StringComparison.OrdinalIgnoreCase) && ReportParameters.ShiftIdValue.Contains("/") || ReportParameters.SelectedFilterValue > 1) {
            builder.OpenComponent<MdButton>(0);
            builder.AddAttribute(1, "FontSize", 1.5);
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create(this, RetrieveRecords));
            builder.AddAttribute(3, "Color", MdButton.Colors.Green);
            builder.AddAttribute(4, "IconClass", "fa-solid fa-search");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, Translate("Retrieve"))));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The header reads "No Result Found" for an empty list, and the shift and shift-user cards are
    /// built only when at least one user was returned.
    /// </summary>
    private void BuildResults(RenderTreeBuilder builder) {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "Title", Translate(ShiftUsers.IsNullOrEmpty() ? "No Result Found" : "Search Results"));
        builder.CloseComponent();
        builder.OpenComponent<CardContent>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => {
            if (!ShiftUsers.IsNullOrEmpty()) {
                content.OpenComponent<SfCard>(0);
                content.AddAttribute(1, "ID", "ShiftCard");
                content.AddAttribute(2, "ChildContent", (RenderFragment)BuildShiftCard);
                content.CloseComponent();
                content.OpenComponent<SfCard>(3);
                content.AddAttribute(4, "ID", "ShiftUserCard");
                content.AddAttribute(5, "ChildContent", (RenderFragment)BuildShiftUserCard);
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shift-level statements. Sub-filter 1 is the minimal print and 2 the detailed one, and both
    /// pass user id 0 because they are not tied to a user.
    /// </summary>
    private void BuildShiftCard(RenderTreeBuilder builder) {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "Title", Translate("Reports by Shift"));
        builder.CloseComponent();
        builder.OpenComponent<CardContent>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "d-flex flex-column gap-4");

            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", "d-flex justify-content-between");
            content.OpenElement(4, "h3");
            content.AddContent(5, Translate("Totals Statment"));
            content.CloseElement();
            BuildPrintReport(content, 6, "Print Minimal Statment", StatementFilter(1, 0));
            content.CloseElement();

            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "d-flex justify-content-between");
            content.AddAttribute(9, "style", "margin-bottom: 1.2rem;");
            content.OpenElement(10, "h3");
            content.AddContent(11, Translate("Totals Statment with Invoice Details"));
            content.CloseElement();
            BuildPrintReport(content, 12, "Detailed Totals Statment", StatementFilter(2, 0));
            content.CloseElement();

            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shift-user statements. Sub-filter 5 is the minimal print across all users (user id 0),
    /// followed by a grid with one row per user. Each row's print column requests sub-filter 4
    /// (minimal) or 3 (detailed) for that row's UserId.
    /// </summary>
    private void BuildShiftUserCard(RenderTreeBuilder builder) {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "Title", Translate("Reports by Shift Users"));
        builder.CloseComponent();
        builder.OpenComponent<CardContent>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "d-flex justify-content-between");
            content.OpenElement(2, "h3");
            content.AddContent(3, Translate("Totals Statment Categorized by All Users"));
            content.CloseElement();
            BuildPrintReport(content, 4, "Print Minimal Statment", StatementFilter(5, 0));
            content.CloseElement();

            content.OpenComponent<SfGrid<ShiftUsersInSalesResportRangeView>>(5);
            // The cast makes the value match the grid's DataSource parameter type. The grid reads
            // the current ShiftUsers list on each render.
            content.AddAttribute(6, "DataSource", (IEnumerable<ShiftUsersInSalesResportRangeView>)ShiftUsers);
            content.AddAttribute(7, "Height", "100%");
            content.AddAttribute(8, "AllowTextWrap", true);
            content.AddAttribute(9, "EnableAdaptiveUI", true);
            // On mobile-width screens the adaptive mode lays rows out vertically.
            content.AddAttribute(10, "AdaptiveUIMode", AdaptiveMode.Mobile);
            content.AddAttribute(11, "RowRenderingMode", RowDirection.Vertical);
            content.AddAttribute(12, "ChildContent", (RenderFragment)(grid => {
                grid.OpenComponent<GridColumns>(0);
                grid.AddAttribute(1, "ChildContent", (RenderFragment)(columns => {
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddAttribute(1, "HeaderText", Translate("User Id"));
                    columns.AddAttribute(2, "Width", "20%");
                    columns.AddAttribute(3, "Field", "UserId");
                    // UserId is marked as the grid's primary key, which identifies each row.
                    columns.AddAttribute(4, "IsPrimaryKey", true);
                    columns.AddAttribute(5, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(6);
                    columns.AddAttribute(7, "HeaderText", Translate("User Name"));
                    columns.AddAttribute(8, "Width", "50%");
                    columns.AddAttribute(9, "Field", "UserName");
                    columns.AddAttribute(10, "TextAlign", TextAlign.Justify);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(11);
                    columns.AddAttribute(12, "HeaderText", Translate("Print"));
                    columns.AddAttribute(13, "Width", "30%");
                    // The column template receives the row as object, so it is cast back to the
                    // view type to read UserId for the two per-user print buttons.
                    columns.AddAttribute(14, "Template", (RenderFragment<object>)(context => template => {
                        var shiftUser = context as ShiftUsersInSalesResportRangeView;
                        template.OpenElement(0, "div");
                        template.AddAttribute(1, "class", "d-flex justify-content-center gap-3");
                        BuildPrintReport(template, 2, "Minimal Statment", StatementFilter(4, shiftUser.UserId));
                        BuildPrintReport(template, 3, "Detailed Statment", StatementFilter(3, shiftUser.UserId));
                        template.CloseElement();
                    }));
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a PrintReport in a region at the caller's sequence number, so it can be called
    /// repeatedly within one builder. Every instance shares SalesStatementUrl and differs only in
    /// its translated label and the filter object.
    /// </summary>
    private void BuildPrintReport(RenderTreeBuilder builder, int sequence, string placeholder, ReportSelectionFilterViewV2 parameter) {
        builder.OpenRegion(sequence);
        builder.OpenComponent<PrintReport>(0);
        builder.AddAttribute(1, "URL", SalesStatementUrl);
        builder.AddAttribute(2, "Placeholder", Translate(placeholder));
        builder.AddAttribute(3, "FontSize", 1.5);
        builder.AddAttribute(4, "ObjectPatameter", (object)parameter);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Creates a new filter object per button from the current ReportParameters, so each print
    /// reflects the selections at the last render. Dates are formatted as yyyyMMdd with the
    /// invariant culture, so a day-5 date in month 3 ends in "0305" whatever the user's locale.
    /// Both dates are sent even in shift mode, along with the shift id.
    /// </summary>
    private ReportSelectionFilterViewV2 StatementFilter(int subFilterValue, int userId) {
        return new ReportSelectionFilterViewV2 {
            SelectedFilterValue = ReportParameters.SelectedFilterValue,
            SelectedSubFilterValue = subFilterValue,
            InvoiceDetailsReportType = ReportParameters.InvoiceDetailsReportType,
            DateFrom = ReportParameters.DateFrom.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture),
            DateTo = ReportParameters.DateTo.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture),
            UserId = userId,
            ShiftId = ReportParameters.ShiftIdValue
        };
    }

}
