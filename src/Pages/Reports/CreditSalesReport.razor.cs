/*
 * Builds the credit sales report page in C# rather than markup. The render tree wraps all page
 * content in a Perm component, which gets the screen code "CSR" and redirect settings. Perm's
 * child content lays out a PageTemplate with a breadcrumb header, a description line and a tab
 * strip. Visible text goes through Translate, which reads the dictionary prepared for ScreenCode
 * during initialization. LanguageHelper's right-to-left flag picks the home breadcrumb label and
 * the tab direction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Reports.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
namespace GaldaTra.Common.Pages.Reports
{
    [Authorize]
    [Route("/BO/CreditSalesReport")]
    [Layout(typeof(MainLayout))]
    public class CreditSalesReport : ComponentBase
    {
        /// <summary>
        /// Serves as the translation key for both the breadcrumb and the heading, so editing it
        /// changes what the dictionary lookup finds.
        /// </summary>
        private const string PageTitle = "Credit Sales Report";
        private const string PageUrl = "/BO/CreditSalesReport";

        [Inject]
        public LanguageHelper _languageHelper { get; set; } = default!;

        [Inject]
        public DictionaryService dictionaryService { get; set; } = default!;
        /// <summary>
        /// Numeric code used for dictionary lookups; it is separate from the "CSR" string handed to
        /// Perm.
        /// </summary>
        public int ScreenCode { get; set; } = 3410;

        public string Translate(string key)
            => dictionaryService.GetDictionaryValue(key, ScreenCode);

        protected override async Task OnInitializedAsync()
        {
            // Blazor renders once while this await is pending and again once it completes, so the
            // prepared dictionary reaches the page on that later render.
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The dictionary argument Perm passes in is ignored, so the fragment always yields the
            // full page via RenderPage.
            RenderFragment<Dictionary<string, string>> guardedContent = perms => RenderPage;

            // Sequence numbers are fixed literals per call site so Blazor's diff can match frames
            // between renders. They must stay constant but need not be contiguous, and they
            // continue into the nested render methods, which write into their own builders.
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "CSR");
            builder.AddAttribute(4, "ChildContent", guardedContent);
            builder.CloseComponent();
            // This markup and the style block sit outside Perm, so they are emitted whatever Perm
            // chooses to render.
            builder.AddMarkupContent(45, "\n\n\n");
            // Gives the active tab header a blue border.
            builder.AddMarkupContent(46, "<style>\n    .e-tab .e-tab-header .e-toolbar-item.e-active {\n        border: solid 2px #2699FB;\n    }\n</style>");
        }

        private void RenderPage(RenderTreeBuilder page)
        {
            page.OpenComponent<PageTemplate>(5);
            // Method groups are cast to RenderFragment, so PageTemplate calls each one into its
            // own builder when it renders that region.
            page.AddAttribute(6, "TopLeft", (RenderFragment)RenderHeader);
            page.AddAttribute(28, "BottomLeft", (RenderFragment)RenderDescription);
            page.AddAttribute(33, "ChildContent", (RenderFragment)RenderTabs);
            page.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder header)
        {
            header.OpenElement(7, "div");
            header.AddAttribute(8, "class", "d-flex flex-column gap-1");

            header.OpenComponent<SfBreadcrumb>(9);
            header.AddComponentParameter(10, "OverflowMode", BreadcrumbOverflowMode.None);
            header.AddAttribute(11, "ChildContent", (RenderFragment)(crumbs =>
            {
                crumbs.OpenComponent<BreadcrumbItems>(12);
                crumbs.AddAttribute(13, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<BreadcrumbItem>(14);
                    // In right-to-left mode a fixed label is used directly instead of going
                    // through Translate.
                    items.AddComponentParameter(15, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                    items.AddComponentParameter(16, "IconCss", "e-icons e-home");
                    items.AddComponentParameter(17, "Url", "/");
                    items.CloseComponent();
                    items.AddMarkupContent(18, "\n                        ");
                    items.OpenComponent<BreadcrumbItem>(19);
                    items.AddComponentParameter(20, "Text", Translate(PageTitle));
                    // The second crumb links back to this page's own route.
                    items.AddComponentParameter(21, "Url", PageUrl);
                    items.CloseComponent();
                }));
                crumbs.CloseComponent();
            }));
            header.CloseComponent();
            header.AddMarkupContent(22, "\n\n                ");

            header.OpenComponent<Title>(23);
            header.AddAttribute(24, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(25, "h1");
                title.AddAttribute(26, "class", "fw-bold");
                title.AddContent(27, Translate(PageTitle));
                title.CloseElement();
            }));
            header.CloseComponent();

            header.CloseElement();
        }

        private void RenderDescription(RenderTreeBuilder description)
        {
            description.OpenElement(29, "h3");
            description.AddAttribute(30, "class", "title");
            description.AddAttribute(31, "style", "font-weight: normal;");
            description.AddContent(32, Translate("The report lists sales made on credit, tracking outstanding balances and payment statuses."));
            description.CloseElement();
        }

        private void RenderTabs(RenderTreeBuilder tabs)
        {
            tabs.OpenComponent<SfTab>(34);
            // Tab layout direction follows the current language.
            tabs.AddComponentParameter(35, "EnableRtl", _languageHelper.IsRTL);
            tabs.AddAttribute(36, "ChildContent", (RenderFragment)(tabItems =>
            {
                tabItems.OpenComponent<TabItems>(37);
                tabItems.AddAttribute(38, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<TabItem>(39);
                    item.AddAttribute(40, "HeaderTemplate", (RenderFragment)(tabHeader =>
                    {
                        tabHeader.OpenElement(41, "b");
                        tabHeader.AddContent(42, Translate("Invoicing Profit Report"));
                        tabHeader.CloseElement();
                    }));
                    item.AddAttribute(43, "ContentTemplate", (RenderFragment)(tabContent =>
                    {
                        // The report component is opened with no parameters.
                        tabContent.OpenComponent<InvoicingProfitReport>(44);
                        tabContent.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                tabItems.CloseComponent();
            }));
            tabs.CloseComponent();
        }
    }
}
