/*
 * Renders a warning icon that shows ToolTip on hover, or renders nothing when Visible is false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.GridComponents
{
	public class WarningToolTip : ComponentBase
	{
		[Parameter]
		public bool Visible { get; set; } = true;
		[Parameter]
		public string ToolTip { get; set; } = string.Empty;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (Visible)
			{
				// The title sits on the wrapping span, so the browser shows ToolTip when the
				// pointer is over the icon inside it.
				builder.OpenElement(0, "span");
				builder.AddAttribute(1, "title", ToolTip);
				builder.AddMarkupContent(2, "<i class=\"fa-solid fa-triangle-exclamation fa-lg fa-bounce\" style=\"color: #ffca0a; cursor: help;\"></i>");
				builder.CloseElement();
			}
		}
	}
}
