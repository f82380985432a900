/*
 * Renders the users administration page: a PageTemplate with a home-and-Users breadcrumb and a
 * two-tab SfTab, one tab holding the User component and the other UsersMachine. Labels and tab
 * direction switch on the injected LanguageHelper's IsRTL flag, and a style block appended after
 * the template restyles the active tab header.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;

namespace GaldaTra.Common.Pages.Administration.Users
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Users")]
    public class UsersPage : ComponentBase
    {
        /// <summary>
        /// IsRTL is read during rendering, so labels and the tab's direction follow whatever value
        /// it has the next time this component renders.
        /// </summary>
        [Inject] private LanguageHelper _languageHelper { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTemplate>(0);
            builder.AddComponentParameter(1, "BodyPadding", "1rem");
            builder.AddAttribute(2, "TopLeft", (RenderFragment)(topLeft =>
            {
                topLeft.OpenComponent<SfBreadcrumb>(3);
                topLeft.AddAttribute(4, "ChildContent", (RenderFragment)(breadcrumb =>
                {
                    breadcrumb.OpenComponent<BreadcrumbItems>(5);
                    breadcrumb.AddAttribute(6, "ChildContent", (RenderFragment)(items =>
                    {
                        items.OpenComponent<BreadcrumbItem>(7);
                        // The home crumb shows only an icon and links to the site root. The Users
                        // crumb has no Url and serves as a plain label.
                        items.AddComponentParameter(8, "IconCss", "e-icons e-home");
                        items.AddComponentParameter(9, "Url", "/");
                        items.CloseComponent();
                        items.AddMarkupContent(10, "\n                ");
                        items.OpenComponent<BreadcrumbItem>(11);
                        // Right-to-left languages get the fixed Arabic label and all others the
                        // English one; no dictionary lookup is used on this page.
                        items.AddComponentParameter(12, "Text", _languageHelper.IsRTL ? "المستخدمون" : "Users");
                        items.CloseComponent();
                    }));
                    breadcrumb.CloseComponent();
                }));
                topLeft.CloseComponent();
            }));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfTab>(14);
                // This keeps the tab strip's direction in line with the direction used for the
                // labels.
                content.AddComponentParameter(15, "EnableRtl", _languageHelper.IsRTL);
                content.AddAttribute(16, "ChildContent", (RenderFragment)(tab =>
                {
                    tab.OpenComponent<TabItems>(17);
                    tab.AddAttribute(18, "ChildContent", (RenderFragment)(items =>
                    {
                        items.OpenComponent<TabItem>(19);
                        items.AddAttribute(20, "HeaderTemplate", (RenderFragment)(header =>
                        {
                            header.OpenElement(21, "b");
                            header.AddContent(22, _languageHelper.IsRTL ? "مستخدمي النظام" : "System Users");
                            header.CloseElement();
                        }));
                        items.AddAttribute(23, "ContentTemplate", (RenderFragment)(body =>
                        {
                            // Neither tab body receives parameters from this page.
                            body.OpenComponent<User>(24);
                            body.CloseComponent();
                        }));
                        items.CloseComponent();
                        items.AddMarkupContent(25, "\n                ");
                        items.OpenComponent<TabItem>(26);
                        items.AddAttribute(27, "HeaderTemplate", (RenderFragment)(header =>
                        {
                            header.OpenElement(28, "b");
                            header.AddContent(29, _languageHelper.IsRTL ? "اجهزة المستخدمين" : "Users Machines");
                            header.CloseElement();
                        }));
                        items.AddAttribute(30, "ContentTemplate", (RenderFragment)(body =>
                        {
                            body.OpenComponent<UsersMachine>(31);
                            body.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    tab.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(32, "\n\n");
            // The rule is emitted as raw markup after the template. Because a style element
            // applies to the whole document, it gives every active SfTab header a 2px border while
            // this page is shown, not only the tabs here.
            builder.AddMarkupContent(33, "<style>\n    .e-tab .e-tab-header .e-toolbar-item.e-active {\n        border: solid 2px #2699FB;\n    }\n</style>");
        }
    }
}
