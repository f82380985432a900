using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents;

/// <summary>
/// A spinning icon. With ChildContent it wraps that content and shows the spinner instead of it
/// while Loading; FullScreen centres it over the page; White draws it white for coloured buttons.
/// </summary>
public class LoadingSpinner : ComponentBase
{
    [Parameter] public bool White { get; set; }
    [Parameter] public bool FullScreen { get; set; }
    [Parameter] public bool Loading { get; set; }
    [Parameter] public EventCallback<bool> LoadingChanged { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ChildContent != null && !Loading)
        {
            builder.AddContent(0, ChildContent);
            return;
        }
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", FullScreen ? "d-flex align-items-center justify-content-center vh-100" : "d-inline-flex align-items-center");
        builder.OpenElement(3, "i");
        builder.AddAttribute(4, "class", "fa-solid fa-spinner fa-spin");
        builder.AddAttribute(5, "style", White ? "color:white;" : "");
        builder.CloseElement();
        builder.CloseElement();
    }
}
