/*
 * Builds, in code, a modal Syncfusion yes/no dialog. A parent holds a reference to it and calls
 * Show, which sets Visible and re-renders. Both buttons go through Answer, which hides the dialog
 * and passes the choice out through ConfirmationChanged, while close hides it without reporting
 * anything. The header and button captions are looked up through the injected DictionarySrv, and
 * ConfirmationMessage is shown exactly as given.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.UIComponents;

/// <summary>
/// Yes/no prompt before a delete (or, with Confirmation, before another action). Show opens it;
/// either button closes it and reports the answer through ConfirmationChanged (true for yes).
/// </summary>
public class DeleteConfirmModal : ComponentBase
{
    [Inject]
    public DictionaryService DictionarySrv { get; set; }

    [Parameter]
    public EventCallback<bool> ConfirmationChanged { get; set; }

    [Parameter]
    public string ConfirmationMessage { get; set; } = string.Empty;

    [Parameter]
    public EventCallback<string> ConfirmationMessageChanged { get; set; }

    /// <summary>True for a prompt that confirms an action other than a delete.</summary>
    [Parameter]
    public bool Confirmation { get; set; }

    /// <summary>
    /// This is private, so only Show, close, Answer and the dialog's own VisibleChanged change it,
    /// and a parent cannot bind to it.
    /// </summary>
    private bool Visible { get; set; }

    public void Show()
    {
        Visible = true;
        StateHasChanged();
    }

    /// <summary>
    /// Hides the dialog without reporting an answer. StateHasChanged is needed because a call from
    /// outside this component's own events does not trigger a render.
    /// </summary>
    public void close()
    {
        Visible = false;
        StateHasChanged();
    }

    /// <summary>
    /// There is no StateHasChanged here: the buttons reach this method through EventCallbacks
    /// created on this component, which re-render it after the handler finishes.
    /// </summary>
    private async Task Answer(bool confirmed)
    {
        Visible = false;
        await ConfirmationChanged.InvokeAsync(confirmed);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDialog>(0);
        builder.AddAttribute(1, "Width", "400px");
        builder.AddAttribute(2, "IsModal", true);
        builder.AddAttribute(3, "ShowCloseIcon", true);
        builder.AddAttribute(4, "Visible", Visible);
        // Keeps Visible in step when the dialog closes itself, for example through its close icon,
        // so the next render does not reopen it.
        builder.AddAttribute(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Visible = value));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(7);
            // The header reads the dictionary entry "Confirm" when Confirmation is true and
            // "Delete" otherwise.
            dialog.AddAttribute(8, "Header", (RenderFragment)(header => header.AddContent(9, DictionarySrv.GetDictionaryValue(Confirmation ? "Confirm" : "Delete"))));
            dialog.AddAttribute(10, "Content", (RenderFragment)(body => body.AddContent(11, ConfirmationMessage)));
            dialog.CloseComponent();
            dialog.OpenComponent<DialogButtons>(12);
            dialog.AddAttribute(13, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<DialogButton>(14);
                buttons.AddAttribute(15, "IsPrimary", true);
                buttons.AddAttribute(16, "Content", DictionarySrv.GetDictionaryValue("Yes"));
                buttons.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Answer(true)));
                buttons.CloseComponent();
                buttons.OpenComponent<DialogButton>(18);
                buttons.AddAttribute(19, "Content", DictionarySrv.GetDictionaryValue("No"));
                buttons.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Answer(false)));
                buttons.CloseComponent();
            }));
            dialog.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
