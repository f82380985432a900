/*
 * Renders an h3 heading with the title class, showing the Value text first and then any child
 * content inside the same heading. Value defaults to empty and ChildContent to null, so with
 * neither set the heading is empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents;

public class Title : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h3");
        builder.AddAttribute(1, "class", "title");
        builder.AddAttribute(2, "b-i160zuszlz");
        builder.AddContent(3, Value);
        builder.AddMarkupContent(4, "\n\n\t");
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public string Value { get; set; } = string.Empty;
}
