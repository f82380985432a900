/*
 * Renders a column header as a flex row with the title text on the left and, when a tooltip text
 * is given, a Tooltip component pushed to the right by space-between.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Components.Utilities;

namespace GaldaTra.Common.Components.GridComponents
{
    public class GridHeader : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "\n    display: flex;\n    justify-content: space-between;\n    align-items: center;\n");

            builder.OpenElement(2, "span");
            builder.AddContent(3, HeaderTitle);
            builder.CloseElement();

            // Only null skips the Tooltip; the empty-string default of ToolTipTxt still renders
            // one.
            if (ToolTipTxt != null)
            {
                builder.OpenComponent<Tooltip>(4);
                builder.AddComponentParameter(5, "ToolTipTxt", ToolTipTxt);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        [Parameter]
        public string HeaderTitle { get; set; } = string.Empty;

        [Parameter]
        public string ToolTipTxt { get; set; } = string.Empty;

    }
}
