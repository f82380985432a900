/*
 * Renders a full-page error panel with a reload icon, a heading and a button that invokes the
 * parent's OnReloadClicked callback. The heading and button text switch between English and Arabic
 * according to the injected LanguageHelper's IsRTL flag, read fresh on each render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Helper;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Layouts
{
	public class CrashTemplate : ComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "section");
			builder.AddAttribute(1, "class", "page-container");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "content_container");
			builder.AddMarkupContent(4, "<i class=\"fa-solid fa-rotate-right\"></i>");
			builder.OpenElement(5, "h4");
			builder.AddContent(6, SomethingHasGoneWrong);
			builder.CloseElement();
			builder.OpenComponent<MdButton>(7);
			builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, OnReloadClicked));
			builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(10, Reload)));
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
		}

		[Inject]
		public LanguageHelper languageHelper { get; set; }
		/// <summary>
		/// Both labels are computed on every access, so they follow IsRTL at render time;
		/// languageHelper is injected and must be set before the first render, or reading these
		/// labels throws.
		/// </summary>
		public string SomethingHasGoneWrong => !languageHelper.IsRTL ? "Something has gone wrong" : "حدث خطأ ما";
		public string Reload => !languageHelper.IsRTL ? "Reload" : "إعادة تحميل";
		[Parameter]
		public EventCallback OnReloadClicked { get; set; }
	}
}
