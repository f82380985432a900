/*
 * Shows a Syncfusion dialog whenever ConfirmationService raises OnShowConfirmation, and takes its
 * title, message, button captions and actions from that shared service. The handler is attached in
 * OnInitialized and removed in Dispose, so the service stops calling into this component once it
 * is disposed. When the service holds a non-empty list of named actions, one primary button is
 * drawn per action; otherwise a confirm and cancel pair is drawn. Confirming hands control to the
 * service and then hides the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using System;
using System.Threading.Tasks;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.UIComponents.Models;

public class MdConfirm : ComponentBase, IDisposable
{
    protected bool ShowConfirmation { get; set; }

    [Inject]
    public ConfirmationService ConfirmationService { get; set; }

    protected override void OnInitialized() => ConfirmationService.OnShowConfirmation += Show;

    public void Dispose() => ConfirmationService.OnShowConfirmation -= Show;

    /// <summary>
    /// Runs from the service's event, outside this component's own event handling. StateHasChanged
    /// is therefore needed, because nothing else would re-render the component.
    /// </summary>
    protected void Show()
    {
        ShowConfirmation = true;
        StateHasChanged();
    }

    protected void Close()
    {
        ShowConfirmation = false;
        StateHasChanged();
    }

    /// <summary>
    /// Lets the service run its stored confirm action, then clears the flag. The re-render that
    /// hides the dialog follows because the button's callback has this component as receiver.
    /// </summary>
    protected async Task OnConfirmationTrue()
    {
        await ConfirmationService.InvokeConfirmation();

        ShowConfirmation = false;
    }

    /// <summary>
    /// Same as above, but passes the action bound to the clicked button, so the service runs that
    /// one action.
    /// </summary>
    protected async Task OnConfirmationTrue(Func<Task> func)
    {
        await ConfirmationService.InvokeConfirmation(func);

        ShowConfirmation = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is emitted while hidden. The dialog is built afresh each time it opens and reads
        // the service's current values.
        if (!ShowConfirmation)
        {
            return;
        }

        builder.OpenComponent<SfDialog>(0);
        builder.AddAttribute(1, "Width", "300px");
        builder.AddAttribute(2, "IsModal", true);
        builder.AddAttribute(3, "AllowDragging", true);
        builder.AddAttribute(4, "ShowCloseIcon", true);
        builder.AddAttribute(5, "Visible", ShowConfirmation);
        builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value =>
        {
            ShowConfirmation = value;
        }));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(8);
            dialog.AddAttribute(9, "Header", (RenderFragment)(header =>
            {
                header.AddContent(10, ConfirmationService.Title);
            }));
            dialog.AddAttribute(11, "Content", (RenderFragment)(body =>
            {
                body.AddContent(12, ConfirmationService.Message);
            }));
            dialog.CloseComponent();

            dialog.OpenComponent<DialogButtons>(14);
            dialog.AddAttribute(15, "ChildContent", (RenderFragment)(buttons =>
            {
                if (!ConfirmationService.OnConfirmList.IsNullOrEmpty())
                {
                    foreach (var func in ConfirmationService.OnConfirmList)
                    {
                        buttons.OpenComponent<DialogButton>(16);
                        buttons.AddAttribute(17, "IsPrimary", true);
                        buttons.AddAttribute(18, "Content", func.FunctionName);
                        // C# foreach gives each iteration its own func variable, so each button's
                        // lambda runs its own action.
                        buttons.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnConfirmationTrue(func.Function)));
                        buttons.CloseComponent();
                    }
                }
                else
                {
                    buttons.OpenComponent<DialogButton>(20);
                    buttons.AddAttribute(21, "IsPrimary", true);
                    buttons.AddAttribute(22, "Content", ConfirmationService.ConfirmButtonString);
                    buttons.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnConfirmationTrue()));
                    buttons.CloseComponent();

                    buttons.OpenComponent<DialogButton>(25);
                    buttons.AddAttribute(26, "IsPrimary", false);
                    buttons.AddAttribute(27, "Content", ConfirmationService.CancelButtonString);
                    buttons.AddAttribute(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Close()));
                    buttons.CloseComponent();
                }
            }));
            dialog.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
