/*
 * Renders a permission-gated cash handover page for one shift: a Syncfusion grid lists each
 * cashier's amounts and marks the cashiers already reconciled. On initialization it loads the
 * screen's translation dictionary. When the route gives a nonzero ShiftID, it then loads the
 * shift, report rows, reconciled pairs, currency format and header through the injected services.
 * The render tree is built by hand: BuildRenderTree wraps BuildPage in a Perm component, and
 * BuildPage calls helpers for the breadcrumbs, heading, grid settings and columns. The helpers are
 * told whether the permission set allows the sales amount columns. Double-clicking a row navigates
 * to a per-cashier detail route.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;
using ReportHeader = GaldaTra.Common.ViewModels.POS.ReportHeader;
using GaldaTra.Common.ViewModels.RequestViewModel;

namespace GaldaTra.Common.Pages.PointofSales
{
    /// <summary>
    /// The int route constraint binds the URL segment to ShiftID only when it parses as an integer,
    /// so a path such as /BO/ConcilReport/abc does not match this page.
    /// </summary>
    [Authorize]
    [Layout(typeof(GaldaTra.Common.Layouts.MainLayout))]
    [Route("/BO/ConcilReport/{ShiftID:int}")]
    public class ConcilReport : ComponentBase
    {
        [Parameter] public int ShiftID { get; set; }
        [Inject] public NavigationManager NavigationManager { get; set; }
        [Inject] public PosShiftService posShiftService { get; set; }
        [Inject] public ConcilReportService concilReportService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public Services.DictionaryService dictionaryService { get; set; }
        /// <summary>
        /// Stays null until GetConcilReport assigns it. BuildPage renders no body while it is null,
        /// and every amount column formats its value with its DecimalPlacesString.
        /// </summary>
        public CompanyCurrencyView CurrencyFormat { get; set; }
        public Dictionary<string, string> langDictionary { get; set; }

        public MetaData metaData { get; set; } = new MetaData();
        public PaginationParams pagination { get; set; } = new PaginationParams();
        public List<ConcilReportView> ConcilReportData { get; set; } = new List<ConcilReportView>();
        public SfGrid<ConcilReportView> Grid { get; set; } = new SfGrid<ConcilReportView>();
        /// <summary>
        /// Holds the (UserId, ShiftUserId) pairs counted as reconciled. Checkstatus scans this list
        /// once for every grid row rendered.
        /// </summary>
        public List<ReconciliationDone> ReconciliationDone { get; set; } = new List<ReconciliationDone>();
        public ReportHeader Header { get; set; } = new ReportHeader();
        public ShiftView Shift { get; set; } = new ShiftView();
        public ShiftView ShiftInfo { get; set; } = new ShiftView();
        /// <summary>
        /// Initial grid page size; 50 is one of the PageSizes options offered in BuildGridContent.
        /// </summary>
        public int pageSize { get; set; } = 50;
        public int ScreenCode { get; set; } = 244;

        public string NavgationUrl { get { return "/BO/AllConcilReport"; } }

        public string Translate(string key)
        {
            // GetValueOrDefault returns null for a missing key, so an untranslated key renders as
            // empty text rather than throwing. Every caller sits inside BuildPage, which waits for
            // CurrencyFormat, and CurrencyFormat is set only after the dictionary has loaded.
            return langDictionary.GetValueOrDefault(key);
        }

        protected override async Task OnInitializedAsync()
        {
            // The dictionary is loaded before any report data, so lookups have entries by the time
            // the page body first renders.
            langDictionary = await dictionaryService.GetScreenDictionaryAsync(244);
            // With ShiftID 0 nothing else is loaded: CurrencyFormat stays null, so only the style
            // block renders.
            if (ShiftID != 0)
            {
                ShiftInfo = await posShiftService.GetShift(ShiftID);
                await GetConcilReport();
            }
        }

        public async Task GetConcilReport()
        {
            // The five service calls run one after another. Blazor re-renders when
            // OnInitializedAsync completes, so the page body appears only once all results are in
            // place.
            var response = await concilReportService.GetConcilreport(ShiftID);
            var CheckId = await concilReportService.GetReconciliationUserId(ShiftID);
            CurrencyFormat = await concilReportService.GetCompanyCurrrency();
            Header = await concilReportService.GetHeaderInfo(ShiftID);
            Shift = await concilReportService.GetShift(ShiftID);
            // The null guards let AddRange work even if the lists were set to null. AddRange
            // appends, so calling this method a second time adds the fetched rows again on top of
            // the existing ones.
            if (ConcilReportData == null)
                ConcilReportData = new List<ConcilReportView>();
            if (ReconciliationDone == null)
                ReconciliationDone = new List<ReconciliationDone>();
            ConcilReportData.AddRange(response);
            ReconciliationDone.AddRange(CheckId);
        }

        public void GoToConcilReportUser(Syncfusion.Blazor.Grids.RecordDoubleClickEventArgs<ConcilReportView> recordClickEventArgs)
        {
            // The path is built from the double-clicked row. For example, UserId 7, ShiftID 12 and
            // row Id 3 give BO/ConcilReport/7/12/3. The path has no leading slash, so
            // NavigationManager resolves it against the app's base URI. forceLoad false keeps the
            // navigation client-side.
            NavigationManager.NavigateTo($"BO/ConcilReport/{recordClickEventArgs.RowData.UserId}/{this.ShiftID}/{recordClickEventArgs.RowData.Id}", forceLoad: false);
        }
        /// <summary>
        /// Returns true only when ReconciliationDone holds an entry matching both ids. A null
        /// UserId always gives false, whatever the list contains.
        /// </summary>
        public bool Checkstatus(int? UserId, int? ShiftUserId)
        {
            if (UserId == null)
            {
                return false;
            }


            // Both comparisons use lifted int? equality, so an entry whose ShiftUserId is null
            // matches a row whose ShiftUserId is also null. FindIndex scans linearly and returns
            // -1 when nothing matches.
            int currentIndex = ReconciliationDone.FindIndex(f => f.UserId == UserId && f.ShiftUserId == ShiftUserId);
            if (currentIndex < 0)
            {
                return false;
            }

            return true;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The Perm component receives the redirect settings and a screen code. Through
            // ChildContent it hands BuildPage the caller's permission dictionary.
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "IVVHU");
            // ChildContent is a RenderFragment of the permission dictionary, and BuildPage uses
            // that dictionary to choose which columns to show.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => page => BuildPage(page, perms)));
            builder.CloseComponent();
            // This markup sits outside Perm, so the style block is emitted whatever Perm renders.
            // Sequence numbers 157 and 158 are higher than every number used inside, which keeps
            // the frames in order for diffing.
            builder.AddMarkupContent(157, "\n\n\n");
            builder.AddMarkupContent(158, "<style>\n    .description-row {\n        display: flex;\n        justify-content: flex-end;\n        gap: 0.5rem;\n        padding: 5px;\n    }\n    \n    .description {\n        font-size: 1.4rem;\n        color: #606060;\n        text-align: right;\n    }\n    \n    .blue-button {\n        background-color: #2699FB;\n        color: white;\n        border: none;\n        font-size: 1.2rem;\n        padding: 0.8rem 0.8rem;\n        box-shadow: 0px 3px 6px #00000029;\n        border-radius: 0.6rem;\n        font-weight: bold;\n        text-decoration: none;\n    }\n\n        .blue-button:hover {\n            background-color: #0062b5;\n            color: white !important\n        }\n\n    .HeadingTitle {\n        font-weight: bold;\n        color: #606060;\n    }\n    \n    .title {\n        font-size: 1.6rem;\n        font-weight: bold;\n        color: #606060;\n    }\n\n    .database {\n        font-size: 1.6rem;\n        color: green;\n    }\n\n    .Currency-text {\n        font-weight: normal;\n        font-weight: normal;\n        font-size: 1.4rem;\n        margin: 0;\n    }\n</style>");
        }

        private void BuildPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            // Only the presence of the key matters, not its value. The flag is passed down to
            // BuildColumns to decide whether the four sales amount columns appear.
            bool viewSalesInsights = perms.ContainsKey("VIEW SALES INSIGHTS");
            // Every amount column reads CurrencyFormat, so the whole body is skipped until
            // GetConcilReport has set it.
            if (CurrencyFormat == null)
                return;

            builder.OpenElement(5, "section");
            builder.AddAttribute(6, "class", "d-flex flex-column gap-4");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex flex-column gap-1");
            // Relative URL for the last breadcrumb, pointing back at this same shift.
            string url = $"./ConcilReport/{ShiftID}";
            builder.OpenComponent<Syncfusion.Blazor.Navigations.SfBreadcrumb>(9);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItems>(11);
                items.AddAttribute(12, "ChildContent", (RenderFragment)(item => BuildBreadcrumbItems(item, url)));
                items.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(25, "\n\n                ");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", " d-flex justify-content-start gap-3");
            builder.OpenComponent<NavigationButton>(28);
            builder.AddComponentParameter(29, "Url", NavgationUrl);
            builder.CloseComponent();
            builder.AddMarkupContent(30, "\n\n                    ");
            builder.OpenElement(31, "div");
            BuildHeading(builder);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(55, "\n            \n\n            ");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", " d-flex justify-content-between");
            builder.OpenElement(58, "h5");
            builder.AddAttribute(59, "class", "title");
            // The notice is followed by the currency name in parentheses, for example "(USD)" when
            // CurrencyName is USD.
            builder.AddContent(60, Translate("Kindly be advised that the entirety of the amount is being presented in the local currency."));
            builder.AddContent(61, " (");
            builder.AddContent(62, CurrencyFormat.CurrencyName);
            builder.AddContent(63, ")");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(64, "\n\n            ");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "row-1");
            builder.OpenComponent<SfGrid<ConcilReportView>>(67);
            // The grid is bound to the same list instance that GetConcilReport fills with
            // AddRange.
            builder.AddComponentParameter(68, "DataSource", ConcilReportData);
            builder.AddComponentParameter(69, "AllowResizing", true);
            builder.AddComponentParameter(70, "Height", "100%");
            builder.AddComponentParameter(71, "AllowPaging", true);
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(grid => BuildGridContent(grid, viewSalesInsights)));
            // Replaces the initial Grid instance with the component actually rendered, once the
            // grid has been created.
            builder.AddComponentReferenceCapture(147, value => Grid = (SfGrid<ConcilReportView>)value);
            builder.CloseComponent();

            builder.AddMarkupContent(148, "\n                ");
            builder.OpenElement(149, "div");
            builder.AddAttribute(150, "class", "description-row ");
            builder.OpenElement(151, "h4");
            builder.AddAttribute(152, "class", "description");
            builder.OpenElement(153, "span");
            builder.AddAttribute(154, "style", "background-color: #FF4500; color: white; padding: 10px; border-radius: 5px; display: inline-block;");
            builder.AddMarkupContent(155, "<i class=\"fa fa-mouse-pointer\" aria-hidden=\"true\"></i>\n\n                            ");
            builder.AddContent(156, Translate("Double Click Entry To View More."));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void BuildBreadcrumbItems(RenderTreeBuilder builder, string url)
        {
            builder.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItem>(13);
            // For right-to-left languages the first breadcrumb uses a fixed Arabic label;
            // otherwise it shows "Home" rather than going through Translate.
            builder.AddComponentParameter(14, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
            builder.AddComponentParameter(15, "IconCss", "e-icons e-home");
            builder.AddComponentParameter(16, "Url", "/");
            builder.CloseComponent();
            builder.AddMarkupContent(17, "\n                        ");
            builder.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItem>(18);
            builder.AddComponentParameter(19, "Text", Translate("Cash Handover Dashboard"));
            builder.AddComponentParameter(20, "Url", "./BO/AllConcilReport");
            builder.CloseComponent();
            builder.AddMarkupContent(21, "\n                        ");
            builder.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItem>(22);
            builder.AddComponentParameter(23, "Text", Translate("Shift Cash Handover"));
            builder.AddComponentParameter(24, "Url", url);
            builder.CloseComponent();
        }

        private void BuildHeading(RenderTreeBuilder builder)
        {
            // Header is non-null from construction, so the fallback branch runs only when
            // GetHeaderInfo returns null. That branch shows a generic title and the shift sequence
            // name without the initiating user.
            if (Header != null)
            {
                builder.OpenElement(32, "h1");
                builder.AddAttribute(33, "class", "HeadingTitle");
                builder.AddContent(34, Translate("Shift Cash Handover"));
                builder.CloseElement();
                builder.AddMarkupContent(35, "\n                            ");
                builder.OpenElement(36, "h3");
                builder.AddAttribute(37, "class", "HeadingTitle");
                builder.AddContent(38, Translate("Shift"));
                builder.AddContent(39, " ");
                builder.AddContent(40, ShiftInfo.SequenceName);
                builder.AddContent(41, " - ");
                builder.AddContent(42, Translate("Intiated By:"));
                builder.AddContent(43, " ");
                builder.AddContent(44, Header.PrintedByUserName);
                builder.AddContent(45, " (");
                builder.AddContent(46, Header.PrintedBy);
                builder.AddContent(47, ")");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(48, "h1");
                builder.AddAttribute(49, "class", "HeadingTitle");
                builder.AddContent(50, Translate("Cash Handover"));
                builder.CloseElement();
                builder.AddMarkupContent(51, "\n                            ");
                builder.OpenElement(52, "h3");
                builder.AddAttribute(53, "class", "HeadingTitle");
                builder.AddContent(54, ShiftInfo.SequenceName);
                builder.CloseElement();
            }
        }

        private void BuildGridContent(RenderTreeBuilder builder, bool viewSalesInsights)
        {
            builder.OpenComponent<GridEvents<ConcilReportView>>(73);
            // Creating the callback with this as receiver makes the component re-render after
            // GoToConcilReportUser runs.
            builder.AddComponentParameter(74, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<ConcilReportView>>(this, GoToConcilReportUser));
            builder.CloseComponent();
            builder.AddMarkupContent(75, "\n                    ");

            builder.OpenComponent<GridEditSettings>(76);
            builder.AddComponentParameter(77, "AllowEditing", false);
            builder.AddComponentParameter(78, "AllowDeleting", false);
            builder.AddAttribute(79, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridFilterSettings>(80);
                settings.AddComponentParameter(81, "Type", Syncfusion.Blazor.Grids.FilterType.Excel);
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(82, "\n                    ");

            builder.OpenComponent<GridPageSettings>(83);
            // PageSizes is a set of strings, and "All" lets the user show every row on one page.
            builder.AddComponentParameter(84, "PageSizes", new string[] { "15", "20", "50", "70", "90", "All" });
            builder.AddComponentParameter(85, "PageSize", pageSize);
            builder.CloseComponent();
            builder.AddMarkupContent(86, "\n                    ");

            builder.OpenComponent<GridColumns>(87);
            builder.AddAttribute(88, "ChildContent", (RenderFragment)(columns => BuildColumns(columns, viewSalesInsights)));
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder, bool viewSalesInsights)
        {
            builder.OpenComponent<GridColumn>(89);
            builder.AddComponentParameter(90, "Field", "UserId");
            builder.AddComponentParameter(91, "IsPrimaryKey", true);
            builder.AddComponentParameter(92, "HeaderText", Translate("Cashier Id"));
            builder.CloseComponent();
            builder.AddMarkupContent(93, "\n                        \n                         ");

            builder.OpenComponent<GridColumn>(94);
            builder.AddComponentParameter(95, "Field", "UserName");
            builder.AddComponentParameter(96, "HeaderText", Translate("Cashier Name"));
            builder.CloseComponent();
            builder.AddMarkupContent(97, "\n                        \n                        ");

            // The opening balance column is always shown. The Cash, FX, Discount and Returns
            // columns appear only when viewSalesInsights is true.
            AddAmountColumn(builder, 98, "OpeningBalance", "Opening Balance", row => row.OpeningBalance.ToString(CurrencyFormat.DecimalPlacesString));

            if (viewSalesInsights)
            {
                AddAmountColumn(builder, 106, "Cash", "Cash Sales Amount", row => row.Cash.ToString(CurrencyFormat.DecimalPlacesString));
                builder.AddMarkupContent(114, "\n                            ");
                AddAmountColumn(builder, 115, "FX", "FX Amount", row => row.FX.ToString(CurrencyFormat.DecimalPlacesString));
                builder.AddMarkupContent(123, "\n                            ");
                AddAmountColumn(builder, 124, "Discount", "Discount Amount", row => row.Discount.ToString(CurrencyFormat.DecimalPlacesString));
                builder.AddMarkupContent(132, "\n                            ");
                AddAmountColumn(builder, 133, "Returns", "Returns Amount", row => row.Returns.ToString(CurrencyFormat.DecimalPlacesString));
            }

            builder.OpenComponent<GridColumn>(141);
            builder.AddComponentParameter(142, "HeaderText", Translate("Reconciled?"));
            builder.AddComponentParameter(143, "Width", "150");
            builder.AddComponentParameter(144, "TextAlign", TextAlign.Justify);
            // The template renders an icon only for reconciled rows; other rows get an empty cell.
            // The column has no Field, so its content comes from the template alone.
            builder.AddAttribute(145, "Template", (RenderFragment<object>)(context => cell =>
            {
                var row = context as ConcilReportView;
                // The row's UserShiftId is matched against the ShiftUserId stored in
                // ReconciliationDone.
                if (Checkstatus(row.UserId, row.UserShiftId))
                {
                    cell.AddMarkupContent(146, "<div style=\"text-align:center\"><i class=\"fa-solid fa-database database\"></i></div>");
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each call uses eight sequence numbers, from sequence to sequence + 7. For example,
        /// opening balance at 98 uses 98 to 105 and cash starts at 106. Callers must leave that gap
        /// so that sequence numbers do not collide within the column list.
        /// </summary>
        private void AddAmountColumn(RenderTreeBuilder builder, int sequence, string field, string headerKey, Func<ConcilReportView, string> formatAmount)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddComponentParameter(sequence + 1, "Field", field);
            builder.AddComponentParameter(sequence + 2, "TextAlign", TextAlign.Justify);
            builder.AddComponentParameter(sequence + 3, "HeaderText", Translate(headerKey));
            builder.AddAttribute(sequence + 4, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The grid passes each record as object. The as cast recovers the row, and
                // formatAmount turns it into text using the company's decimal-places format.
                var row = context as ConcilReportView;
                cell.OpenElement(sequence + 5, "h4");
                cell.AddAttribute(sequence + 6, "class", "Currency-text");
                cell.AddContent(sequence + 7, formatAmount(row));
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

}
