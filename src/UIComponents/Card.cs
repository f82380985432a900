/*
 * Renders a div with class "sn-card" plus Class, puts ChildContent inside, and forwards clicks to
 * OnClick. The inline style is built from the optional Width, Height and Padding parameters. Each
 * one adds a single declaration only when it is non-empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents;

public class Card : ComponentBase
{
    [Parameter] public string Width { get; set; } = string.Empty;
    [Parameter] public string Height { get; set; } = string.Empty;
    [Parameter] public string Padding { get; set; } = string.Empty;
    [Parameter]  public string Class { get; set; } = string.Empty;

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Parameter] public EventCallback OnClick { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sn-card " + Class);
        // For example, Width "10rem", empty Height and Padding "4px" give "Width:10rem;
        // Padding:4px;", with two spaces where the height slot is empty.
        builder.AddAttribute(2, "style", WidthStyle + " " + heightStyle + " " + PaddingStyle);
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }

    string heightStyle
    {
        get
        {
            // Null and empty both leave out the declaration, and the same holds for the width and
            // padding getters.
            if (String.IsNullOrEmpty(Height)) return "";
            return $"height:{Height};";
        }
    }

    string WidthStyle
    {
        get
        {
            if (String.IsNullOrEmpty(Width)) return "";
            return $"Width:{Width};";
        }
    }

    string PaddingStyle
    {
        get
        {
            if (String.IsNullOrEmpty(Padding)) return "";
            return $"Padding:{Padding};";
        }
    }

}
