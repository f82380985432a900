/*
 * Renders an anchor to Href whose class list joins "link", then "collapse" when the cascaded
 * IsCollapsed is true, then Class. The icon and the text span each appear only when their string
 * is non-empty, so a link can show an icon only or text only.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents;

/// <summary>
/// Sidebar link to a page: an optional icon and text inside an anchor to Href, styled like
/// SideBarModuleLink.
/// </summary>
public class Link : ComponentBase
{
    [CascadingParameter]
    public bool IsCollapsed { get; set; }

    [Parameter]
    public string Class { get; set; } = string.Empty;

    [Parameter]
    public string IconClass { get; set; } = string.Empty;

    [Parameter]
    public string Text { get; set; } = string.Empty;

    [Parameter]
    public string Href { get; set; } = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", Href);
        // With IsCollapsed false and Class empty, this gives "link" followed by extra spaces,
        // which the class attribute ignores.
        builder.AddAttribute(2, "class", "link " + (IsCollapsed ? "collapse" : "") + " " + Class);
        if (!string.IsNullOrEmpty(IconClass))
        {
            builder.OpenElement(3, "i");
            builder.AddAttribute(4, "class", IconClass);
            builder.CloseElement();
        }
        if (!string.IsNullOrEmpty(Text))
        {
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "link-text");
            builder.AddContent(7, Text);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
