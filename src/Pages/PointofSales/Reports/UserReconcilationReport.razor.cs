/*
 * Blazor page that shows user reconciliation amounts in a Syncfusion pivot grid, with one row per
 * user and date, one column per payment type, and Amount as the value. OnInitializedAsync loads
 * the screen dictionary, sets a default date range, fetches data once, builds the filter options
 * and then sets Render, which is the only thing that lets the page content be built. The side
 * panel binds its inputs directly into ReportParameters. The Filter button calls GetData again.
 * GetData turns every public property of ReportParameters into a query string by reflection and
 * replaces Data with the response.
 */
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Stimulsoft.Data.Extensions;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.PivotView;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.ReportComponents.FilterComponents;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Reports;

/// <summary>
/// Reached directly through this route and needs an authenticated user; unlike
/// PosFinancialStatement, it declares no layout here.
/// </summary>
[Authorize]
[Route("/BO/UserReconcilationReport")]
public class UserReconcilationReport : ComponentBase, IDisposable
{
    [Inject] public IToastService toastService { get; set; }
    [Inject] public DictionaryService dictionaryService { get; set; }
    [Inject] public HttpClientHelper httpClientHelper { get; set; }
    [Parameter] public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
    [Inject] private SharedAuthService SharedAuthService { get; set; }
    [Inject] private LanguageHelper _LanguageHelper { get; set; }

    /// <summary>
    /// Shared by the two-way bindings in the side panel and by getParameters, which sends every
    /// public property of this object as a query parameter, including ones that have no input on
    /// this page.
    /// </summary>
    public PosReportParametersView ReportParameters { get; set; } = new PosReportParametersView();

    /// <summary>
    /// GetData replaces this list as a whole, and the pivot's DataSource reads it on the next
    /// render. If a request fails, the previous list is kept.
    /// </summary>
    public List<PosUserRecocilationsView> Data { get; set; } = new List<PosUserRecocilationsView>();
    /// <summary>
    /// Options for the Filter By dropdown. Their Ids (1 = Shift, 2 = Date) must match the Disabled
    /// checks on the Shift and Date inputs.
    /// </summary>
    public List<CustomOperator> FilterBy { get; set; } = new List<CustomOperator>();
    /// <summary>
    /// Stays false until OnInitializedAsync finishes, so the template, its translations and the
    /// ActiveCompany lookup are not built before the dictionary is prepared and the first data load
    /// is done.
    /// </summary>
    public bool Render { get; set; }
    /// <summary>
    /// Dictionary screen key. Translate passes it on every lookup, and it must be prepared in
    /// OnInitializedAsync before any lookup runs.
    /// </summary>
    public int ScreenCode { get; set; } = 3389;
    /// <summary>
    /// Assigned "d-M-yyyy" in OnInitializedAsync and passed to the date range picker, so day and
    /// month appear without leading zeros.
    /// </summary>
    public string DateFormat { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Only the trailing style block is emitted while Render is false.
        if (Render)
        {
            __builder.OpenComponent<PageTemplate>(0);
            __builder.AddAttribute(1, "TopLeft", (RenderFragment)(__builder2 => { }));
            __builder.AddAttribute(2, "BottomLeft", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(3, "h3");
                __builder2.AddAttribute(4, "class", "title");
                __builder2.AddAttribute(5, "style", "font-weight: normal;");
                // This lookup does not pass ScreenCode, unlike Translate. The text explains the
                // sign of Amount: zero means balanced, positive means excess, negative means
                // shortfall.
                __builder2.AddContent(6, dictionaryService.GetDictionaryValue("It compares the expected amount with the actual cash. A zero means no discrepancy, a positive amount indicates excess, and a negative amount signals a shortfall."));
                __builder2.CloseElement();
            }));
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<ReportTemplate>(8);
                __builder2.AddComponentParameter(9, "Height", 35d);
                __builder2.AddAttribute(10, "MainReportContent", (RenderFragment)(__builder3 =>
                {
                    // Virtualization and data compression are enabled so that large result sets
                    // render only the visible cells.
                    __builder3.OpenComponent<SfPivotView<PosUserRecocilationsView>>(11);
                    __builder3.AddComponentParameter(12, "ID", "PosUserRecocilations");
                    __builder3.AddComponentParameter(13, "EnableRtl", _LanguageHelper.IsRTL);
                    __builder3.AddComponentParameter(14, "Height", "800");
                    __builder3.AddComponentParameter(15, "Width", "100%");
                    __builder3.AddComponentParameter(16, "EnableVirtualization", true);
                    __builder3.AddComponentParameter(17, "AllowDataCompression", true);
                    __builder3.AddAttribute(18, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<PivotViewDataSourceSettings<PosUserRecocilationsView>>(19);
                        // Every row is expanded, and both grand totals are switched off, so only
                        // per-user, per-date figures appear.
                        __builder4.AddComponentParameter(20, "ExpandAll", true);
                        __builder4.AddComponentParameter(21, "EnableSorting", true);
                        __builder4.AddComponentParameter(22, "DataSource", (IEnumerable<PosUserRecocilationsView>)Data);
                        __builder4.AddComponentParameter(23, "ShowColumnGrandTotals", false);
                        __builder4.AddComponentParameter(24, "ShowRowGrandTotals", false);
                        __builder4.AddAttribute(25, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<PivotViewColumns>(26);
                            __builder5.AddAttribute(27, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.OpenComponent<PivotViewColumn>(28);
                                // Each distinct PaymentTypeName value becomes its own column.
                                __builder6.AddComponentParameter(29, "Name", "PaymentTypeName");
                                __builder6.AddComponentParameter(30, "Caption", "PaymentType Name");
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(31, "\n                            ");
                            // Rows are nested with UserName first and Date under it, so each
                            // user's dates are grouped beneath that user.
                            __builder5.OpenComponent<PivotViewRows>(32);
                            __builder5.AddAttribute(33, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.OpenComponent<PivotViewRow>(34);
                                __builder6.AddComponentParameter(35, "Name", "UserName");
                                __builder6.AddComponentParameter(36, "Caption", "User Name");
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(37, "\n                                ");
                                __builder6.OpenComponent<PivotViewRow>(38);
                                __builder6.AddComponentParameter(39, "Name", "Date");
                                __builder6.AddComponentParameter(40, "Caption", "Date");
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(41, "\n                            ");
                            __builder5.OpenComponent<PivotViewValues>(42);
                            __builder5.AddAttribute(43, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.OpenComponent<PivotViewValue>(44);
                                // Amount is the only value field, and it is aggregated into each
                                // user, date and payment-type cell.
                                __builder6.AddComponentParameter(45, "Name", "Amount");
                                __builder6.AddComponentParameter(46, "Caption", Translate("Amount"));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(47, "\n                            ");
                            __builder5.OpenComponent<PivotViewFormatSettings>(48);
                            __builder5.AddAttribute(49, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.OpenComponent<PivotViewFormatSetting>(50);
                                __builder6.AddComponentParameter(51, "Name", "Amount");
                                // The number of decimals follows the active company. For example,
                                // DecimalPlaces 2 gives the format "N2", which shows 1234.5 as
                                // 1,234.50 with group separators.
                                __builder6.AddComponentParameter(52, "Format", $"N{SharedAuthService.ActiveCompany.DecimalPlaces}");
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.AddAttribute(53, "SidePanelContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<InputField>(54);
                    __builder3.AddComponentParameter(55, "Title", Translate("Filter By"));
                    __builder3.AddAttribute(56, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        // The byte value is bound to ReportParameters.FilterBy. Id supplies the
                        // value and Type supplies the displayed text.
                        __builder4.OpenComponent<SfDropDownList<byte, CustomOperator>>(57);
                        __builder4.AddComponentParameter(58, "DataSource", (IEnumerable<CustomOperator>)FilterBy);
                        __builder4.AddComponentParameter(59, "Value", ReportParameters.FilterBy);
                        __builder4.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<byte>(this, __value => ReportParameters.FilterBy = __value));
                        __builder4.AddComponentParameter(61, "ValueExpression", (Expression<Func<byte>>)(() => ReportParameters.FilterBy));
                        __builder4.AddAttribute(62, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<DropDownListFieldSettings>(63);
                            __builder5.AddComponentParameter(64, "Value", "Id");
                            __builder5.AddComponentParameter(65, "Text", "Type");
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(66, "\n                    ");
                    __builder3.OpenComponent<InputField>(67);
                    __builder3.AddComponentParameter(68, "Title", Translate("Shift"));
                    // Editable only when Filter By is Shift (Id 1). Disabling the field only
                    // blocks editing: whatever Shift holds is still sent by getParameters.
                    __builder3.AddComponentParameter(69, "Disabled", ReportParameters.FilterBy != 1);
                    __builder3.AddAttribute(70, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<SfTextBox>(71);
                        __builder4.AddComponentParameter(72, "Value", ReportParameters.Shift);
                        __builder4.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => ReportParameters.Shift = __value));
                        __builder4.AddComponentParameter(74, "ValueExpression", (Expression<Func<string>>)(() => ReportParameters.Shift));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(75, "\n                    ");
                    __builder3.OpenComponent<InputField>(76);
                    __builder3.AddComponentParameter(77, "Title", Translate("Date"));
                    // Editable only when Filter By is Date (Id 2). DateFrom and DateTo are still
                    // sent whichever filter is chosen.
                    __builder3.AddComponentParameter(78, "Disabled", ReportParameters.FilterBy != 2);
                    __builder3.AddAttribute(79, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<SfDateRangePicker<DateTime>>(80);
                        __builder4.AddComponentParameter(81, "Format", DateFormat);
                        // The earliest selectable day is fixed in code.
                        __builder4.AddComponentParameter(82, "Min", new DateTime(2015, 1, 1));
                        __builder4.AddComponentParameter(83, "StartDate", ReportParameters.DateFrom);
                        __builder4.AddComponentParameter(84, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, __value => ReportParameters.DateFrom = __value));
                        __builder4.AddComponentParameter(85, "StartDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateFrom));
                        __builder4.AddComponentParameter(86, "EndDate", ReportParameters.DateTo);
                        __builder4.AddComponentParameter(87, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, __value => ReportParameters.DateTo = __value));
                        __builder4.AddComponentParameter(88, "EndDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateTo));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(89, "\n                    ");
                    __builder3.OpenComponent<InputField>(90);
                    __builder3.AddComponentParameter(91, "Title", Translate("User"));
                    __builder3.AddAttribute(92, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<SearchPosUsers>(93);
                        __builder4.AddComponentParameter(94, "ShowUsersId", true);
                        // Picking an employee fires two callbacks: SetName stores the user name,
                        // and EmployeeIdValueChanged stores the id. Both end up in the query
                        // string.
                        __builder4.AddComponentParameter(95, "EmployeeChosen", EventCallback.Factory.Create<UserDto>(this, SetName));
                        __builder4.AddComponentParameter(96, "Placeholder", Translate("Search Employees By Name/Code"));
                        __builder4.AddComponentParameter(97, "EmployeeIdValue", ReportParameters.UserId);
                        __builder4.AddComponentParameter(98, "EmployeeIdValueChanged", EventCallback.Factory.Create<int?>(this, __value => ReportParameters.UserId = __value));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(99, "\n                    ");
                    __builder3.OpenComponent<SfButton>(100);
                    __builder3.AddComponentParameter(101, "IsPrimary", true);
                    __builder3.AddComponentParameter(102, "class", "w-100 mt-3");
                    // The click runs Filter, which reloads Data using whatever the side panel
                    // currently holds.
                    __builder3.AddComponentParameter(103, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Filter));
                    __builder3.AddAttribute(104, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.AddContent(105, Translate("Filter"));
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        // Emitted whether or not Render is true. The selector is the pivot ID
        // "PosUserRecocilations" with "_grid" appended, so it must be changed together with the ID
        // parameter.
        __builder.AddMarkupContent(106, "<style>\n    div#PosUserRecocilations_grid {\n        width: 100% !important;\n    }\n</style>");
    }

    public string Translate(string key)
    {
        // Every page label goes through this method, scoped to ScreenCode, so it depends on
        // PrepareScreenDictionaryAsync having run.
        return dictionaryService.GetDictionaryValue(key, ScreenCode);
    }

    public async Task Filter()
    {
        // Any exception from GetData, whether from the request or the deserialization, is caught
        // here. The user sees a date-range warning, and Data keeps its previous contents because
        // the assignment never ran.
        try
        {
            await GetData();
        }
        catch (Exception e)
        {
            toastService.ShowWarning(Translate("Please ensure the date range is accurate"));
        }
    }

    public async Task GetData()
    {
        // Builds a string such as "?FilterBy=1&Shift=&DateFrom=…", appended straight to the
        // endpoint path.
        var parameters = getParameters(ReportParameters);
        // The whole list is replaced. Errors are not caught here; callers decide how to handle
        // them.
        Data = await httpClientHelper.Get<List<PosUserRecocilationsView>>($"api/PosReports/UserReconcilationsReport{parameters}", true);
    }

    protected override async Task OnInitializedAsync()
    {
        // Must run first, because the FilterBy captions and every Translate call below read this
        // screen's dictionary.
        await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
        DateFormat = "d-M-yyyy";

        // The default range comes from the FirstDayOfYear and LastDayOfYear extensions on the
        // current local time. This range is also what the first request sends.
        ReportParameters.DateFrom = DateTime.Now.FirstDayOfYear();
        ReportParameters.DateTo = DateTime.Now.LastDayOfYear();


        // Not wrapped in try/catch like Filter. A failure here leaves initialization unfinished,
        // so Render never becomes true.
        await GetData();

        // Built after the first fetch. The Ids 1 and 2 are the values compared in the Disabled
        // expressions of the Shift and Date fields.
        FilterBy = new List<CustomOperator>()
        {
            new CustomOperator(){Id = 1, Type = Translate("Shift")},
            new CustomOperator(){Id = 2, Type = Translate("Date")}
        };

        // Switching this on makes the next render emit the full page template.
        Render = true;
    }

    /// <summary>
    /// This method is for getting Api parameters
    /// </summary>
    private string getParameters(object ObjectParameter)
    {
        // If the object has no public properties, the empty string is returned and no "?" is
        // added.
        var parameters = string.Empty;
        foreach (PropertyInfo property in ObjectParameter.GetType().GetProperties())
        {
            // Only the first property gets "?", because after that the string is no longer empty;
            // every later property is prefixed with "&".
            if (parameters == string.Empty)
            {
                parameters += "?";
            }
            else
            {
                parameters += "&";
            }

            // Values are formatted with the invariant culture, so decimals use "." and DateTime
            // uses the invariant pattern; slashes, colons and spaces are then percent-encoded. A
            // null property produces "Name=" with an empty value. Property order follows what
            // reflection returns.
            parameters += $"{property.Name}={Uri.EscapeDataString(Convert.ToString(property.GetValue(ObjectParameter, null), CultureInfo.InvariantCulture) ?? string.Empty)}";
        }

        return parameters;
    }

    /// <summary>
    /// A method for setting the choosed cashiers name
    /// </summary>
    private void SetName(UserDto employeeViewModel)
    {
        // Only the name is copied here; the id arrives separately through EmployeeIdValueChanged.
        // A null argument would throw.
        ReportParameters.UserName = employeeViewModel.UserName;
    }

    public void Dispose()
    {
        // Replaces both lists with new empty ones rather than clearing them, so the component
        // drops its references to the loaded report rows.
        Data = new List<PosUserRecocilationsView>();
        FilterBy = new List<CustomOperator>();
    }
}
