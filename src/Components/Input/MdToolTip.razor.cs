/*
 * Renders a focusable container that holds three things: an MdButton showing a chevron icon and
 * the Title, two arrow divs, and a tool-tip div with the child content. Clicking the button calls
 * the JavaScript function IsOverflowing with the container's id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Helper;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.Input
{
	public class MdToolTip : ComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "tool-tip-container");
			builder.AddAttribute(2, "tabindex", "0");
			builder.AddAttribute(3, "id", Id);
			builder.AddAttribute(4, "b-abx6aci03q");
			builder.OpenComponent<MdButton>(5);
			builder.AddComponentParameter(6, "IconClass", "fa-solid fa-chevron-down");
			builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, OnClickhandler));
			builder.AddAttribute(8, "ChildContent", (RenderFragment)(contentBuilder =>
			{
				contentBuilder.AddContent(9, Title);
			}));
			builder.CloseComponent();
			builder.AddMarkupContent(10, "\n\t<div class=\"arrow\" b-abx6aci03q></div>\n\t<div class=\"arrow up\" b-abx6aci03q></div>\n\t");
			builder.OpenElement(11, "div");
			builder.AddAttribute(12, "class", "tool-tip");
			builder.AddAttribute(13, "b-abx6aci03q");
			builder.AddContent(14, ChildContent);
			builder.CloseElement();
			builder.CloseElement();
		}
		[Inject]
		public IJSRuntime jSRuntime { get; set; }
		[Parameter]
		public RenderFragment ChildContent { get; set; }
		[Parameter]
		public string Title { get; set; } = string.Empty;
		[Parameter]
		public string Id { get; set; } = Guid.NewGuid().ToString();
		public string ToolTipId { get; set; } = Guid.NewGuid().ToString();
		public void OnClickhandler()
		{
			// The returned task is not awaited, so the click handler returns without waiting for
			// the script.
			jSRuntime.InvokeVoidAsync("IsOverflowing", Id );
		}
	}
}
