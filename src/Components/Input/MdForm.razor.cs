/*
 * Wraps an EditForm around a model of any type and cascades a shared list of StyledInputV2 inputs
 * to its content. The form's submit then runs each input's own validation before notifying the
 * caller.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.Input
{
    public class MdForm<TValue> : ComponentBase
    {
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<EditForm>(0);
			builder.AddComponentParameter(1, "Model", (object)Value);
			builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
			builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
			{
				formBuilder.OpenComponent<CascadingValue<List<StyledInputV2>>>(4);
				formBuilder.AddComponentParameter(5, "Value", Inputs);
				formBuilder.AddComponentParameter(6, "ChildContent", (RenderFragment)(innerBuilder =>
				{
					// ChildContent is a template over the model, so callers receive Value to bind
					// their fields to.
					innerBuilder.AddContent(7, ChildContent(Value));
				}));
				formBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}
		[Parameter] public TValue Value { get; set; }
		[Parameter] public RenderFragment<TValue> ChildContent { get; set; }
		[Parameter] public EventCallback OnValidSubmit { get; set; }
		public List<StyledInputV2> Inputs { get; set; } = new List<StyledInputV2>();
		/// <summary>
		/// Runs only after EditForm reports a valid submit. It calls Validate on every input in
		/// Inputs before checking IsValid on any of them, and invokes OnValidSubmit only when none
		/// reports invalid. With an empty list the callback is always invoked.
		/// </summary>
		public async Task Submit()
        {
            foreach (var input in Inputs)
                input.Validate();
            if (Inputs.Any(v => !v.IsValid))
                return;
            await OnValidSubmit.InvokeAsync();
        }
    }
}
