/*
 * Renders a left-aligned row with a large coloured icon followed by an h2 message. Icon picks the
 * icon classes and Color sets its colour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents
{
    public class WarningAlert : ComponentBase
    {
        [Parameter] public string Message { get; set; } = String.Empty;
        [Parameter] public string Color { get; set; } = "#ffcc00";
        [Parameter] public string Icon { get; set; } = "fa-solid fa-warning";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-start");

            builder.OpenElement(2, "i");
            builder.AddAttribute(3, "class", Icon);
            // Hidden from assistive technology, so only the message text is announced.
            builder.AddAttribute(4, "aria-hidden", "true");
            // Color is inserted verbatim, so it must be a CSS colour value such as the default
            // "#ffcc00".
            builder.AddAttribute(5, "style", "font-size: 4rem; color: " + Color + ";");
            builder.CloseElement();

            builder.OpenElement(6, "h2");
            builder.AddAttribute(7, "class", "new-title");
            builder.AddAttribute(8, "style", "padding: 0 1.5rem; display: inline-block;");
            builder.AddContent(9, Message);
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
