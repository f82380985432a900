/*
 * Renders a collapsible menu entry: a clickable link row with an optional icon, optional text and
 * a chevron, followed by a panel that holds ChildContent. Clicking the link runs Toggle, which
 * flips SubMenuCollapsed. While the cascaded IsCollapsed flag is true, Toggle first calls the
 * injected sidebar service with false, and SideBarClass adds "collapse" to the link's classes.
 * Right-click and blur events go straight to the caller's callbacks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.Services.BillingServices;

namespace GaldaTra.Common.UIComponents;

public class Accordion :ComponentBase
{
    [CascadingParameter] public bool IsCollapsed { get; set; }


    [Parameter] public string Class { get; set; } = string.Empty;
    [Parameter] public string Href { get; set; } = string.Empty;
    [Parameter] public string IconClass { get; set; } = string.Empty;
    [Parameter] public string Text { get; set; } = string.Empty;

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Parameter] public EventCallback<MouseEventArgs> OnMouseRightClick { get; set; }
    [Parameter] public EventCallback OnBlur { get; set; }

    /// <summary>
    /// Starts true, so the panel stays hidden until the first click. Toggle then writes it locally.
    /// </summary>
    [Parameter] public bool SubMenuCollapsed { get; set; } = true;
    [Inject] public SidebarService sidebarService { get; set; }
    /// <summary>
    /// Gives "collapse" while IsCollapsed is true and an empty string otherwise. It sits between
    /// "link" and Class in the link's class list.
    /// </summary>
    public string SideBarClass
    {
        get
        {
            if (IsCollapsed == false)
            {
                return "";
            }
            return "collapse";
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per call site so the renderer can diff frames. The icon and
        // text branches keep their own numbers whether or not they render.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "collapsable");

        builder.OpenElement(2, "a");
        builder.AddAttribute(3, "tabindex", "1");
        builder.AddAttribute(4, "class", "link " + SideBarClass + " " + Class);
        // The callback is created with this component as its receiver, so after Toggle runs the
        // component re-renders and the chevron and panel show the new state.
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
        builder.AddAttribute(6, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, OnMouseRightClick));
        // The browser's context menu is suppressed only when a right-click handler is supplied, so
        // without one the normal menu still appears.
        builder.AddEventPreventDefaultAttribute(7, "oncontextmenu", OnMouseRightClick.HasDelegate);
        builder.AddAttribute(8, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnBlur));

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex align-items-center gap-2");
        if (!string.IsNullOrEmpty(IconClass))
        {
            builder.OpenElement(11, "i");
            builder.AddAttribute(12, "class", IconClass);
            builder.CloseElement();
        }
        if (!string.IsNullOrEmpty(Text))
        {
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "link-text");
            builder.AddContent(15, Text);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(16, "i");
        // Shows a down chevron while the panel is hidden and an up chevron while it is open.
        builder.AddAttribute(17, "class", SubMenuCollapsed ? "fa-solid fa-chevron-down" : "fa-solid fa-chevron-up");
        builder.AddAttribute(18, "style", "font-size: 1.5rem;");
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(19, "div");
        // For example, SubMenuCollapsed false gives "slide-down show", and true gives "slide-down
        // " with no show class.
        builder.AddAttribute(20, "class", "slide-down " + (SubMenuCollapsed ? "" : "show"));
        builder.AddAttribute(21, "style", "background: var(--sn-primary-faded-20); padding: 4px 25px;");
        builder.AddContent(22, ChildContent);
        builder.CloseElement();

        builder.CloseElement();
    }

    private void Toggle()
    {
        // Expanding a submenu while the sidebar is collapsed first asks the sidebar service to
        // uncollapse it. This happens before the submenu flag flips.
        if (IsCollapsed)
        {
            sidebarService.ChangeSidebarCollapse(false);
        }

        SubMenuCollapsed = !SubMenuCollapsed;
    }
}
