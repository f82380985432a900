/*
 * A Blazor component, built by hand with a RenderTreeBuilder, lists shift records in a paged
 * Syncfusion grid and opens a shift X report dialog when a row is double-clicked. On
 * initialization it loads the screen's translation dictionary, builds a query URL from a default
 * filter value and refreshes the grid. The filter component, rendered only when the "VIEW HISTORY"
 * permission key is present, calls ShowGrid again with the user's choices. The URL flows into a
 * custom adaptor inside the grid's data manager, so each grid refresh fetches from it. A
 * double-click stores the shift id and sets a flag that the dialog receives, and the dialog writes
 * the flag back through a callback.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components;

[Authorize]
public class XReports : ComponentBase
{
    /// <summary>
    /// Passed to GetScreenDictionaryAsync to choose which translation set is loaded for this page.
    /// </summary>
    private const int ScreenCode = 306;

    /// <summary>
    /// Added as raw markup after the dialog; the status column uses template-text, ongoing, closed
    /// and inline-elements, and the hint heading uses description.
    /// </summary>
    private const string PageStyle = "<style>\n    .template-text {\n        font-weight: normal;\n        font-weight: normal;\n        font-size: 1.4rem;\n        margin: 0;\n    }\n\n    .ongoing {\n        color: green;\n        font-weight: 500;\n    }\n\n    .closed {\n        color: red;\n        font-weight: 500;\n    }\n\n    .inline-elements {\n        display: inline-block;\n    }\n\n    .description {\n        font-size: 1.4rem;\n        color: #606060;\n        text-align: right;\n    }\n</style>";

    [Inject] public DictionaryService DictionaryService { get; set; }
    [Inject] public PosPermissionService PermissionService { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public PosShiftService ShiftService { get; set; }
    [Inject] public LanguageHelper _languageHelper { get; set; }


    [Parameter]
    public Dictionary<string, string> Perms { get; set; } = new();

    /// <summary>
    /// Relative API path from BuildApiUrl; the adaptor reads it each time the grid settings render,
    /// so it must be set before the grid refreshes.
    /// </summary>
    public string Url { get; private set; } = string.Empty;
    public bool ShowResult { get; private set; } = false;
    /// <summary>
    /// Bound two ways with the dialog: set here on double-click, and set back by the dialog's
    /// ShowDialogBoxChanged callback.
    /// </summary>
    public bool ShowShiftXReport { get; private set; } = false;

    /// <summary>
    /// Starts as a placeholder instance and is replaced by the reference capture once the real grid
    /// renders.
    /// </summary>
    public SfGrid<ShiftView> ReportGrid { get; set; } = new();
    public Dictionary<string, string> LangDictionary { get; private set; } = [];

    /// <summary>
    /// Stays false until OnInitializedAsync finishes, so the page template waits for the dictionary
    /// and the first URL; the dialog and styles render regardless.
    /// </summary>
    public bool IsRender { get; private set; }

    public int SelectedShiftId { get; private set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Only the presence of the key is checked; its value is ignored.
        var canViewHistory = Perms.ContainsKey("VIEW HISTORY");

        if (IsRender)
        {
            builder.OpenComponent<PageTemplate>(0);
            builder.AddComponentParameter(1, "BodyPadding", "1rem");
            builder.AddAttribute(2, "TopLeft", (RenderFragment)(_ => { }));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => RenderPageBody(content, canViewHistory)));
            builder.CloseComponent();
        }

        // Kept outside the IsRender block so the dialog component exists from the first render.
        builder.OpenComponent<ShiftXReportComp>(73);
        builder.AddComponentParameter(74, "Id", SelectedShiftId);
        builder.AddComponentParameter(75, "ShowDialogBox", ShowShiftXReport);
        // Writing the dialog's closed state back lets a later double-click set the flag to true
        // again and reopen it.
        builder.AddComponentParameter(76, "ShowDialogBoxChanged",
            EventCallback.Factory.Create<bool>(this, value => { ShowShiftXReport = value; }));
        builder.CloseComponent();

        builder.AddMarkupContent(78, PageStyle);
    }

    private void RenderPageBody(RenderTreeBuilder builder, bool canViewHistory)
    {
        // Without the permission the filter is hidden, and the grid still shows the default query
        // from initialization.
        if (canViewHistory)
        {
            builder.OpenComponent<ReportsFilter>(4);
            builder.AddComponentParameter(5, "ShowReportGrid",
                EventCallback.Factory.Create<ReportFilterDataView>(this, ShowGrid));
            builder.CloseComponent();
        }

        if (ShowResult)
        {
            builder.OpenComponent<GridItem>(6);
            builder.AddComponentParameter(7, "Class", "m-4");
            builder.AddAttribute(8, "NameTemplate", (RenderFragment)RenderReportTitle);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderReportContent);
            builder.CloseComponent();
        }
    }

    private void RenderReportTitle(RenderTreeBuilder builder)
    {
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", " d-flex justify-content-start");
        builder.AddMarkupContent(11, "<i class=\"fa-solid fa-area-chart\" aria-hidden=\"true\" style=\"font-size: 2rem; padding: 0 6px; padding-bottom: 10px;\"></i>");
        builder.OpenElement(12, "h3");
        builder.AddAttribute(13, "class", "title");
        builder.AddContent(14, Translate("Reports:"));
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderReportContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "d-flex flex-column gap-1");

        builder.OpenElement(18, "h4");
        builder.AddAttribute(19, "class", "description");
        builder.AddMarkupContent(20, "<i class=\"fa fa-mouse-pointer\" aria-hidden=\"true\"></i>");
        builder.OpenElement(21, "span");
        builder.AddAttribute(22, "style", "background-color: #FF4500; color: white; padding: 10px; border-radius: 5px; display: inline-block;");
        builder.AddContent(23, Translate("Double Click Entry To View More."));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<SfGrid<ShiftView>>(25);
        builder.AddComponentParameter(26, "AllowPaging", true);
        builder.AddComponentParameter(27, "Height", "100%");
        builder.AddAttribute(28, "ChildContent", (RenderFragment)RenderGridSettings);
        // After this capture, Refresh calls in ShowGrid act on the rendered grid rather than the
        // placeholder.
        builder.AddComponentReferenceCapture(72, grid => { ReportGrid = (SfGrid<ShiftView>)grid; });
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderGridSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDataManager>(29);
        // With CustomAdaptor, data comes through the child adaptor component, which is given the
        // current Url.
        builder.AddComponentParameter(30, "Adaptor", Adaptors.CustomAdaptor);
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(adaptor =>
        {
            adaptor.OpenComponent<CustomAdapterV2<ShiftView>>(32);
            // The parameter name "URl" is passed as it stands to match the adaptor's parameter.
            adaptor.AddComponentParameter(33, "URl", Url);
            adaptor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridPageSettings>(35);
        // The grid shows 19 rows per page.
        builder.AddComponentParameter(36, "PageSize", 19);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<ShiftView>>(38);
        builder.AddComponentParameter(39, "OnRecordDoubleClick",
            EventCallback.Factory.Create<RecordDoubleClickEventArgs<ShiftView>>(this, GoToXReport));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(41);
        builder.AddAttribute(42, "ChildContent", (RenderFragment)RenderGridColumns);
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(43);
        // The column is bound to Id for grid operations, but the template displays SequenceName
        // instead.
        builder.AddComponentParameter(44, "Field", "Id");
        builder.AddComponentParameter(45, "HeaderText", Translate("Shift"));
        builder.AddAttribute(46, "Template", (RenderFragment<object>)(context => cell =>
        {
            var shift = context as ShiftView;
            cell.OpenElement(47, "span");
            cell.AddContent(48, shift.SequenceName);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(50);
        builder.AddComponentParameter(51, "HeaderText", Translate("Shift Segment"));
        builder.AddAttribute(52, "Template", (RenderFragment<object>)(context => cell =>
        {
            var shift = context as ShiftView;
            cell.OpenElement(53, "span");
            // The part of day is worked out from StartingDate's short time string, which follows
            // the current culture's time format.
            cell.AddContent(54, ShiftService.GetPartOfDay(shift.StartingDate.ToShortTimeString()));
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(56);
        builder.AddComponentParameter(57, "Field", "StartingDate");
        builder.AddComponentParameter(58, "HeaderText", Translate("Date"));
        builder.AddAttribute(59, "Template", (RenderFragment<object>)(context => cell =>
        {
            var shift = context as ShiftView;
            // Gives a two-digit day, a two-digit month and a four-digit year; the "/" in a custom
            // format is replaced by the current culture's date separator.
            cell.AddContent(60, string.Format("{0:dd/MM/yyyy}", shift.StartingDate));
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(62);
        builder.AddComponentParameter(63, "Field", "IsClosed");
        builder.AddComponentParameter(64, "HeaderText", Translate("Shift Status"));
        builder.AddAttribute(65, "Template", (RenderFragment<object>)(context => cell =>
        {
            // Closed shifts render in the red closed style and return early; all others fall
            // through to the green ongoing style.
            if ((context as ShiftView).IsClosed)
            {
                cell.OpenElement(66, "h4");
                cell.AddAttribute(67, "class", "template-text closed inline-elements");
                cell.AddContent(68, Translate("Shift is Closed"));
                cell.CloseElement();
                return;
            }

            cell.OpenElement(69, "h4");
            cell.AddAttribute(70, "class", "template-text ongoing inline-elements");
            cell.AddContent(71, Translate("Shift is Ongoing"));
            cell.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Looks the key up in the loaded dictionary and returns the key unchanged when no entry is
    /// found, so untranslated labels still show the English key.
    /// </summary>
    public string Translate(string key)
    {
        if (LangDictionary.TryGetValue(key, out string? value))
        {
            return value;
        }

        return key; // Fallback: return the key itself if translation not found
    }

    /// <summary>
    /// The dictionary loads before the first query so that Translate has entries when the page body
    /// first renders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Load dictionary
        LangDictionary = await DictionaryService
            .GetScreenDictionaryAsync(ScreenCode);

        // The only field set is the filter value; the textbox stays empty, so BuildApiUrl
        // substitutes "SH".
        var data = new ReportFilterDataView()
        {
            SelectReportFilterValue = 6
        };
        await ShowGrid(data);

        // Set last, so the page template renders only after the dictionary and URL are ready.
        IsRender = true;
    }



    public void GoToXReport(RecordDoubleClickEventArgs<ShiftView> args)
    {
        // Rows without data are ignored, so the dialog keeps its previous id and does not open.
        if (args?.RowData == null) return;

        // The id is set before the flag so the dialog receives both values in the same render.
        SelectedShiftId = args.RowData.Id;
        ShowShiftXReport = true;
    }

    /// <summary>
    /// Sets the URL, renders so the adaptor receives it, then refreshes the grid and renders again.
    /// </summary>
    public async Task ShowGrid(ReportFilterDataView data)
    {
        Url = BuildApiUrl(data);
        ShowResult = true;
        // Let the page re-render first so the adaptor holds the new Url before the grid refreshes.
        StateHasChanged();
        // Yielding lets the render queued by StateHasChanged run before the grid refresh.
        await Task.Yield();

        try
        {
            // If no reference has been captured yet, a fresh instance is used so Refresh has a
            // target.
            ReportGrid ??= new SfGrid<ShiftView>();
            await ReportGrid.Refresh();
            await ReportGrid.Refresh();
        }
        catch
        {
        }

        // Rendering again after the refresh brings the page up to date with the grid's new state.
        ShowResult = true;
        StateHasChanged();
    }



    /// <summary>
    /// With filter 6 and an empty textbox, this gives "api/Shifts/AllShiftRecords/6/SH/" followed
    /// by the eight-digit date; a textbox value of "A B" becomes "A%20B".
    /// </summary>
    private string BuildApiUrl(ReportFilterDataView data)
    {
        var textboxEncoded = Uri.EscapeDataString(string.IsNullOrWhiteSpace(data.TextboxValue) ? "SH" : data.TextboxValue);
        // The invariant culture keeps the yyyyMMdd digits and calendar the same whatever the
        // user's culture.
        var dateEncoded = Uri.EscapeDataString(data.DateSelectionValue.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));

        return $"api/Shifts/AllShiftRecords/{data.SelectReportFilterValue}/{textboxEncoded}/{dateEncoded}";
    }
}
