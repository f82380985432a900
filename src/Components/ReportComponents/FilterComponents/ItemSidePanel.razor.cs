/*
 * Renders a div holding a bold h4 heading taken from Title, followed by whatever ChildContent the
 * caller places inside the panel; it builds the render tree by hand and holds no state of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.ReportComponents.FilterComponents;

public class ItemSidePanel:ComponentBase
{
	[Parameter]
	public string Title { get; set; } = string.Empty;
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "h4");
        builder.AddAttribute(2, "style", "font-weight: bold;font-size: 1.8rem;margin: 0;");
        builder.AddContent(3, Title);
        builder.CloseElement();
        builder.AddMarkupContent(4, "\n    ");
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}
