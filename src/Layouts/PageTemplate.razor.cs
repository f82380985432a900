/*
 * Renders a reusable page frame: a header with a top row of left, centre and right slots, an
 * optional bottom row, optional extra header content and an optional tab strip, followed by a body
 * that shows the child content beside an optional side bar. The left slot falls back to a
 * breadcrumb when no fragment is given. The selected tab is held in ActiveTab, set to the first
 * tab on initialization, changed by clicking a tab, and cascaded as a string around the body so
 * child content can show the matching section. Body padding comes from BodyPadding, or 1rem when
 * that is empty.
 */
#pragma warning disable BL0005

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Navigations;
using System.Collections.Generic;
using System.Linq;

namespace GaldaTra.Common.Layouts
{
    public class PageTemplate : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public RenderFragment? HeaderChildContent { get; set; }
        [Parameter] public RenderFragment? BottomLeft { get; set; }
        [Parameter] public RenderFragment? BottomRight { get; set; }
        [Parameter] public RenderFragment? TopLeft { get; set; }
        [Parameter] public RenderFragment? TopCenter { get; set; }
        [Parameter] public RenderFragment? OppOfTabs { get; set; }
        [Parameter] public RenderFragment? TopRight { get; set; }
        [Parameter] public RenderFragment? SideBar { get; set; }
        [Parameter] public bool RenderBottomRow { get; set; } = true;
        /// <summary>
        /// Tab labels also serve as their identifiers, so two equal labels would both be
        /// highlighted when either one is selected.
        /// </summary>
        [Parameter] public List<string> Tabs { get; set; } = [];
        /// <summary>
        /// Stays empty when there are no tabs, and that empty string is what gets cascaded to the
        /// body.
        /// </summary>
        private string ActiveTab { get; set; } = string.Empty;
        [Parameter] public string? BodyPadding { get; set; } 
        /// <summary>
        /// For example, BodyPadding "0 2rem" gives "padding:0 2rem", and a null or empty value
        /// gives "padding:1rem".
        /// </summary>
        private string Padding
        {
            get
            {
                if (!string.IsNullOrEmpty(BodyPadding)) return $"padding:{BodyPadding}";
                return "padding:1rem";
            }
        }

        /// <summary>
        /// This runs once per component instance, so if Tabs is replaced later, ActiveTab keeps its
        /// earlier value.
        /// </summary>
        protected override void OnInitialized()
        {
            if (Tabs.Any()) ActiveTab = Tabs.First();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // <div class="page-container">
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "page-container");
            // <div class="header">
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "header");
            // <div class="d-flex align-items-center">
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "d-flex align-items-center");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "d-flex justify-content-start");
            __builder.AddAttribute(8, "style", "width:100%");
            // Without a TopLeft fragment, the slot shows a breadcrumb with overflow handling
            // turned off.
            if (TopLeft is null)
            {
                // <SfBreadcrumb OverflowMode="BreadcrumbOverflowMode.None" />
                __builder.OpenComponent(9, typeof(SfBreadcrumb));
                __builder.AddAttribute(10, "OverflowMode", RuntimeHelpers.TypeCheck<BreadcrumbOverflowMode>(BreadcrumbOverflowMode.None));
                __builder.CloseComponent();
            }
            else
            {
                __builder.AddContent(11, TopLeft);
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(12, "\n            ");
            __builder.OpenElement(13, "div");
            __builder.AddAttribute(14, "class", "d-flex justify-content-center");
            __builder.AddAttribute(15, "style", "width:100%");
            __builder.AddContent(16, TopCenter);
            __builder.CloseElement();
            __builder.AddMarkupContent(17, "\n            ");
            __builder.OpenElement(18, "div");
            __builder.AddAttribute(19, "class", "d-flex justify-content-end");
            __builder.AddAttribute(20, "style", "width:100%");
            __builder.AddContent(21, TopRight);
            __builder.CloseElement();
            __builder.CloseElement();

            // The row appears only when it is enabled and at least one side has content. For
            // example, with BottomLeft null and BottomRight set, the row renders with an empty
            // left group.
            if (RenderBottomRow && (BottomLeft is not null || BottomRight is not null))
            {
                __builder.OpenElement(22, "div");
                __builder.AddAttribute(23, "class", "d-flex align-items-center justify-content-between");
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "d-flex align-items-center gap-2");
                __builder.AddContent(26, BottomLeft);
                __builder.CloseElement();
                __builder.AddMarkupContent(27, "\n                ");
                __builder.OpenElement(28, "div");
                __builder.AddAttribute(29, "class", "d-flex align-items-center gap-2");
                __builder.AddContent(30, BottomRight);
                __builder.CloseElement();
                __builder.CloseElement();
            }

            if (HeaderChildContent is not null)
            {
                __builder.OpenElement(31, "div");
                __builder.AddAttribute(32, "style", "width: 100%;");
                __builder.AddContent(33, HeaderChildContent);
                __builder.CloseElement();
            }

            if (Tabs.Any())
            {
                // <div class="page-tabs-container">
                __builder.OpenElement(34, "div");
                __builder.AddAttribute(35, "class", "page-tabs-container");
                __builder.OpenElement(36, "div");
                __builder.AddAttribute(37, "class", "page-tabs");
                // Each tab reuses the same sequence numbers and has no key, so the renderer
                // matches tabs by their position in the list.
                foreach (var tab in Tabs)
                {
                    __builder.OpenElement(38, "div");
                    __builder.AddAttribute(39, "class", "tab " + (ActiveTab.Equals(tab) ? "active" : ""));
                    // Each iteration captures its own tab variable, so every click selects its own
                    // label; the callback re-renders the template, and the new ActiveTab is
                    // cascaded to the body.
                    __builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ActiveTab = tab));
                    __builder.AddContent(41, tab);
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(42, "\n                ");
                __builder.OpenElement(43, "div");
                __builder.AddAttribute(44, "class", "d-flex align-items-center gap-1");
                __builder.AddAttribute(45, "style", "margin-bottom:5px");
                __builder.AddContent(46, OppOfTabs);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(47, "\n    ");

            // <div class="page-template-body">
            __builder.OpenElement(48, "div");
            __builder.AddAttribute(49, "class", "page-template-body");
            // <CascadingValue TValue="string" Value="@ActiveTab">
            __builder.OpenComponent<CascadingValue<string>>(50);
            // Children read the current tab through a cascading string parameter and are
            // re-rendered when it changes.
            __builder.AddAttribute(51, "Value", ActiveTab);
            __builder.AddAttribute(52, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(53, "div");
                __builder2.AddAttribute(54, "class", "child-content");
                __builder2.AddAttribute(55, "style", Padding);
                __builder2.AddContent(56, ChildContent);
                __builder2.CloseElement();
                // The side bar sits inside the cascade too, so it can also react to the active
                // tab.
                if (SideBar is not null)
                {
                    __builder2.OpenElement(57, "div");
                    __builder2.AddAttribute(58, "class", "side-bar");
                    __builder2.AddContent(59, SideBar);
                    __builder2.CloseElement();
                }
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(60, "\n\n");
            // The style block is emitted with every render and removes padding from elements with
            // the body class while this template is on the page.
            __builder.AddMarkupContent(61, "<style>\n    .body {\n        padding: 0 !important;\n    }\n</style>");
        }
    }
}
