/*
 * Renders a modal shell made of an outer container, a form panel, a close icon wired to
 * HandleCancelClicked, and a details area holding the caller's ChildContent. It has no visibility
 * state: the parent shows or hides it by including it in its markup or leaving it out.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents.Models;

public class Modal : ComponentBase
{
    private const string ScopeAttribute = "b-4bc0xxk865";

    [Parameter]
    public EventCallback HandleCancelClicked { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal-container");
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "modal-form");
        builder.AddAttribute(5, ScopeAttribute);

        // This wrapper div has no class. The three CloseElement calls at the end match the
        // container, the form panel and this wrapper.
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, ScopeAttribute);

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "close-modal");
        // HandleCancelClicked is optional. Invoking an unset EventCallback completes without doing
        // anything.
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleCancelClicked.InvokeAsync()));
        builder.AddAttribute(11, ScopeAttribute);
        builder.AddMarkupContent(12, "<i class=\"fa-solid fa-xmark fa-2x\" " + ScopeAttribute + "></i>");
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "modal-details");
        builder.AddAttribute(16, ScopeAttribute);
        builder.AddContent(17, ChildContent);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
