/*
 * Renders a modal shell with a close icon, a form panel whose height comes from a parameter, and a
 * details area that holds the caller's content. Clicking the close icon calls back to the parent
 * through HandleCancelClicked. The component keeps no state beyond its parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents.Models;

public class BiggerModal : ComponentBase
{
    private const string ScopeAttribute = "b-hdzceeb3n5";

    [Parameter]
    public string Height { get; set; } = string.Empty;

    [Parameter]
    public EventCallback HandleCancelClicked { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Builds the inline style for the form panel. Height is appended as given, so it must carry
    /// its own unit: "30rem" gives "height:30rem", while a null or empty Height falls back to
    /// "height:40rem".
    /// </summary>
    public string HeightStyle
    {
        get
        {
            if (!string.IsNullOrEmpty(Height))
            {
                return "height:" + Height;
            }
            else
            {
                return "height:40rem";
            }
        }

    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal-container");
        // Each element gets ScopeAttribute as an attribute with no value, so stylesheet rules
        // written against that attribute match only this component's markup.
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "modal-form");
        builder.AddAttribute(5, "style", HeightStyle);
        builder.AddAttribute(6, ScopeAttribute);

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "close-modal");
        // The handler is created with this component as receiver, so after the parent's callback
        // finishes, this component is re-rendered as well.
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleCancelClicked.InvokeAsync()));
        builder.AddAttribute(10, ScopeAttribute);
        builder.AddMarkupContent(11, "<i class=\"fa-solid fa-xmark fa-2x\" " + ScopeAttribute + "></i>");
        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "modal-details");
        builder.AddAttribute(15, ScopeAttribute);
        builder.AddContent(16, ChildContent);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
