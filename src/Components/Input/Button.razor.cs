/*
 * Renders a button that shows a LoadingSpinner in place of its child content while the OnClick
 * callback runs. The isSubmit parameter decides whether it acts as a plain button or a form submit
 * button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.Input
{
    public class Button : ComponentBase
    {
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The two branches build the same markup and differ only in the type attribute,
			// "button" or "submit".
			if (!isSubmit)
			{
				builder.OpenElement(0, "button");
				builder.AddAttribute(1, "class", "user-btn");
				builder.AddAttribute(2, "type", "button");
				builder.AddAttribute<MouseEventArgs>(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClick));
				builder.AddAttribute(4, "b-xet8pzqstm");
				if (Loading)
				{
					builder.OpenComponent<LoadingSpinner>(5);
					builder.CloseComponent();
				}
				else
				{
					builder.AddContent(6, ChildContent);
				}
				builder.CloseElement();
				return;
			}
			builder.OpenElement(7, "button");
			builder.AddAttribute(8, "class", "user-btn");
			builder.AddAttribute<MouseEventArgs>(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClick));
			builder.AddAttribute(10, "type", "submit");
			builder.AddAttribute(11, "b-xet8pzqstm");
			if (Loading)
			{
				builder.OpenComponent<LoadingSpinner>(12);
				builder.CloseComponent();
			}
			else
			{
				builder.AddContent(13, ChildContent);
			}
			builder.CloseElement();
		}

		[Parameter]
		public RenderFragment ChildContent { get; set; }

		[Parameter]
		public EventCallback OnClick { get; set; }
		[Parameter]
		public bool isSubmit { get; set; }

		public bool Loading { get; set; } = false;

		/// <summary>
		/// Loading is set and the component re-rendered straight away, so the spinner appears
		/// before the awaited callback. The click callback is created with this component as
		/// receiver, so Blazor re-renders it again once the task completes, and the content shows
		/// again with Loading false.
		/// </summary>
		public async Task HandleClick()
		{
			Loading = true;
			StateHasChanged();
			await OnClick.InvokeAsync();
			Loading = false;
		}
	}
}
