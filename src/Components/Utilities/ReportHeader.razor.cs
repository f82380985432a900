/*
 * Renders a page heading row: a bold, centred h1 with Title, and beside it a flex group with a
 * 2rem font that holds ChildContent. The outer flex container uses justify-content-between with a
 * bottom margin, so the heading and the group sit at opposite ends.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;
using Syncfusion.Blazor.TreeGrid;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.Utilities;

public class ReportHeader : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex justify-content-between mb-4");
        __builder.OpenElement(2, "h1");
        __builder.AddAttribute(3, "style", "font-weight: bold; width:100%; text-align:center;");
        __builder.AddContent(4, Title);
        __builder.CloseElement();
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "d-flex gap-2");
        __builder.AddAttribute(8, "style", "font-size:2rem;");
        // AddContent with a null fragment renders nothing, so a header with no ChildContent leaves
        // this div empty.
        __builder.AddContent(9, ChildContent);
        __builder.CloseElement();
        __builder.CloseElement();
    }

    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public RenderFragment ChildContent { get; set; }
}
