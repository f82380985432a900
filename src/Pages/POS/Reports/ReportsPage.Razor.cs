/*
 * Renders the point-of-sale financial statements page as a hand-written render tree instead of
 * Razor markup. BuildRenderTree wraps the whole page in a Perm component and receives the
 * permission dictionary back through its templated ChildContent. BuildPage then lays out a
 * PageTemplate with a header, an optional history panel, an intro line and a two-tab SfTab. Each
 * tab hosts a PosReportsV2 that gets a report number, the permissions and the currency format
 * loaded in OnInitializedAsync. All visible text goes through Translate, so the screen dictionary
 * must be prepared before the text resolves.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.Services.AuthproviderServices;
using Syncfusion.Blazor.Data;
using GaldaTra.Common.ViewModels;
using PSC.Blazor.Components.BrowserDetect;
using Syncfusion.Blazor.Calendars;
using GaldaTra.Common.ViewModels.POS;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.Pages.PointofSales.Components;

namespace GaldaTra.Common.Pages.POS.Reports
{
    [Authorize]
    public class ReportsPage : ComponentBase
    {
        /// <summary>
        /// Screen number used for every dictionary lookup in Translate and for preparing that
        /// dictionary; it is separate from the string screen code handed to Perm.
        /// </summary>
        public int ScreenCode { get; set; } = 303;
        /// <summary>
        /// Starts as an empty instance, so the tab contents receive a non-null format before the
        /// currency fetch completes.
        /// </summary>
        public CompanyCurrencyView CurrencyFormat { get; set; } = new();

        [Inject] public SharedAuthService SharedAuthService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public DictionaryService dictionaryService { get; set; } = default!;

        [Inject] public PosLiveSalesService posLiveSalesService { get; set; } = default!;


        /// <summary>
        /// The English text itself is the lookup key, always looked up under ScreenCode.
        /// </summary>
        public string Translate(string key)
        {
            return dictionaryService.GetDictionaryValue(key, ScreenCode);
        }
        /// <summary>
        /// The dictionary is prepared first and the currency is fetched second. Blazor renders once
        /// when this method first awaits, so that first pass can run before either value is ready.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            CurrencyFormat = await posLiveSalesService.GetCompanyCurrrency();
        }

        /// <summary>
        /// Perm is the root element. The style block is a sibling after it, so it is emitted
        /// whatever Perm does with its child content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "BRJVZ");
            // Perm invokes this template with a permission dictionary, and the page body is built
            // from that dictionary on each render.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => pageBuilder => BuildPage(pageBuilder, perms)));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "<style>\n    .e-tab .e-tab-header .e-toolbar-item.e-active {\n        border: solid 2px #2699FB;\n    }\n</style>");
        }

        /// <summary>
        /// Each closure below captures perms and canViewHistory, so every region reflects the
        /// permissions passed in on that render.
        /// </summary>
        private void BuildPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            // Only the presence of the key is checked and its value is ignored. Without it the
            // top-right slot renders nothing.
            bool canViewHistory = perms.ContainsKey("VIEW HISTORY");

            builder.OpenComponent<PageTemplate>(0);
            builder.AddAttribute(1, "TopLeft", (RenderFragment)BuildHeader);
            builder.AddAttribute(2, "TopRight", (RenderFragment)(topRight =>
            {
                if (canViewHistory)
                {
                    topRight.OpenComponent<PosReportsRetrivalHistory>(0);
                    // Fixed set of report identifiers passed to the history component; the page
                    // does not interpret them.
                    topRight.AddComponentParameter(1, "ReportFilter", new int[] { 2, 3, 4, 5 });
                    topRight.CloseComponent();
                }
            }));
            builder.AddAttribute(3, "BottomLeft", (RenderFragment)(bottomLeft =>
            {
                bottomLeft.OpenElement(0, "h3");
                bottomLeft.AddAttribute(1, "class", "title");
                bottomLeft.AddAttribute(2, "style", "font-weight: normal;");
                bottomLeft.AddContent(3, Translate("The Point-of-Sales Financial Statements are accessible for viewing and downloading through the following options."));
                bottomLeft.CloseElement();
            }));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfTab>(0);
                content.AddComponentParameter(1, "EnableRtl", _languageHelper.IsRTL);
                content.AddAttribute(2, "ChildContent", (RenderFragment)(tab =>
                {
                    tab.OpenComponent<TabItems>(0);
                    tab.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
                    {
                        // Both tabs share the same perms and differ only in header key and report
                        // number (1 for "Z Report", 2 for "Invoice Details"). Sequence 0 and 1
                        // keep the two regions distinct.
                        BuildReportTab(items, 0, "Z Report", 1, perms);
                        BuildReportTab(items, 1, "Invoice Details", 2, perms);
                    }));
                    tab.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Stacks the breadcrumb above the page title inside one flex column.
        /// </summary>
        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-1");

            builder.OpenComponent<SfBreadcrumb>(2);
            builder.AddComponentParameter(3, "OverflowMode", BreadcrumbOverflowMode.None);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(breadcrumb =>
            {
                breadcrumb.OpenComponent<BreadcrumbItems>(0);
                breadcrumb.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<BreadcrumbItem>(0);
                    // Right-to-left mode uses a fixed string here instead of a dictionary lookup,
                    // so this label does not depend on ScreenCode.
                    items.AddComponentParameter(1, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                    items.AddComponentParameter(2, "IconCss", "e-icons e-home");
                    items.AddComponentParameter(3, "Url", "/");
                    items.CloseComponent();

                    items.OpenComponent<BreadcrumbItem>(4);
                    items.AddComponentParameter(5, "Text", Translate("POS Financial Statements"));
                    items.AddComponentParameter(6, "Url", "/BO/SalesSummaryReport");
                    items.CloseComponent();
                }));
                breadcrumb.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Title>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(0, "h1");
                title.AddAttribute(1, "class", "fw-bold");
                title.AddContent(2, Translate("Point-of-Sales Financial Statement"));
                title.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Builds one TabItem whose header and body are both lazy fragments. They run when the tab
        /// renders, not when this method runs.
        /// </summary>
        private void BuildReportTab(RenderTreeBuilder builder, int sequence, string header, int reportValue, Dictionary<string, string> perms)
        {
            // The region scopes the sequence numbers inside it. That lets each call reuse 0
            // through 3 without the two tabs colliding during diffing.
            builder.OpenRegion(sequence);
            builder.OpenComponent<TabItem>(0);
            builder.AddAttribute(1, "HeaderTemplate", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(0, "b");
                headerBuilder.AddContent(1, Translate(header));
                headerBuilder.CloseElement();
            }));
            // CurrencyFormat is read when this fragment renders. Once OnInitializedAsync assigns
            // it and the page re-renders, the report receives the fetched value.
            builder.AddAttribute(2, "ContentTemplate", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<PosReportsV2>(0);
                contentBuilder.AddComponentParameter(1, "SelectReportValue", reportValue);
                contentBuilder.AddComponentParameter(2, "Perms", perms);
                contentBuilder.AddComponentParameter(3, "CurrencyFormat", CurrencyFormat);
                contentBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
