/*
 * Renders nothing while Visible is false, and otherwise a wrapper holding a close button and a
 * MinimalKeyboard. The close button does not change Visible itself; it asks the parent to through
 * VisibleChanged(false), so Visible must be bound two-way for the button to work. Value,
 * ValueChanged and OnKeyDown go straight to MinimalKeyboard, which therefore edits the parent's
 * value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents;

/// <summary>
/// The on-screen keyboard (MinimalKeyboard) shown only while Visible, with a button that hides it
/// again; Value and OnKeyDown go through to the keyboard.
/// </summary>
public class Keyboard : ComponentBase
{
    [Parameter]
    public bool Visible { get; set; }
    [Parameter]
    public EventCallback<bool> VisibleChanged { get; set; }
    [Parameter]
    public string Value { get; set; }
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }
    [Parameter]
    public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning early leaves the render tree empty, so MinimalKeyboard is disposed when the
        // keyboard hides and is created again on the next show.
        if (!Visible)
        {
            return;
        }
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "login-wrapper login-wrapper-keyboard");
        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "type", "button");
        builder.AddAttribute(4, "class", "more-options");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VisibleChanged.InvokeAsync(false)));
        builder.AddMarkupContent(6, "<i class=\"fa-solid fa-times\"></i>");
        builder.CloseElement();
        builder.OpenComponent<MinimalKeyboard>(7);
        builder.AddComponentParameter(8, "Value", Value);
        builder.AddComponentParameter(9, "ValueChanged", ValueChanged);
        builder.AddComponentParameter(10, "OnKeyDown", OnKeyDown);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
