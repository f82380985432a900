/*
 * Renders a td cell with a data-label attribute, a colspan that defaults to 1 and an optional
 * inline width, followed by the child content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents.Tables;

public class TableColumn : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public string DataAttr { get; set; }

    [Parameter]
    public int ColSpan { get; set; } = 1;

    [Parameter]
    public string Width { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "data-label", DataAttr);
        builder.AddAttribute(2, "colspan", ColSpan);
        // A null or empty Width gives an empty style; otherwise "5%" becomes "width:5%".
        builder.AddAttribute(3, "style", string.IsNullOrEmpty(Width) ? "" : "width:" + Width);
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}
