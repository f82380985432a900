/*
 * Renders a point-of-sale report page where the user picks a report, optionally an invoice-details
 * type, a filter and a shift or date, then retrieves a grid of matching shifts with a print
 * control on each row. Each dropdown change or card click goes to a Check method that resets the
 * Show flags of the later steps and turns on the inputs of the next step, so what renders is
 * decided entirely by those flags. ShowGrid turns the chosen values into the shifts-history Url,
 * sets the print column header and sets ShowResult, after which the grid loads its rows from that
 * Url through CustomAdapterV2. Nothing of the page renders until OnInitializedAsync has prepared
 * the screen dictionary and set isRender, and then only when the permission wrapper supplies the
 * ADD key.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using System.Linq.Expressions;
using System.Net.Http.Json;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Models;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.POS;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Calendars;
using System.Globalization;
using Microsoft.AspNetCore.Authorization;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    /// <summary>
    /// The page needs an authenticated user. On top of that, BuildRenderTree gates the content on
    /// the permissions that the Perm wrapper hands to its child content.
    /// </summary>
    [Authorize]
    public class PosReports : ComponentBase
    {
        #region Properties

        #region Navigation

        [Inject]
        private NavigationManager Navigation { get; set; } = default!;

        #endregion

        #region Parameters

        /// <summary>
        /// Route fragment received from the parent. Nothing in this class reads it.
        /// </summary>
        [Parameter]
        public string PageUrl { get; set; } = string.Empty;

        #endregion

        #region Services

        [Inject]
        public NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Supplies the company currency format loaded in OnInitializedAsync.
        /// </summary>
        [Inject]
        public PosLiveSalesService posLiveSalesService { get; set; }
        /// <summary>
        /// Holds the translations for ScreenCode. PrepareScreenDictionaryAsync must finish before
        /// Translate returns screen-specific text, which is why rendering waits on isRender.
        /// </summary>
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        /// <summary>
        /// IsRTL picks the Arabic or English text, the right-to-left setting of the Syncfusion
        /// inputs and the IsEnglish flag passed to the print component.
        /// </summary>
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        #endregion

        #region Variables

        /// <summary>
        /// Shift code typed in the shift text box. It is updated on every keystroke, so the
        /// Retrieve button appears as soon as the text starts with "SH-".
        /// </summary>
        public string TextboxValue { get; set; } = string.Empty;
        /// <summary>
        /// Header of the last grid column. ShowGrid fills it from the selected report and
        /// invoice-details type.
        /// </summary>
        public string PrintHeaderText { get; set; } = string.Empty;
        /// <summary>
        /// Day, week or month anchor sent to the server. ShowGrid formats it as yyyyMMdd, so a
        /// month or week filter still sends a full day and the server is left to widen it.
        /// </summary>
        public DateTime DateSelectionValue { get; set; } = DateTime.Now;
        /// <summary>
        /// Applied only to the month picker in RenderCalendar.
        /// </summary>
        public string CssClass { get; set; } = "e-popup-expand";
        /// <summary>
        /// Relative shifts-history endpoint built by ShowGrid. It is empty until the first
        /// retrieval, and the grid's data adaptor reads it through its URl parameter.
        /// </summary>
        public string Url { get; set; } = string.Empty;
        public int SelectShiftValue { get; set; } = -1;
        public CompanyCurrencyView CurrencyFormat { get; set; } = new CompanyCurrencyView();
        /// <summary>
        /// Id of the chosen PosReport: 1 for the Z report, 2 for invoice details, 0 before anything
        /// is selected.
        /// </summary>
        public int SelectReportValue { get; set; }
        /// <summary>
        /// Invoice-details subtype, taken from the clicked card: 1 for sold and return items, 2 for
        /// cancelled invoices, 3 for voided items.
        /// </summary>
        public int SelectInvoiceDetailsTypeValue { get; set; }

        /// <summary>
        /// Id of the chosen PosReportFilter, from 1 to 5, or 0 when no filter is chosen. It is sent
        /// as the first route segment of Url.
        /// </summary>
        public int SelectReportFilterValue { get; set; }

        /// <summary>
        /// Dictionary screen used by Translate and prepared at initialization.
        /// </summary>
        public int ScreenCode { get; set; } = 303;

        /// <summary>
        /// Set only after the dictionary and currency have loaded, so the page never renders
        /// untranslated keys.
        /// </summary>
        public bool isRender { get; set; }

        #endregion

        #region Lists

        /// <summary>
        /// Report choices for the first dropdown. CheckReport, ShowGrid and the print column branch
        /// on these Ids, so an Id changed here must be changed in all three places.
        /// </summary>
        List<PosReport> PosReportList { get; set; } = new List<PosReport>
        {
            new PosReport{ Id = 1, Description = "Z Report", ForeignDescription = "تقرير نهاية اليوم (Z)"},
            new PosReport{ Id = 2, Description = "Invoice Details", ForeignDescription = "تفاصيل الفاتورة"},
        };

        /// <summary>
        /// Filter choices. The Ids select the inputs in CheckReportFilter and are sent to the
        /// server in Url. Their descriptions pass through Translate when shown.
        /// </summary>
        List<PosReportFilter> PosReportFilterList = new List<PosReportFilter>
        {
            new PosReportFilter{ Id = 1, Description = "Report Of Specific Shift" },
            new PosReportFilter{ Id = 2, Description = "Report Of Specific Day" },
            new PosReportFilter{ Id = 3, Description = "Report Of Specific Week" },
            new PosReportFilter{ Id = 4, Description = "Report Of Specific Month" },
            new PosReportFilter{ Id = 5, Description = "Report From Specific Date Till Today" },
        };

        /// <summary>
        /// Shows the three invoice-details cards. Only CheckReport sets it, and only for report 2.
        /// </summary>
        public bool ShowReportType { get; set; }
        public bool ShowFilterType { get; set; }
        public bool ShowTextBox { get; set; }
        /// <summary>
        /// Shows the calendar block for any date-based filter (2 to 5). The week, month and
        /// from-date flags below only choose which picker appears inside that block.
        /// </summary>
        public bool ShowCalender { get; set; }
        public bool ShowWeekCalender { get; set; }
        public bool ShowMonthCalender { get; set; }

        public bool ShowFromDateCalender { get; set; }
        #endregion
        #endregion

        #region Methods
        #region Translate
        /// <summary>
        /// Looks the key up in the dictionary prepared for ScreenCode. What comes back for a
        /// missing key is up to DictionaryService.
        /// </summary>
        public string Translate(string key)
        {
            return dictionaryService.GetDictionaryValue(key, ScreenCode);
        }

        #endregion

        #region Initialized

        /// <summary>
        /// The dictionary must be prepared before isRender is set, because every Translate call
        /// made while rendering depends on it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            CurrencyFormat = await posLiveSalesService.GetCompanyCurrrency();
            isRender = true;
        }
        #endregion

        #region Swtichcase Methods

        public bool ShowResult { get; set; }
        /// <summary>
        /// Starts the flow over whenever the report changes. It hides every later step and the old
        /// result, resets the date to now and clears the filter, so no value chosen for the
        /// previous report leaks into the next Url.
        /// </summary>
        public void CheckReport(ChangeEventArgs<int, PosReports.PosReport> args)
        {
            int value = args.Value;
            ShowReportType = false;
            ShowFilterType = false;
            ShowTextBox = false;
            ShowCalender = false;
            DateSelectionValue = DateTime.Now;
            ShowWeekCalender = false;
            ShowMonthCalender = false;
            ShowFromDateCalender = false;
            ShowResult = false;
            SelectReportFilterValue = 0;
            switch (value)
            {
                // Z report: the flow goes straight to filter selection, and the old shift text is
                // cleared.
                case 1:
                    TextboxValue = string.Empty;
                    ShowFilterType = true;
                    break;
                // Invoice details: the user must first pick one of the three type cards, and that
                // click opens the filter.
                case 2:
                    ShowReportType = true;
                    break;
            }
        }

        #region Report Invoice Details
        /// <summary>
        /// Handles a click on an invoice-details card. It hides the filter inputs and the old
        /// result, stores the card's type (1 to 3) and shows the filter dropdown again with no
        /// filter chosen. ShowReportType is not touched, so the cards stay visible for a later
        /// change of type.
        /// </summary>
        public void CheckInvoiceDetailsReportType(int Value)
        {
            ShowFilterType = false;
            ShowTextBox = false;
            ShowCalender = false;
            ShowWeekCalender = false;
            ShowMonthCalender = false;
            ShowFromDateCalender = false;
            ShowResult = false;
            SelectReportFilterValue = 0;
            SelectInvoiceDetailsTypeValue = Value;
            ShowFilterType = true;
        }
        #endregion
        /// <summary>
        /// Shows the input that matches the chosen filter: 1 shows the shift text box; 2 to 5 show
        /// the calendar block, where 3 adds the week number, 4 switches to a month picker and 5
        /// adds the "Till Today" label. Unlike the methods above it leaves ShowResult and the
        /// entered values as they are.
        /// </summary>
        public void CheckReportFilter(ChangeEventArgs<int, PosReports.PosReportFilter> args)
        {
            int value = args.Value;
            ShowTextBox = false;
            ShowCalender = false;
            ShowWeekCalender = false;
            ShowMonthCalender = false;
            ShowFromDateCalender = false;
            switch (value)
            {
                case 1:
                    ShowTextBox = true;
                    break;
                case 2:
                    ShowCalender = true;
                    break;
                case 3:
                    ShowCalender = true;
                    ShowWeekCalender = true;
                    break;
                case 4:
                    ShowCalender = true;
                    ShowMonthCalender = true;
                    break;
                case 5:
                    ShowCalender = true;
                    ShowFromDateCalender = true;
                    break;
                default:
                    break;

            }
            // Asks Blazor to re-render now so the newly chosen input appears.
            StateHasChanged();
        }
        /// <summary>
        /// Week of the year under the current culture's calendar, week rule and first weekday, so
        /// the same date can show a different number under another culture. A null date gives -1,
        /// although the calendar always passes a non-null value.
        /// </summary>
        public int GetWeekNumber(DateTime? date)
        {
            if (date.HasValue)
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                Calendar calendar = culture.Calendar;
                CalendarWeekRule rule = culture.DateTimeFormat.CalendarWeekRule;
                DayOfWeek firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;

                return calendar.GetWeekOfYear(date.Value, rule, firstDayOfWeek);
            }
            return -1;
        }
        #endregion

        #region Shift Grid

        public SfGrid<ShiftView> ReportGrid
        {
            get; set;
        }
        /// <summary>
        /// Builds the request from the current selections, sets the print header, refreshes the
        /// grid if one exists and then shows the result area.
        /// </summary>
        public async Task ShowGrid()
        {
            // An empty text box becomes "SH". With filter 1 the Retrieve button requires text
            // starting with "SH-", so this fallback only applies to the date filters, where it
            // keeps the shift segment of the route from being empty.
            string ShiftCode = string.IsNullOrEmpty(TextboxValue) ? "SH" : TextboxValue;
            // Invariant culture keeps the date as eight digits, year then month then day, whatever
            // the user's culture. Escaping the date and the shift code stops characters such as a
            // slash from splitting the route.
            string encodedDate = Uri.EscapeDataString(DateSelectionValue.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            string encodedValue = Uri.EscapeDataString(ShiftCode);
            // The header comes from the single-argument dictionary lookup, unlike Translate, which
            // passes ScreenCode.
            if (SelectReportValue == 1)
            {
                PrintHeaderText = dictionaryService.GetDictionaryValue("Print Z Report");
            }
            else if (SelectReportValue == 2)
            {
                switch (SelectInvoiceDetailsTypeValue)
                {
                    case 1:
                        PrintHeaderText = dictionaryService.GetDictionaryValue("Print Sold & Return items Report");
                        break;
                    case 2:
                        PrintHeaderText = dictionaryService.GetDictionaryValue("Print Canceled Invoices Report");
                        break;
                    case 3:
                        PrintHeaderText = dictionaryService.GetDictionaryValue("Print Voided Items Report");
                        break;
                }
            }

            // Route segments in order: filter Id, report Id, shift code, date. For example, filter
            // 1, report 2 and shift "SH-12" give api/Shifts/ShiftsHistory/1/2/SH-12/ followed by
            // the date.
            Url = $"api/Shifts/ShiftsHistory/{SelectReportFilterValue}/{SelectReportValue}/{encodedValue}/{encodedDate}";
            try
            {
                // On the first retrieval the grid has not been rendered yet, because ShowResult
                // was false, so ReportGrid is still null. The call on it then fails inside the try
                // and the empty catch lets execution reach ShowResult. Once the grid exists,
                // Refresh makes it fetch its rows again.
                if (ReportGrid != null)
                {
                    ReportGrid ??= new SfGrid<ShiftView>();
                    await ReportGrid.Refresh();
                }

                await ReportGrid.Refresh();
            }
            catch (Exception)
            {
            }
            // Setting this makes RenderBody add the result grid, whose component reference capture
            // then fills ReportGrid for later retrievals.
            ShowResult = true;
        }
        #endregion

        #region Render

        /// <summary>
        /// The integer passed to each builder call is a fixed sequence number that Blazor's diffing
        /// uses to match nodes between renders. New nodes need their own literal numbers, and
        /// existing ones should not be renumbered or derived at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddAttribute(1, "Redirect", true);
            builder.AddAttribute(2, "RedirectRoute", "/");
            // Screen code handed to the permission wrapper as given. The wrapper hands back the
            // granted permissions as a dictionary keyed by name.
            builder.AddAttribute(3, "ScreenCode", "BRJVZ");
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => permsBuilder =>
            {
                // ADD is needed to see any of the page. VIEW HISTORY only adds the history panel
                // at the top right.
                bool canAdd = perms.ContainsKey("ADD");
                bool canViewHistory = perms.ContainsKey("VIEW HISTORY");
                if (isRender && canAdd)
                {
                    RenderPage(permsBuilder, canViewHistory);
                }
            }));
            builder.CloseComponent();
            // The style block is emitted outside the permission wrapper, so it is present even
            // when the page content is withheld.
            builder.AddMarkupContent(300, PageStyle);
        }

        private void RenderPage(RenderTreeBuilder builder, bool canViewHistory)
        {
            builder.OpenComponent<PageTemplate>(5);
            builder.AddAttribute(6, "BodyPadding", "1rem");
            builder.AddAttribute(7, "TopLeft", (RenderFragment)RenderTopLeft);
            // History panel, shown only with VIEW HISTORY. It receives filter Ids 2 to 5, the
            // date-based filters, and leaves out the shift filter.
            builder.AddAttribute(29, "TopRight", (RenderFragment)(topRight =>
            {
                if (canViewHistory)
                {
                    topRight.OpenComponent<PosReportsRetrivalHistory>(30);
                    topRight.AddAttribute(31, "ReportFilter", new int[] { 2, 3, 4, 5 });
                    topRight.CloseComponent();
                }
            }));
            builder.AddAttribute(32, "BottomLeft", (RenderFragment)RenderBottomLeft);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        /// <summary>
        /// Breadcrumb and page title. The Home label switches language directly, while the other
        /// texts go through Translate.
        /// </summary>
        private void RenderTopLeft(RenderTreeBuilder builder)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-column gap-1");
            builder.OpenComponent<SfBreadcrumb>(10);
            builder.AddAttribute(11, "OverflowMode", BreadcrumbOverflowMode.None);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItems>(13);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<BreadcrumbItem>(15);
                    item.AddAttribute(16, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                    item.AddAttribute(17, "IconCss", "e-icons e-home");
                    item.AddAttribute(18, "Url", "/");
                    item.CloseComponent();
                    item.OpenComponent<BreadcrumbItem>(20);
                    item.AddAttribute(21, "Text", Translate("POS Financial Statements"));
                    item.AddAttribute(22, "Url", Url);
                    item.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<GaldaTra.Common.UIComponents.Title>(24);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(26, "h1");
                title.AddAttribute(27, "class", "fw-bold");
                title.AddContent(28, Translate("Point-of-Sales Financial Statement"));
                title.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderBottomLeft(RenderTreeBuilder builder)
        {
            builder.OpenElement(33, "h3");
            builder.AddAttribute(34, "class", "title");
            builder.AddAttribute(35, "style", "font-weight: normal;");
            builder.AddContent(36, Translate("The Point-of-Sales Financial Statements are accessible for viewing and downloading through the following options."));
            builder.CloseElement();
        }

        /// <summary>
        /// A single card holds every selection step, and the Retrieve button sits in its footer.
        /// The result grid is appended below the card only after ShowGrid has set ShowResult.
        /// </summary>
        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "d-flex justify-content-between");
            builder.AddAttribute(40, "style", "padding-top: 2.5rem;");
            builder.OpenComponent<SfCard>(41);
            builder.AddAttribute(42, "ID", "BasicCard");
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardContent>(44);
                card.AddAttribute(45, "ChildContent", (RenderFragment)RenderCardContent);
                card.CloseComponent();
                card.OpenComponent<CardFooter>(200);
                card.AddAttribute(201, "ChildContent", (RenderFragment)(footer =>
                {
                    footer.OpenComponent<CardFooterContent>(202);
                    footer.AddAttribute(203, "ChildContent", (RenderFragment)RenderRetrieveButton);
                    footer.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            if (ShowResult)
            {
                RenderResult(builder);
            }
        }

        /// <summary>
        /// The steps are appended in flow order, and each appears only while its flag is set. The
        /// card's content therefore grows as the user moves through report, type, filter and input.
        /// </summary>
        private void RenderCardContent(RenderTreeBuilder builder)
        {
            RenderReportSelector(builder);

            if (ShowReportType)
            {
                RenderReportTypeOptions(builder);
            }
            if (ShowFilterType)
            {
                RenderFilterSelector(builder);
            }
            if (ShowTextBox)
            {
                RenderShiftInput(builder);
            }
            if (ShowCalender)
            {
                RenderCalendar(builder);
            }
        }

        /// <summary>
        /// Report dropdown bound two ways to SelectReportValue. The separate ValueChange event runs
        /// CheckReport to reset the later steps.
        /// </summary>
        private void RenderReportSelector(RenderTreeBuilder builder)
        {
            // A single template is used for both the list items and the selected value, so the
            // dropdown shows the Arabic or English description instead of the bare Id.
            RenderFragment<PosReport> reportText = report => text =>
            {
                text.OpenElement(66, "span");
                text.AddContent(67, _languageHelper.IsRTL ? report.ForeignDescription : report.Description);
                text.CloseElement();
            };

            builder.OpenElement(46, "div");
            builder.OpenElement(47, "label");
            builder.AddAttribute(48, "class", "shift-title");
            builder.AddContent(49, Translate("Select Report:"));
            builder.CloseElement();
            builder.OpenComponent<SfDropDownList<int, PosReport>>(51);
            builder.AddAttribute(52, "DataSource", (IEnumerable<PosReport>)PosReportList);
            builder.AddAttribute(53, "AllowFiltering", true);
            builder.AddAttribute(54, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            builder.AddAttribute(55, "Placeholder", Translate("Select Report From This List."));
            builder.AddAttribute(56, "EnableRtl", _languageHelper.IsRTL);
            builder.AddAttribute(57, "Value", SelectReportValue);
            builder.AddAttribute(58, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SelectReportValue = value));
            // ValueExpression comes with Value and ValueChanged, as Blazor's two-way binding
            // expects, so the component can identify the bound property.
            builder.AddAttribute(59, "ValueExpression", (Expression<Func<int>>)(() => SelectReportValue));
            builder.AddAttribute(60, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListEvents<int, PosReport>>(61);
                settings.AddAttribute(62, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int, PosReport>>(this, CheckReport));
                settings.CloseComponent();
                settings.OpenComponent<DropDownListTemplates<PosReport>>(64);
                settings.AddAttribute(65, "ItemTemplate", reportText);
                settings.AddAttribute(70, "ValueTemplate", reportText);
                settings.CloseComponent();
                settings.OpenComponent<DropDownListFieldSettings>(76);
                // Both the text and value fields map to Id. The visible text comes from the
                // templates, and the Id is what lands in SelectReportValue.
                settings.AddAttribute(77, "Text", "Id");
                settings.AddAttribute(78, "Value", "Id");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The three cards pass types 1, 2 and 3 to CheckInvoiceDetailsReportType. These numbers
        /// must match the switches in ShowGrid and in the print column.
        /// </summary>
        private void RenderReportTypeOptions(RenderTreeBuilder builder)
        {
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "style", "padding-top: 8px;");
            builder.OpenElement(81, "label");
            builder.AddAttribute(82, "class", "shift-title");
            builder.AddContent(83, Translate("Select Report Type:"));
            builder.CloseElement();
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "d-flex justify-content-start");
            builder.OpenElement(87, "section");
            builder.AddAttribute(88, "class", "cards");
            RenderReportTypeOption(builder, 1, "fa-money-bill", Translate("Sold & Return Items Report"));
            RenderReportTypeOption(builder, 2, "fa-cart-shopping", Translate("Cancelled Invoices Report"));
            RenderReportTypeOption(builder, 3, "fa-calendar", Translate("Voided Items Report"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one clickable card. The same sequence numbers are reused for every card, which
        /// Blazor accepts for repeated output the way it does for loops. The lambda captures
        /// reportType, so each card reports its own type.
        /// </summary>
        private void RenderReportTypeOption(RenderTreeBuilder builder, int reportType, string icon, string text)
        {
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "options-shift-card");
            builder.AddAttribute(91, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CheckInvoiceDetailsReportType(reportType)));
            // The icon name is inserted into raw markup, so only fixed icon names from
            // RenderReportTypeOptions should reach this parameter.
            builder.AddMarkupContent(92, $"<i class=\"fa-solid {icon}\"></i>\n");
            builder.AddContent(93, text);
            builder.CloseElement();
        }

        private void RenderFilterSelector(RenderTreeBuilder builder)
        {
            // A null filter renders an empty span, which covers the selected-value template while
            // no filter is chosen.
            RenderFragment<PosReportFilter> filterText = filter => text =>
            {
                text.OpenElement(127, "span");
                text.AddContent(128, filter != null ? Translate(filter.Description) : "");
                text.CloseElement();
            };

            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "style", "padding-top: 8px;");
            builder.OpenElement(108, "label");
            builder.AddAttribute(109, "class", "shift-title");
            builder.AddContent(110, Translate("Select Filter Type:"));
            builder.CloseElement();
            builder.OpenComponent<SfDropDownList<int, PosReportFilter>>(112);
            builder.AddAttribute(113, "DataSource", (IEnumerable<PosReportFilter>)PosReportFilterList);
            builder.AddAttribute(114, "AllowFiltering", true);
            builder.AddAttribute(115, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            builder.AddAttribute(116, "Placeholder", Translate("Select Filter From This List."));
            builder.AddAttribute(117, "EnableRtl", _languageHelper.IsRTL);
            builder.AddAttribute(118, "Value", SelectReportFilterValue);
            // Besides the binding, CheckReportFilter runs on ValueChange to switch the visible
            // input.
            builder.AddAttribute(119, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SelectReportFilterValue = value));
            builder.AddAttribute(120, "ValueExpression", (Expression<Func<int>>)(() => SelectReportFilterValue));
            builder.AddAttribute(121, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListEvents<int, PosReportFilter>>(122);
                settings.AddAttribute(123, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int, PosReportFilter>>(this, CheckReportFilter));
                settings.CloseComponent();
                settings.OpenComponent<DropDownListTemplates<PosReportFilter>>(125);
                settings.AddAttribute(126, "ItemTemplate", filterText);
                settings.AddAttribute(129, "ValueTemplate", filterText);
                settings.CloseComponent();
                settings.OpenComponent<DropDownListFieldSettings>(133);
                settings.AddAttribute(134, "Text", "Id");
                settings.AddAttribute(135, "Value", "Id");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Shift input for filter 1. OnInput updates TextboxValue on each keystroke rather than on
        /// blur, so the Retrieve button's "SH-" check follows the typing as it happens.
        /// </summary>
        private void RenderShiftInput(RenderTreeBuilder builder)
        {
            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "style", "padding-top: 8px;");
            builder.OpenElement(138, "label");
            builder.AddAttribute(139, "class", "shift-title");
            builder.AddContent(140, Translate("Enter Shift Id:"));
            builder.CloseElement();
            builder.OpenComponent<SfTextBox>(142);
            builder.AddAttribute(143, "Placeholder", Translate("Shift Id"));
            builder.AddAttribute(144, "Value", TextboxValue);
            builder.AddAttribute(145, "OnInput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => TextboxValue = e.Value.ToString()));
            builder.AddAttribute(146, "ShowClearButton", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Month wins over week, and week over the plain day picker. Since CheckReportFilter sets
        /// at most one of those flags this order only matters if that changes. Every picker has Max
        /// set to today, so no future date can be chosen.
        /// </summary>
        private void RenderCalendar(RenderTreeBuilder builder)
        {
            builder.OpenElement(147, "div");
            builder.AddAttribute(148, "style", "padding-top: 8px;");
            builder.OpenElement(149, "label");
            builder.AddAttribute(150, "class", "shift-title");
            builder.AddContent(151, Translate("Select From Calendar:"));
            builder.CloseElement();

            // Month filter: a picker that starts and stops at the year view, so a click selects a
            // month, shown as yyyy-MM. The stored DateTime still carries a day.
            if (ShowMonthCalender)
            {
                builder.OpenElement(152, "div");
                builder.AddAttribute(153, "class", "d-flex gap-4 align-items-center justify-content-start");
                builder.OpenComponent<SfDatePicker<DateTime>>(154);
                builder.AddAttribute(155, "CssClass", CssClass);
                builder.AddAttribute(156, "EnableRtl", _languageHelper.IsRTL);
                builder.AddAttribute(157, "Width", "200px");
                builder.AddAttribute(158, "Max", DateTime.Today);
                builder.AddAttribute(159, "Placeholder", Translate("Please select a month."));
                builder.AddAttribute(160, "Format", "yyyy-MM");
                builder.AddAttribute(161, "Start", CalendarView.Year);
                builder.AddAttribute(162, "Depth", CalendarView.Year);
                builder.AddAttribute(163, "ShowClearButton", false);
                builder.AddAttribute(164, "Value", DateSelectionValue);
                builder.AddAttribute(165, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => DateSelectionValue = value));
                builder.AddAttribute(166, "ValueExpression", (Expression<Func<DateTime>>)(() => DateSelectionValue));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (ShowWeekCalender)
            {
                builder.OpenElement(167, "div");
                builder.AddAttribute(168, "class", "d-flex gap-4 align-items-center justify-content-start");
                builder.OpenComponent<SfDatePicker<DateTime>>(169);
                builder.AddAttribute(170, "ShowClearButton", false);
                builder.AddAttribute(171, "EnableRtl", _languageHelper.IsRTL);
                builder.AddAttribute(172, "Width", "200px");
                builder.AddAttribute(173, "Max", DateTime.Today);
                builder.AddAttribute(174, "Placeholder", Translate("Please select a Week."));
                builder.AddAttribute(175, "Value", DateSelectionValue);
                builder.AddAttribute(176, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => DateSelectionValue = value));
                builder.AddAttribute(177, "ValueExpression", (Expression<Func<DateTime>>)(() => DateSelectionValue));
                builder.CloseComponent();
                builder.OpenElement(179, "h4");
                builder.AddAttribute(180, "class", "fw-bold");
                builder.AddAttribute(181, "style", "margin-bottom: 0;");
                builder.AddContent(182, Translate("Selected Week Number:"));
                builder.AddContent(183, " ");
                builder.AddContent(184, GetWeekNumber(DateSelectionValue));
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(185, "div");
                builder.AddAttribute(186, "class", "d-flex gap-4 align-items-center justify-content-start");
                builder.OpenComponent<SfDatePicker<DateTime>>(187);
                builder.AddAttribute(188, "ShowClearButton", false);
                builder.AddAttribute(189, "EnableRtl", _languageHelper.IsRTL);
                builder.AddAttribute(190, "Width", "200px");
                builder.AddAttribute(191, "Max", DateTime.Today);
                builder.AddAttribute(192, "Value", DateSelectionValue);
                builder.AddAttribute(193, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => DateSelectionValue = value));
                builder.AddAttribute(194, "ValueExpression", (Expression<Func<DateTime>>)(() => DateSelectionValue));
                builder.CloseComponent();
                if (ShowFromDateCalender)
                {
                    builder.OpenElement(195, "h4");
                    builder.AddAttribute(196, "class", "fw-bold");
                    builder.AddAttribute(197, "style", "margin-bottom: 0;");
                    builder.AddContent(198, Translate("Till Today."));
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The Retrieve button appears only for a complete selection. Filter 1 needs shift text
        /// starting with "SH-", ignoring case, so "sh-7" passes and "7" does not. Filters 2 to 5
        /// need a date other than DateTime.MinValue. With no filter chosen (0) the footer stays
        /// empty.
        /// </summary>
        private void RenderRetrieveButton(RenderTreeBuilder builder)
        {
            bool canRetrieve = (SelectReportFilterValue == 1 && TextboxValue.StartsWith("SH-", StringComparison.OrdinalIgnoreCase))
                || (SelectReportFilterValue > 1 && DateSelectionValue != DateTime.MinValue);
            if (!canRetrieve)
            {
                return;
            }

            builder.OpenElement(204, "button");
            builder.AddAttribute(205, "class", "button download-button");
            builder.AddAttribute(206, "style", "padding: 14px; padding: 1px 14px;");
            // Clicking runs ShowGrid. The EventCallback re-renders the component when the task
            // completes, so the grid appears after ShowResult is set.
            builder.AddAttribute(207, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowGrid));
            builder.AddMarkupContent(208, "<i class=\"fa-solid fa-search\" aria-hidden=\"true\" style=\"padding-right: 4px;\"></i> &nbsp;\n");
            builder.AddContent(209, Translate("Retrieve"));
            builder.CloseElement();
        }

        /// <summary>
        /// Result area. The grid pages 19 rows at a time, and in mobile adaptive mode the rows are
        /// drawn vertically.
        /// </summary>
        private void RenderResult(RenderTreeBuilder builder)
        {
            builder.OpenElement(210, "div");
            builder.AddAttribute(211, "class", "row-1");
            builder.AddAttribute(212, "style", "margin-top: 2rem;");
            builder.OpenElement(213, "div");
            builder.AddAttribute(214, "class", " d-flex justify-content-start");
            builder.AddMarkupContent(215, "<i class=\"fa-solid fa-area-chart\" aria-hidden=\"true\" style=\"font-size: 2rem; padding: 0 6px; padding-bottom: 10px;\"></i>\n");
            builder.OpenElement(216, "h3");
            builder.AddAttribute(217, "class", "title");
            builder.AddContent(218, Translate("Reports:"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfGrid<ShiftView>>(220);
            builder.AddAttribute(221, "AllowPaging", true);
            builder.AddAttribute(222, "Height", "100%");
            builder.AddAttribute(223, "AllowTextWrap", true);
            builder.AddAttribute(224, "EnableAdaptiveUI", true);
            builder.AddAttribute(225, "AdaptiveUIMode", AdaptiveMode.Mobile);
            builder.AddAttribute(226, "RowRenderingMode", RowDirection.Vertical);
            builder.AddAttribute(227, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<SfDataManager>(228);
                // With the custom adaptor the grid's data requests go to CustomAdapterV2, which
                // gets Url as its URl parameter, so the rows come from the shifts-history route
                // built in ShowGrid.
                grid.AddAttribute(229, "Adaptor", Adaptors.CustomAdaptor);
                grid.AddAttribute(230, "ChildContent", (RenderFragment)(manager =>
                {
                    manager.OpenComponent<CustomAdapterV2<ShiftView>>(231);
                    manager.AddAttribute(232, "URl", Url);
                    manager.CloseComponent();
                }));
                grid.CloseComponent();
                grid.OpenComponent<GridPageSettings>(234);
                grid.AddAttribute(235, "PageSize", 19);
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(237);
                grid.AddAttribute(238, "ChildContent", (RenderFragment)RenderGridColumns);
                grid.CloseComponent();
            }));
            // Stores the rendered grid in ReportGrid so later ShowGrid calls can refresh it.
            builder.AddComponentReferenceCapture(299, value => ReportGrid = (SfGrid<ShiftView>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Every template casts the row to ShiftView. A row of any other type shows "N/A", except
        /// the status column, which falls back to a new ShiftView, and the print column, which
        /// renders nothing.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(239);
            // The column is bound to Id, but the cell shows the shift's SequenceName.
            builder.AddAttribute(240, "Field", "Id");
            builder.AddAttribute(241, "HeaderText", Translate("Shift Id"));
            builder.AddAttribute(242, "Template", (RenderFragment<object>)(context => cell =>
            {
                ShiftView shift = context as ShiftView;
                cell.OpenElement(243, "span");
                cell.AddContent(244, shift != null ? shift.SequenceName : "N/A");
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(246);
            builder.AddAttribute(247, "Field", "StartingDate");
            builder.AddAttribute(248, "HeaderText", Translate("Shift Date"));
            builder.AddAttribute(249, "Template", (RenderFragment<object>)(context => cell =>
            {
                ShiftView shift = context as ShiftView;
                cell.OpenElement(250, "span");
                cell.AddContent(251, shift != null ? shift.StartingDate.ToShortDateString() : "N/A");
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(253);
            builder.AddAttribute(254, "Field", "LocationName");
            builder.AddAttribute(255, "HeaderText", Translate("Location Name"));
            builder.AddAttribute(256, "Template", (RenderFragment<object>)(context => cell =>
            {
                ShiftView shift = context as ShiftView;
                cell.OpenElement(257, "span");
                cell.AddContent(258, shift != null ? shift.LocationName : "N/A");
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(260);
            builder.AddAttribute(261, "Field", "IsClosed");
            // The answer is inverted against the field: a closed shift shows NO and an open one
            // shows YES.
            builder.AddAttribute(262, "HeaderText", Translate("Is Still Ongoing?"));
            builder.AddAttribute(263, "Template", (RenderFragment<object>)(context => cell =>
            {
                ShiftView shift = context as ShiftView ?? new ShiftView();
                cell.OpenElement(264, "span");
                cell.AddContent(265, shift.IsClosed ? Translate("NO") : Translate("YES"));
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(267);
            // This column reuses the IsClosed field only to host a template. Its cells hold the
            // print control, and its header is the PrintHeaderText set in ShowGrid.
            builder.AddAttribute(268, "Field", "IsClosed");
            builder.AddAttribute(269, "HeaderText", PrintHeaderText);
            builder.AddAttribute(270, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is not ShiftView shift)
                {
                    return;
                }

                // The report type code and endpoint depend on the page's current selections, not
                // on the row. For example, the Z report with shift Id 42 gives type 2 and
                // api/PosReports/UserZReport?ShiftId=42. Invoice types 1 to 3 map to codes 3 to 5,
                // and an unset type leaves the cell empty.
                if (SelectReportValue == 1)
                {
                    RenderPrintReport(cell, shift.Id, 2, $"api/PosReports/UserZReport?ShiftId={shift.Id}", "Z Report");
                }
                else if (SelectReportValue == 2)
                {
                    switch (SelectInvoiceDetailsTypeValue)
                    {
                        case 1:
                            RenderPrintReport(cell, shift.Id, 3, $"api/PosReports/PosInvoiceSummary?ShiftId={shift.Id}", "View Invoice Details");
                            break;
                        case 2:
                            RenderPrintReport(cell, shift.Id, 4, $"api/PosReports/PosInvoiceCancelledSummary?ShiftId={shift.Id}", "View Cancelled Invoice Details");
                            break;
                        case 3:
                            RenderPrintReport(cell, shift.Id, 5, $"api/PosReports/PosInvoiceVoidedSummary?ShiftId={shift.Id}", "View Invoice Voided Items Details");
                            break;
                    }
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Passes the shift, the report code, the endpoint and its label to PosPrintReport. The
        /// language flag and placeholder follow IsRTL.
        /// </summary>
        private void RenderPrintReport(RenderTreeBuilder builder, int shiftId, int reportType, string url, string urlName)
        {
            builder.OpenComponent<PosPrintReport>(271);
            builder.AddAttribute(272, "ShiftId", shiftId);
            builder.AddAttribute(273, "IsEnglish", !_languageHelper.IsRTL);
            builder.AddAttribute(274, "PlaceHolder", _languageHelper.IsRTL ? "طباعة التقرير" : "Print Report");
            builder.AddAttribute(275, "ReportType", reportType);
            builder.AddAttribute(276, "Url", url);
            builder.AddAttribute(277, "UrlName", urlName);
            builder.CloseComponent();
        }

        /// <summary>
        /// Page-wide CSS that BuildRenderTree emits as raw markup. Class names such as cards,
        /// options-shift-card, shift-title and download-button used in the render methods depend on
        /// it.
        /// </summary>
        private const string PageStyle = @"<style>
    .e-card .e-card-header .e-card-header-caption .e-card-header-title {
        font-size: 1.7rem;
        font-weight: normal;
        line-height: 1.5;
        font-weight: bold;
    }

    .header {
        border-bottom: 1px solid #f96b0152 !important;
        background-color: #f5f6fa !important;
    }

    .button {
        background-color: #ffcc00;
        color: black;
        border: none;
        font-size: 2rem;
        padding: 0.8rem 0.8rem;
        box-shadow: 0px 3px 6px #00000029;
        border-radius: 0.6rem;
        font-weight: bold;
        text-decoration: none;
    }


    .download-button {
        background-color: forestgreen;
        color: white;
        font-size: 1.7rem;
    }

    .e-card .e-card-actions button, .e-card .e-card-actions a {
        border: none;
        font-size: 2rem;
        padding: 0.8rem 0.8rem;
        box-shadow: 0px 3px 6px #00000029;
        border-radius: 0.6rem;
        font-weight: bold;
        text-decoration: none;
        background-color: forestgreen;
        color: white;
        font-size: 1.7rem;
    }

    .title {
        font-weight: bold;
        color: #606060;
    }

    .center-screen {
        display: flex;
        justify-content: center;
        align-items: center;
        text-align: center;
        min-height: 60vh;
        font-size: 1.75rem;
        font-weight: bold;
    }

    .e-ddl.e-input-group .e-input-value, .e-ddl.e-input-group .e-input-value:focus {
        padding: 6px !important;
    }

    .shift-title {
        padding: 0 0 0.5rem 0;
        font-weight: bold;
        font-size: 1.6rem;
    }

    .blue-button {
        background-color: #2699FB;
        color: white;
        border: none;
        font-size: 1.2rem;
        padding: 0.8rem 0.8rem;
        box-shadow: 0px 3px 6px #00000029;
        border-radius: 0.6rem;
        font-weight: bold;
        text-decoration: none;
    }

        .blue-button:hover {
            background-color: #0062b5;
            color: white !important
        }

    .cards {
        height: 100%;
        max-width: 150rem;
        display: grid;
        grid-template-columns: repeat(3,1fr);
        grid-template-rows: 1fr;
        gap: 2rem;
        cursor: pointer;
        padding-top: 0.4rem;
        text-align: center;
    }

        .cards > div, .cards > a {
            background-color: white;
            border-radius: 1.2rem;
            padding: 1rem;
            box-shadow: 0px 0px 15px 2px rgba(0, 0, 0, .09);
            text-decoration: none;
            color: black;
            text-align: center;
            font-size: 1.5rem;
        }


    .options-card {
        display: flex;
        justify-content: center;
        flex-direction: column;
        gap: 4rem;
        font-size: 2rem;
        height: 100%;
    }


    .options-shift-card i {
        font-size: 2rem;
        padding: 0 7px;
    }

    .options-shift-card {
        font-size: 2rem;
    }

        .options-shift-card:hover {
            background-color: #f0f0f0;
            border: 0.5px solid #0000000f;
        }
</style>";

        #endregion
        #endregion

        #region Models

        /// <summary>
        /// Dropdown item for a report. The Id drives the flow, and IsRTL chooses between the two
        /// descriptions.
        /// </summary>
        public class PosReport
        {
            public int Id { get; set; }
            public string Description { get; set; } = string.Empty;
            public string ForeignDescription { get; set; } = string.Empty;
        }

        /// <summary>
        /// Dropdown item for a filter. The Id is sent to the server, and the Description is used as
        /// a dictionary key when shown.
        /// </summary>
        public class PosReportFilter
        {
            public int Id { get; set; }
            public string Description { get; set; } = string.Empty;
        }

        #endregion
    }
}
