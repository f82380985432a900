/*
 * Sales report page with a breadcrumb, a title, a description and five report tabs, all inside a
 * permission-gated page template. OnInitializedAsync loads the screen's translation dictionary and
 * then the company currency format. Blazor renders once while that method is still awaiting and
 * again after it completes, so the first render uses whatever the dictionary and CurrencyFormat
 * hold at that moment. Perm hands its child content a dictionary of permission keys. That
 * dictionary decides whether the retrieval history panel appears, and it is passed down to the
 * basic, X, Z and cash handover tabs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;
using GaldaTra.Common.Pages.PointofSales.Reports;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Route("/BO/SalesReport")]
    [Layout(typeof(MainLayout))]
    public class InvoiceReportsPage : ComponentBase
    {
        [Inject]
        public SharedAuthService SharedAuthService { get; set; }
        /// <summary>
        /// Starts as an empty object so the first render passes a non-null value to PosReportsV2.
        /// OnInitializedAsync replaces it with the loaded format rather than filling it in.
        /// </summary>
        public CompanyCurrencyView CurrencyFormat { get; set; } = new();

        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }

        /// <summary>
        /// Every label on the page goes through this lookup scoped to ScreenCode, except the
        /// right-to-left Home breadcrumb text.
        /// </summary>
        public string Translate(string key)
        {
            return dictionaryService.GetDictionaryValue(key, ScreenCode);
        }

        /// <summary>
        /// The same value is used to prepare the dictionary and to read from it, so changing it
        /// switches both together.
        /// </summary>
        public int ScreenCode { get; set; } = 303;

        [Inject]
        public PosLiveSalesService posLiveSalesService { get; set; } = null!;
       
        /// <summary>
        /// Both calls are awaited one after the other, so the currency request starts only after
        /// the dictionary is prepared.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            CurrencyFormat = await posLiveSalesService.GetCompanyCurrrency();
        }

        /// <summary>
        /// Each sequence number is fixed to its source position, including those inside nested
        /// fragments. The renderer's diffing matches frames by these numbers, so a new frame needs
        /// its own constant number rather than a value computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Perm wraps the whole page and gets Redirect true with "/" as the redirect route. The
            // style block at the end sits outside it.
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "EEPGO");
            // The child content is a template: Perm supplies the permission dictionary, and the
            // code tests only for the presence of keys, never their values.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content =>
            {
                // Computed once per render of the child content and captured by the TopRight
                // fragment below.
                bool viewHistory = perms.ContainsKey("VIEW HISTORY");
                content.OpenComponent<PageTemplate>(5);
                content.AddAttribute(6, "TopLeft", (RenderFragment)(topLeft =>
                {
                    topLeft.OpenElement(7, "div");
                    topLeft.AddAttribute(8, "class", "d-flex flex-column gap-1");
                    topLeft.OpenComponent<SfBreadcrumb>(9);
                    topLeft.AddAttribute(10, "ChildContent", (RenderFragment)(breadcrumb =>
                    {
                        breadcrumb.OpenComponent<BreadcrumbItems>(11);
                        breadcrumb.AddAttribute(12, "ChildContent", (RenderFragment)(items =>
                        {
                            items.OpenComponent<BreadcrumbItem>(13);
                            // In right-to-left mode a fixed literal is used instead of Translate,
                            // so this label does not come from the screen dictionary.
                            items.AddComponentParameter(14, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                            items.AddComponentParameter(15, "IconCss", "e-icons e-home");
                            items.AddComponentParameter(16, "Url", "/");
                            items.CloseComponent();
                            items.OpenComponent<BreadcrumbItem>(17);
                            // The second crumb links back to this page's own route.
                            items.AddComponentParameter(18, "Text", Translate("Sales Report"));
                            items.AddComponentParameter(19, "Url", "/BO/SalesReport");
                            items.CloseComponent();
                        }));
                        breadcrumb.CloseComponent();
                    }));
                    topLeft.CloseComponent();
                    topLeft.OpenComponent<Title>(20);
                    topLeft.AddAttribute(21, "ChildContent", (RenderFragment)(title =>
                    {
                        title.OpenElement(22, "h1");
                        title.AddAttribute(23, "class", "fw-bold");
                        title.AddContent(24, Translate("POS Sales Report"));
                        title.CloseElement();
                    }));
                    topLeft.CloseComponent();
                    topLeft.CloseElement();
                }));
                content.AddAttribute(25, "TopRight", (RenderFragment)(topRight =>
                {
                    // Without the "VIEW HISTORY" key the TopRight slot stays empty.
                    if (viewHistory)
                    {
                        topRight.OpenComponent<PosReportsRetrivalHistory>(26);
                        topRight.AddComponentParameter(27, "ReportFilter", new int[0]);
                        topRight.CloseComponent();
                    }
                }));
                content.AddAttribute(28, "BottomLeft", (RenderFragment)(bottomLeft =>
                {
                    bottomLeft.OpenElement(29, "h3");
                    bottomLeft.AddAttribute(30, "class", "title");
                    bottomLeft.AddAttribute(31, "style", "font-weight: normal;");
                    bottomLeft.AddContent(32, Translate("This page enables to view and download the sales reports, categorized by shifts and the associated shift users."));
                    bottomLeft.CloseElement();
                }));
                content.AddAttribute(33, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<SfTab>(34);
                    // The tab strip follows the language direction, so its headers mirror in
                    // right-to-left mode.
                    body.AddComponentParameter(35, "EnableRtl", _languageHelper.IsRTL);
                    body.AddAttribute(36, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<TabItems>(37);
                        tab.AddAttribute(38, "ChildContent", (RenderFragment)(tabItems =>
                        {
                            tabItems.OpenComponent<TabItem>(39);
                            tabItems.AddAttribute(40, "HeaderTemplate", (RenderFragment)(header =>
                            {
                                header.OpenElement(41, "b");
                                header.AddContent(42, Translate("Invoice Details (Basic)"));
                                header.CloseElement();
                            }));
                            tabItems.AddAttribute(43, "ContentTemplate", (RenderFragment)(tabContent =>
                            {
                                // This is the only tab that gets CurrencyFormat. It receives the
                                // value current at each render, so after the currency loads and
                                // the page re-renders it gets the loaded format instead of the
                                // empty one.
                                tabContent.OpenComponent<PosReportsV2>(44);
                                tabContent.AddComponentParameter(45, "SelectReportValue", 2);
                                tabContent.AddComponentParameter(46, "Perms", perms);
                                tabContent.AddComponentParameter(47, "CurrencyFormat", CurrencyFormat);
                                tabContent.CloseComponent();
                            }));
                            tabItems.CloseComponent();

                            tabItems.OpenComponent<TabItem>(48);
                            tabItems.AddAttribute(49, "HeaderTemplate", (RenderFragment)(header =>
                            {
                                header.OpenElement(50, "b");
                                header.AddContent(51, Translate("Invoice Details (Advanced)"));
                                header.CloseElement();
                            }));
                            tabItems.AddAttribute(52, "ContentTemplate", (RenderFragment)(tabContent =>
                            {
                                // The advanced tab receives no parameters, so neither the
                                // permission dictionary nor the currency format reaches it from
                                // here.
                                tabContent.OpenComponent<PosSalesReport>(53);
                                tabContent.CloseComponent();
                            }));
                            tabItems.CloseComponent();

                            tabItems.OpenComponent<TabItem>(54);
                            tabItems.AddAttribute(55, "HeaderTemplate", (RenderFragment)(header =>
                            {
                                header.OpenElement(56, "b");
                                header.AddContent(57, Translate("X Report"));
                                header.CloseElement();
                            }));
                            tabItems.AddAttribute(58, "ContentTemplate", (RenderFragment)(tabContent =>
                            {
                                // The X, Z and cash handover tabs all get the same permission
                                // dictionary that Perm supplied.
                                tabContent.OpenComponent<XReports>(59);
                                tabContent.AddComponentParameter(60, "Perms", perms);
                                tabContent.CloseComponent();
                            }));
                            tabItems.CloseComponent();

                            tabItems.OpenComponent<TabItem>(61);
                            tabItems.AddAttribute(62, "HeaderTemplate", (RenderFragment)(header =>
                            {
                                header.OpenElement(63, "b");
                                header.AddContent(64, Translate("Z Report"));
                                header.CloseElement();
                            }));
                            tabItems.AddAttribute(65, "ContentTemplate", (RenderFragment)(tabContent =>
                            {
                                tabContent.OpenComponent<ZReports>(66);
                                tabContent.AddComponentParameter(67, "Perms", perms);
                                tabContent.CloseComponent();
                            }));
                            tabItems.CloseComponent();

                            tabItems.OpenComponent<TabItem>(68);
                            tabItems.AddAttribute(69, "HeaderTemplate", (RenderFragment)(header =>
                            {
                                header.OpenElement(70, "b");
                                header.AddContent(71, Translate("Cash Handover"));
                                header.CloseElement();
                            }));
                            tabItems.AddAttribute(72, "ContentTemplate", (RenderFragment)(tabContent =>
                            {
                                // The "Cash Handover" header maps to UserReconcilationReport.
                                tabContent.OpenComponent<UserReconcilationReport>(73);
                                tabContent.AddComponentParameter(74, "Perms", perms);
                                tabContent.CloseComponent();
                            }));
                            tabItems.CloseComponent();
                        }));
                        tab.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            // This is emitted as a sibling after Perm closes, so the rule is present regardless of
            // what Perm shows. Because a style element applies to the whole document, it borders
            // the active header of every Syncfusion tab strip while this page is rendered.
            builder.AddMarkupContent(75, "<style>\n    .e-tab .e-tab-header .e-toolbar-item.e-active {\n        border: solid 2px #2699FB;\n    }\n</style>");
        }
    }
}
