using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents;

/// <summary>
/// Bordered group of fields: a fieldset whose legend shows Title, around the child content.
/// </summary>
public class MdFieldSet : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        builder.AddAttribute(1, "class", "md-fieldset border rounded p-2");
        builder.AddAttribute(2, "style", string.IsNullOrEmpty(Width) ? null : $"width: {Width};");
        if (!string.IsNullOrEmpty(Title))
        {
            builder.OpenElement(3, "legend");
            builder.AddAttribute(4, "class", "float-none w-auto px-2 fs-6");
            builder.AddContent(5, Title);
            builder.CloseElement();
        }
        builder.AddContent(6, ChildContent);
        builder.CloseElement();
    }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public string Width { get; set; } = string.Empty;
}
