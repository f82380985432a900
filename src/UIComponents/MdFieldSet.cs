/*
 * Renders a fieldset with a fixed blue rounded border and a legend, followed by ChildContent. The
 * legend shows TitleTemplate when given and Title otherwise. A non-empty Width is appended to the
 * inline style as a CSS width, for example "300px" adds "width: 300px;".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents
{
    /// <summary>
    /// A bordered group of fields with a legend: TitleTemplate when given, else the plain Title.
    /// </summary>
    public class MdFieldSet : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public RenderFragment? TitleTemplate { get; set; }
        [Parameter] public string Title { get; set; } = string.Empty;
        [Parameter] public string Width { get; set; } = string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "style", "border: solid 0.1rem #2699FB; border-radius: 0.6rem; padding: 0.35em 0.75em 0.625em;" + (string.IsNullOrEmpty(Width) ? "" : $" width: {Width};"));
            builder.OpenElement(2, "legend");
            builder.AddAttribute(3, "style", "float: none; width: auto; padding: 0 3px; font-size: unset;");
            // The two branches use different sequence numbers, 4 and 5, so Blazor's diff treats a
            // text title and a template title as different frames.
            if (TitleTemplate == null)
                builder.AddContent(4, Title);
            else
                builder.AddContent(5, TitleTemplate);
            builder.CloseElement();
            builder.AddContent(6, ChildContent);
            builder.CloseElement();
        }
    }
}
