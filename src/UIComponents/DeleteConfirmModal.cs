using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.UIComponents;

/// <summary>
/// Yes/No prompt for a delete. The owner calls Show; either answer closes it and reaches
/// ConfirmationChanged (true for yes).
/// </summary>
public class DeleteConfirmModal : ComponentBase
{
    [Inject]
    public LanguageHelper languageHelper { get; set; }

    [Parameter]
    public string ConfirmationMessage { get; set; }

    [Parameter]
    public EventCallback<string> ConfirmationMessageChanged { get; set; }

    [Parameter]
    public bool Confirmation { get; set; }

    [Parameter]
    public EventCallback<bool> ConfirmationChanged { get; set; }

    public bool Visible { get; set; }

    public void Show()
    {
        Visible = true;
        StateHasChanged();
    }

    public void close()
    {
        Visible = false;
        StateHasChanged();
    }

    private async Task Answer(bool confirmed)
    {
        Visible = false;
        await ConfirmationChanged.InvokeAsync(confirmed);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var rtl = languageHelper?.IsRTL ?? false;
        builder.OpenComponent<SfDialog>(0);
        builder.AddComponentParameter(1, "Visible", Visible);
        builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Visible = value));
        builder.AddComponentParameter(3, "IsModal", true);
        builder.AddComponentParameter(4, "Width", "400px");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(6);
            dialog.AddAttribute(7, "Content", (RenderFragment)(content =>
            {
                content.OpenElement(8, "p");
                content.AddAttribute(9, "class", "delete-confirm-message");
                content.AddContent(10, ConfirmationMessage);
                content.CloseElement();
                content.OpenElement(11, "button");
                content.AddAttribute(12, "type", "button");
                content.AddAttribute(13, "class", "e-btn e-danger delete-confirm-yes");
                content.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Answer(true)));
                content.AddContent(15, rtl ? "نعم" : "Yes");
                content.CloseElement();
                content.OpenElement(16, "button");
                content.AddAttribute(17, "type", "button");
                content.AddAttribute(18, "class", "e-btn delete-confirm-no");
                content.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Answer(false)));
                content.AddContent(20, rtl ? "لا" : "No");
                content.CloseElement();
            }));
            dialog.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
