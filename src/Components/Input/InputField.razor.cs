/*
 * Puts a bold h4 title above the child content. When Disabled is true the whole block gets
 * display:none, so it stays in the render tree but is not shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.Input
{
    public class InputField : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // When Disabled is false an empty style string is rendered and the div stays visible.
            builder.AddAttribute(1, "style", Disabled ? "display:none;" : "");
            builder.OpenElement(2, "h4");
            builder.AddAttribute(3, "style", "font-weight: bold;\n            font-size: 1.8rem;\n            margin: 0;");
            builder.AddContent(4, Title);
            builder.CloseElement();
            builder.AddContent(6, ChildContent);
            builder.CloseElement();
        }
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public string Title { get; set; } = string.Empty;
    }
}
