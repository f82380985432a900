/*
 * Renders a focusable <i> element whose classes come from IconClass. ToolTip becomes its title
 * text, and clicks are forwarded to OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents
{
    public class IconButton : ComponentBase
    {
        [Parameter] public EventCallback OnClick { get; set; }
        [Parameter] public string IconClass { get; set; } = string.Empty;
        [Parameter] public string ToolTip { get; set; } = string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "tabindex", "1");
            builder.AddAttribute(2, "class", IconClass);
            // The callback's receiver is this component, so it re-renders after the parent's
            // handler runs.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddAttribute(4, "title", ToolTip);
            builder.CloseElement();
        }
    }
}
