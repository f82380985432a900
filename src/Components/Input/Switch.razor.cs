/*
 * Renders a checkbox inside a label styled as a switch and acts as a bool form input that reports
 * an associated item on each click. When Enabled is false, the checkbox is rendered disabled and
 * has no input handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.Input
{
   /// <summary>
   /// TItem is only the payload handed to OnClick; the bound value is always bool.
   /// </summary>
   public class Switch<TItem>: InputBase<bool>
    {
        [Parameter]
        public bool Enabled { get; set; }= true;
        [Parameter]
        public EventCallback<TItem> OnClick { get; set; }
        [Parameter]
        public TItem Item { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "switch");
            if (Enabled)
            {
                builder.OpenElement(2, "input");
                builder.AddAttribute(3, "type", "checkbox");
                builder.AddAttribute(4, "checked", CurrentValue);
                builder.AddAttribute(5, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleClick));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(6, "input");
                builder.AddAttribute(7, "type", "checkbox");
                builder.AddAttribute(8, "checked", CurrentValue);
                builder.AddAttribute(9, "disabled", true);
                builder.CloseElement();
            }
            builder.AddMarkupContent(10, "<span class=\"slider round\"></span>");
            builder.CloseElement();
        }

        /// <summary>
        /// Flips the current value instead of reading the event's checked state. Assigning
        /// CurrentValue through InputBase raises ValueChanged and notifies any EditContext before
        /// OnClick receives Item, which is not awaited.
        /// </summary>
        public void HandleClick()
        {
            if (!Enabled)
            {
                return;
            }
            CurrentValue = !CurrentValue;
            OnClick.InvokeAsync(Item);
        }
        /// <summary>
        /// bool.Parse accepts "true" or "false" in any case; any other text throws instead of
        /// returning false with a message.
        /// </summary>
        protected override bool TryParseValueFromString(string value, out bool result, out string validationErrorMessage)
        {
            result = bool.Parse(value);
            validationErrorMessage = null;
            return true;
        }

    }
}
