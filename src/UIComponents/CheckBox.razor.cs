/*
 * Renders one checkbox input whose checked state comes from the IsChecked parameter, and reports
 * each change to the parent through OnClick with the opposite of that state.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents
{
    public class CheckBox : ComponentBase
    {
        [Parameter]
        public bool IsChecked { get; set; }

        private bool isChecked;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "checked", isChecked);
            builder.AddAttribute(2, "class", "form-check-input");
            builder.AddAttribute(3, "type", "checkbox");
            builder.AddAttribute(4, "id", "flexCheckDefault");
            builder.AddAttribute(5, "onchange", new Action<ChangeEventArgs>(handleClick));
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            isChecked = IsChecked;
        }

        [Parameter]
        public EventCallback<bool> OnClick { get; set; }

        public void handleClick(ChangeEventArgs e)
        {
            // Sends the negation of the last value received from the parent. isChecked is only
            // refreshed in OnParametersSet, so the next toggle reports correctly only once the
            // parent passes the new value back through IsChecked.
            OnClick.InvokeAsync(!isChecked);
        }
    }
}
