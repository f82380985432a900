using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.UIComponents;

/// <summary>
/// Yes/No dialog that the page opens with Show before a delete; the choice reaches the page
/// through ConfirmationChanged, and the dialog hides on either answer.
/// </summary>
public class DeleteConfirmModal : ComponentBase
{
    [Parameter]
    public bool Confirmation { get; set; }

    [Parameter]
    public EventCallback<bool> ConfirmationChanged { get; set; }

    [Parameter]
    public string ConfirmationMessage { get; set; } = string.Empty;

    [Parameter]
    public EventCallback<string> ConfirmationMessageChanged { get; set; }

    [Inject]
    public LanguageHelper languageHelper { get; set; }

    protected bool ShowConfirmation { get; set; }

    public void Show()
    {
        ShowConfirmation = true;
        StateHasChanged();
    }

    public void close()
    {
        ShowConfirmation = false;
        StateHasChanged();
    }

    protected async Task OnConfirmationChange(bool value)
    {
        ShowConfirmation = false;
        Confirmation = value;
        await ConfirmationChanged.InvokeAsync(value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDialog>(0);
        builder.AddAttribute(1, "Width", "350px");
        builder.AddAttribute(2, "IsModal", true);
        builder.AddAttribute(3, "ShowCloseIcon", true);
        builder.AddAttribute(4, "Visible", ShowConfirmation);
        builder.AddAttribute(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowConfirmation = value));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(7);
            dialog.AddAttribute(8, "Header", (RenderFragment)(header => header.AddContent(9, languageHelper.IsRTL ? "تأكيد" : "Confirmation")));
            dialog.AddAttribute(10, "Content", (RenderFragment)(body => body.AddContent(11, ConfirmationMessage)));
            dialog.CloseComponent();

            dialog.OpenComponent<DialogButtons>(12);
            dialog.AddAttribute(13, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<DialogButton>(14);
                buttons.AddAttribute(15, "IsPrimary", true);
                buttons.AddAttribute(16, "Content", languageHelper.IsRTL ? "نعم" : "Yes");
                buttons.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnConfirmationChange(true)));
                buttons.CloseComponent();

                buttons.OpenComponent<DialogButton>(18);
                buttons.AddAttribute(19, "Content", languageHelper.IsRTL ? "لا" : "No");
                buttons.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnConfirmationChange(false)));
                buttons.CloseComponent();
            }));
            dialog.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
