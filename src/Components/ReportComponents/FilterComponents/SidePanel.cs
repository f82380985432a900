/*
 * Wraps ChildContent in a div that carries column and ordering classes plus side-bar, and renders
 * an inline style that gives side-bar a white, rounded, shadowed card with its children stacked in
 * a column. The style block is not scoped, so it also applies to ReportTemplate's side-bar div
 * when both are on the page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.ReportComponents.FilterComponents;

public class SidePanel : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-12 col-lg-2 order-1 order-lg-2 side-bar");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
        builder.AddMarkupContent(3, "\n\n\n");
        builder.AddMarkupContent(4,
            "<style>\n" +
            "    .side-bar {\n" +
            "        background-color: white;\n" +
            "        box-shadow: 0px 3px 6px #00000029;\n" +
            "        border-radius: 1rem;\n" +
            "        border: 1px solid #BCE0FD;\n" +
            "        padding: 1rem;\n" +
            "        display: flex;\n" +
            "        flex-direction: column;\n" +
            "        gap: 1rem;\n" +
            "        height: 100%;\n" +
            "    }\n" +
            "</style>");
    }

    [Parameter]
    public RenderFragment ChildContent { get; set; }
}
