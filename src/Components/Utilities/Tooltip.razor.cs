/*
 * Renders an info icon whose plain title attribute shows ToolTipTxt on hover, with a help cursor.
 * Nothing is emitted when Visible is false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.Utilities
{
    public class Tooltip : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Visible)
            {
                __builder.OpenElement(0, "span");
                __builder.AddAttribute(1, "class", "e-icons e-circle-info e-btn-icon");
                // A native title attribute means the text appears as the browser's own tooltip,
                // shown as plain text with no markup.
                __builder.AddAttribute(2, "title", ToolTipTxt);
                __builder.AddAttribute(3, "style", "cursor: help");
                __builder.CloseElement();
            }
        }

        [Parameter]
        public string ToolTipTxt { get; set; } = string.Empty;
        [Parameter]
        
        public bool Visible { get; set; } = true;
    }
}
