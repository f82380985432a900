/*
 * Wraps child content in a div that forwards every keydown event inside it to the Onkeydown
 * callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.Components.GridComponents
{
    public class KeyboardEventBinding : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // A tabindex of -1 makes the div focusable by script or click without adding it to the
            // Tab order, so it can receive keydown events itself.
            builder.AddAttribute(1, "tabindex", "-1");
            builder.AddAttribute(2, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            builder.AddAttribute(3, "class", "keyboard_event_binding");
            builder.AddContent(4, ChildContent);
            builder.CloseElement();
        }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public EventCallback<KeyboardEventArgs> Onkeydown { get; set; }

        private void HandleKeyDown(KeyboardEventArgs e)
        {
            Onkeydown.InvokeAsync(e);
        }
    }
}
