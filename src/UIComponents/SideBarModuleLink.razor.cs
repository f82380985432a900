/*
 * Renders a sidebar link as an anchor holding an optional icon, optional text and any child
 * content. Its styling depends on whether an ancestor cascades IsCollapsed as true. Right-click
 * and blur are forwarded to the parent's callbacks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents;

public class SideBarModuleLink : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "tabindex", "1");
        // The class is built by concatenation: collapsed with Class "active" gives "link collapse
        // active". When expanded, SideBarClass is empty and a double space remains, which class
        // parsing ignores.
        builder.AddAttribute(2, "class", "link " + SideBarClass + " " + Class);
        builder.AddAttribute(3, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, OnMouseRightClick));
        // The browser menu is suppressed only when a right-click handler is bound, so links
        // without one keep the normal context menu.
        builder.AddEventPreventDefaultAttribute(4, "oncontextmenu", OnMouseRightClick.HasDelegate);
        builder.AddAttribute(5, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnBlur));
        builder.AddAttribute(6, "b-r0vph36hs2");
        // The icon and the text are each rendered only when non-empty, and ChildContent always
        // follows them.
        if (!string.IsNullOrEmpty(IconClass))
        {
            builder.OpenElement(7, "i");
            builder.AddAttribute(8, "class", IconClass);
            builder.AddAttribute(9, "b-r0vph36hs2");
            builder.CloseElement();
        }
        if (!string.IsNullOrEmpty(Text))
        {
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "link-text");
            builder.AddAttribute(12, "b-r0vph36hs2");
            builder.AddContent(13, Text);
            builder.CloseElement();
        }
        builder.AddContent(14, ChildContent);
        builder.CloseElement();
    }

    [CascadingParameter]
    public bool IsCollapsed { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public string Class { get; set; } = string.Empty;

    [Parameter]
    public string IconClass { get; set; } = string.Empty;

    [Parameter]
    public string Text { get; set; } = string.Empty;

    [Parameter]
    public EventCallback<MouseEventArgs> OnMouseRightClick { get; set; }
    /// <summary>
    /// OnBlur takes no event arguments; the focus event only triggers it.
    /// </summary>
    [Parameter]
    public EventCallback OnBlur { get; set; }

    public string SideBarClass
    {
        get
        {
            if (IsCollapsed)
                return "collapse";

            return "";
        }
    }
}
