/*
 * Renders a checkbox input whose checked state comes from the IsChecked parameter. A change
 * reports the toggled value to the parent through OnClick, and the parent is left to pass the new
 * state back.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.Components.Input
{
    public class CheckBox : ComponentBase
    {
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
        [Parameter]
        public bool IsChecked { get; set; }
        /// <summary>
        /// Copy of IsChecked taken in OnParametersSet. handleClick negates it, so when IsChecked is
        /// true the callback receives false.
        /// </summary>
        bool isChecked;
        protected override void OnParametersSet()
        {
			isChecked = IsChecked;
        }
        [Parameter]
        public EventCallback<bool> OnClick { get; set; }
        public void handleClick(ChangeEventArgs e)
        {
            OnClick.InvokeAsync(!isChecked);
        }
    }
}
