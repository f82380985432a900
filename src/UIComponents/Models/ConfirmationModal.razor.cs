/*
 * Wraps caller content in a Modal together with a confirm button and a cancel button, and forwards
 * clicks to the Confirm and Cancel callbacks. The inner Modal's close icon and the cancel button
 * both lead to Cancel, so the parent sees one event for either way out. Button captions are read
 * from LanguageHelper.IsRTL on each render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.UIComponents.Models;

public class ConfirmationModal : ComponentBase
{
    private const string ScopeAttribute = "b-9yuig1z8u7";

    [Parameter]
    public EventCallback Confirm { get; set; }

    [Parameter]
    public EventCallback Cancel { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Inject]
    public LanguageHelper languageHelper { get; set; }

    /// <summary>
    /// Caption for the confirm button: English when IsRTL is false, Arabic otherwise. It is read at
    /// render time, so a language switch shows up on the next render.
    /// </summary>
    public string Yes
    {
        get
        {
            if (!languageHelper.IsRTL)
            {
                return "yes";
            }
            else
            {
                return "نعم";
            }
        }
    }

    public string No
    {
        get
        {
            if (!languageHelper.IsRTL)
            {
                return "No";
            }
            else
            {
                return "لا";
            }
        }
    }

    public bool Show { get; set; }

    public void Open()
    {
        Show = true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        // Cancel is handed to Modal as its close-icon handler, so the close icon and the No button
        // reach the same parent handler.
        builder.AddAttribute(1, "HandleCancelClicked", EventCallback.Factory.Create(this, Cancel));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(modal =>
        {
            modal.OpenElement(3, "p");
            modal.AddAttribute(4, ScopeAttribute);
            modal.AddContent(5, ChildContent);
            modal.CloseElement();

            modal.OpenElement(7, "div");
            modal.AddAttribute(8, "class", "buttons");
            modal.AddAttribute(9, ScopeAttribute);

            // The confirm button is green and the cancel button red. Each MdButton's ChildContent
            // fragment writes only the localized caption from Yes or No.
            modal.OpenComponent<MdButton>(10);
            modal.AddAttribute(11, "OnClick", EventCallback.Factory.Create(this, Confirm));
            modal.AddAttribute(12, "IconClass", "fa-solid fa-tick fa-solid-white");
            modal.AddAttribute(13, "Color", MdButton.Colors.Green);
            modal.AddAttribute(14, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(15, Yes);
            }));
            modal.CloseComponent();

            modal.OpenComponent<MdButton>(17);
            modal.AddAttribute(18, "OnClick", EventCallback.Factory.Create(this, Cancel));
            modal.AddAttribute(19, "IconClass", "fa-solid fa-times fa-solid-white");
            modal.AddAttribute(20, "Color", MdButton.Colors.Red);
            modal.AddAttribute(21, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(22, No);
            }));
            modal.CloseComponent();

            modal.CloseElement();
        }));
        builder.CloseComponent();
    }
}
