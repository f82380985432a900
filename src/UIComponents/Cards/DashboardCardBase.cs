/*
 * Lays out the child cards in a responsive row grid and cascades the IsRTL flag under the name
 * "IsRTL" to the cards inside it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents.Cards;

public class DashboardCardBase : ComponentBase
{
    [Parameter]
    public RenderFragment? Cards { get; set; }

    [Parameter]
    public bool IsRTL { get; set; }

    [Parameter]
    public int CardByRow { get; set; } = 4;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Cascades a named bool, so only descendants with a cascading parameter named "IsRTL" receive it.
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddComponentParameter(1, "Name", "IsRTL");
        builder.AddComponentParameter(1, "Value", IsRTL);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(rowBuilder =>
        {
            rowBuilder.OpenElement(3, "div");
            // Small screens get half the columns by integer division, so CardByRow 4 gives
            // row-cols-sm-2 and CardByRow 3 gives row-cols-sm-1. Extra-small screens always get
            // one column.
            rowBuilder.AddAttribute(4, "class", $"row row-cols-xl-{CardByRow} row-cols-lg-{CardByRow} row-cols-sm-{CardByRow / 2} row-cols-xs-1 row-cols-1");
            rowBuilder.AddContent(5, Cards);
            rowBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }
}
