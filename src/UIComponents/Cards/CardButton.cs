/*
 * Renders a clickable card showing an icon above a title heading. A click first navigates to URL
 * when one is set, and then awaits the parent's OnClick callback, so one click runs both.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents.Cards;

public class CardButton : ComponentBase
{
    [Parameter]
    public EventCallback OnClick { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter] 
    public string Title { get; set; } = String.Empty;
    [Parameter] 
    public string Icon { get; set; } = String.Empty;
    [Parameter] 
    public string URL { get; set; } = String.Empty;
    [Parameter] 
    public double FontSize { get; set; } = 5;

    /// <summary>
    /// Builds the icon's inline style; for example, FontSize 5 gives "font-size:5rem;".
    /// </summary>
    public string SetFontSize => $"font-size:{FontSize}rem;";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col");
        builder.OpenElement(2, "a");
        builder.AddAttribute(3, "style", "color:#40485b;text-decoration:unset;cursor:pointer;");
        // Creating the handler through EventCallback.Factory with this as the receiver makes the
        // component re-render after the click completes.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClick));
        builder.OpenElement(5, "i");
        builder.AddAttribute(6, "class", Icon);
        builder.AddAttribute(7, "style", SetFontSize);
        builder.CloseElement();
        builder.OpenElement(8, "h2");
        builder.AddAttribute(9, "class", "mt-3");
        builder.AddContent(10, Title);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task HandleClick()
    {
        // A null or empty URL skips navigation, which leaves the card as a plain OnClick trigger.
        if (!string.IsNullOrEmpty(this.URL))
        {
            NavigationManager.NavigateTo(this.URL, forceLoad: false, replace: false);
        }

        await OnClick.InvokeAsync();
    }
}
