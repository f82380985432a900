/*
 * Renders a th header cell holding the child content. It sets an inline width only when Width is
 * given; for example, "5%" gives the style "width:5%".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents.Tables;

public class TableHeaderColumn : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public string Width { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "th");
        builder.AddAttribute(1, "style", string.IsNullOrEmpty(Width) ? "" : "width:" + Width);
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
