/*
 * Shows a modal Syncfusion dialog with a header, an icon and a message, followed by an Ok button,
 * a cancel and confirm pair, or no buttons. Visibility is a two-way bound parameter: the IsVisible
 * setter reports changes through IsVisibleChanged and, on hide, restores the header, message, icon
 * and Ok flag to their defaults. Confirm runs OnClickAction, and cancel runs OnCancelAction when
 * the parent supplied one; each then reports false through IsVisibleChanged. Captions and the
 * fallback message switch to Arabic when LanguageHelper.IsRTL is true.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.UIComponents.Models;

[Authorize]
public class PosDialogBox : ComponentBase
{
    [Inject]
    public LanguageHelper _languageHelper { get; set; }

    /// <summary>
    /// When true, a single Ok button replaces the cancel and confirm pair. It is reset to false
    /// each time the dialog is hidden.
    /// </summary>
    [Parameter]
    public bool ShowOkButton { get; set; } = false;

    private bool _IsVisible;

    [Parameter]
    public bool IsVisible
    {
        get => _IsVisible;
        set
        {
            // Returning early on an unchanged value stops a two-way binding from raising
            // IsVisibleChanged again when the same value comes back. For example, going from true
            // to false invokes IsVisibleChanged(false) and then ResetComponent, while setting
            // false a second time does nothing.
            if (_IsVisible == value)
            {
                return;
            }

            _IsVisible = value;

            // A property setter cannot await, so the callback's task is started here and the reset
            // below runs as soon as the call returns.
            IsVisibleChanged.InvokeAsync(value);

            if (!value)
            {
                // Only hiding triggers a reset, so values the parent passes along with IsVisible =
                // true stay in place while the dialog is open.
                ResetComponent();
            }
        }
    }

    [Parameter]
    public string HeaderText { get; set; } = string.Empty;

    [Parameter]
    public string Message { get; set; } = string.Empty;

    [Parameter]
    public string IconClass { get; set; } = "fa-solid fa-check-circle";

    [Parameter]
    public string IconColor { get; set; } = "green";

    [Parameter]
    public bool ShowButtons { get; set; } = true;

    [Parameter]
    public EventCallback<bool> IsVisibleChanged { get; set; }

    [Parameter]
    public EventCallback OnClickAction { get; set; } = EventCallback.Empty;

    /// <summary>
    /// Defaults to EventCallback.Empty so the render code can compare against it to tell whether
    /// the parent supplied a cancel handler.
    /// </summary>
    [Parameter]
    public EventCallback OnCancelAction { get; set; } = EventCallback.Empty;

    public string Header
    {
        get
        {
            if (!_languageHelper.IsRTL)
            {
                return "Confirmation";
            }
            else
            {
                return "تأكيد";
            }
        }
    }

    /// <summary>
    /// Fallback message, shown when Message is null or empty: English when IsRTL is false, Arabic
    /// otherwise.
    /// </summary>
    public string Content
    {
        get
        {

            if (!_languageHelper.IsRTL)
            {
                return "Are You Sure About The Action?";
            }
            else
            {
                return "هل أنت متأكد أنك تريد الاستمرار";
            }
        }
    }

    /// <summary>
    /// Runs the parent's action first and only then asks the parent to hide the dialog, so the
    /// action runs while the dialog is still open. If the parent binds IsVisible, the false comes
    /// back as a parameter, and the setter then resets the content.
    /// </summary>
    public async Task PerformAction()
    {
        await OnClickAction.InvokeAsync();

        await IsVisibleChanged.InvokeAsync(false);
    }

    /// <summary>
    /// Same order as PerformAction, with OnCancelAction in place of OnClickAction.
    /// </summary>
    public async Task PerformCancelAction()
    {
        await OnCancelAction.InvokeAsync();

        await IsVisibleChanged.InvokeAsync(false);
    }

    /// <summary>
    /// Restores the defaults declared on the parameters. The next showing starts with a green check
    /// icon and no Ok button unless the parent passes other values.
    /// </summary>
    private void ResetComponent()
    {
        HeaderText = string.Empty;
        Message = string.Empty;
        IconClass = "fa-solid fa-check-circle";
        IconColor = "green";
        ShowOkButton = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDialog>(0);
        // The style block below targets this fixed ID through selectors such as
        // PosDialogeBox_dialog-header, so changing the ID means changing those selectors too.
        builder.AddAttribute(1, "ID", "PosDialogeBox");
        builder.AddAttribute(2, "Width", "500px");
        builder.AddAttribute(3, "IsModal", true);
        // ShowButtons governs the close icon as well as the buttons, so false removes both.
        builder.AddAttribute(4, "ShowCloseIcon", ShowButtons);
        builder.AddAttribute(5, "Visible", IsVisible);
        // The dialog's own close icon goes through the IsVisible setter. Closing it therefore
        // raises IsVisibleChanged and resets the content, just as the Ok and plain Cancel buttons
        // do.
        builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value =>
        {
            IsVisible = value;
        }));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(8);
            dialog.AddAttribute(9, "Header", (RenderFragment)(header =>
            {
                header.OpenElement(10, "h6");
                header.AddContent(11, HeaderText);
                header.CloseElement();
            }));
            dialog.AddAttribute(12, "Content", (RenderFragment)(body =>
            {
                body.OpenElement(13, "div");
                body.AddAttribute(14, "class", "d-flex justify-content-start");
                body.AddAttribute(15, "style", "align-items: center;");

                body.OpenElement(16, "i");
                body.AddAttribute(17, "class", IconClass);
                body.AddAttribute(18, "aria-hidden", "true");
                // IconColor is inserted into the inline style as given, so any CSS color works.
                // For example, "red" gives "font-size: 4rem; color: red;".
                body.AddAttribute(19, "style", "font-size: 4rem; color: " + IconColor + ";");
                body.CloseElement();

                body.OpenElement(21, "h2");
                body.AddAttribute(22, "class", "DialogMessage");
                body.AddAttribute(23, "style", "padding: 0 1.5rem; display: inline-block; font-weight: normal;");
                body.AddContent(24, string.IsNullOrEmpty(Message) ? Content : Message);
                body.CloseElement();

                body.CloseElement();
            }));
            dialog.CloseComponent();

            dialog.OpenComponent<DialogButtons>(26);
            dialog.AddAttribute(27, "ChildContent", (RenderFragment)(buttons =>
            {
                if (!ShowButtons)
                {
                    return;
                }

                // The Ok case returns early, so the cancel and confirm buttons are never drawn
                // alongside it.
                if (ShowOkButton)
                {
                    buttons.OpenComponent<DialogButton>(28);
                    buttons.AddAttribute(29, "IsPrimary", true);
                    buttons.AddAttribute(30, "IconCss", "fa-solid fa-check");
                    buttons.AddAttribute(31, "CssClass", "Confirm-button");
                    buttons.AddAttribute(32, "Content", _languageHelper.IsRTL ? "حسنا" : "Ok");
                    buttons.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsVisible = false; }));
                    buttons.CloseComponent();
                    return;
                }

                // Without a cancel handler, Cancel only hides the dialog through the setter. With
                // one, PerformCancelAction runs the handler first and then reports false.
                if (OnCancelAction.Equals(EventCallback.Empty))
                {
                    buttons.OpenComponent<DialogButton>(34);
                    buttons.AddAttribute(35, "IsPrimary", false);
                    buttons.AddAttribute(36, "IconCss", "fa-solid fa-times");
                    buttons.AddAttribute(37, "CssClass", "Cancel-button");
                    buttons.AddAttribute(38, "Content", _languageHelper.IsRTL ? "إلغاء" : "Cancel");
                    buttons.AddAttribute(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsVisible = false; }));
                    buttons.CloseComponent();
                }
                else
                {
                    buttons.OpenComponent<DialogButton>(40);
                    buttons.AddAttribute(41, "IsPrimary", false);
                    buttons.AddAttribute(42, "IconCss", "fa-solid fa-times");
                    buttons.AddAttribute(43, "CssClass", "Cancel-button");
                    buttons.AddAttribute(44, "Content", _languageHelper.IsRTL ? "إلغاء" : "Cancel");
                    buttons.AddAttribute(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PerformCancelAction));
                    buttons.CloseComponent();
                }

                // In both cancel cases, the confirm button is drawn after Cancel and runs
                // PerformAction.
                buttons.OpenComponent<DialogButton>(46);
                buttons.AddAttribute(47, "IsPrimary", true);
                buttons.AddAttribute(48, "IconCss", "fa-solid fa-check");
                buttons.AddAttribute(49, "CssClass", "Confirm-button");
                buttons.AddAttribute(50, "Content", _languageHelper.IsRTL ? "نعم" : "Yes");
                buttons.AddAttribute(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PerformAction));
                buttons.CloseComponent();
            }));
            dialog.CloseComponent();
        }));
        builder.CloseComponent();

        // These styles are emitted with every render and apply page-wide. The h6 rule is
        // scoped to the dialog so other headings on the page keep their own styling.
        builder.AddMarkupContent(53, """
            <style>
                div#PosDialogeBox_dialog-header {
                    background-color: #e63611;
                    background-image: linear-gradient(to bottom right, #e63611, #fa6e00);
                    padding: 1rem 2rem;
                    margin-bottom: 2rem;
                }

                div#PosDialogeBox_title {
                    font-size: 2rem;
                    color: white;
                }

                div#PosDialogeBox span.e-icon-dlg-close.e-icons.e-btn-icon {
                    font-size: 2rem !important;
                    color: white !important;
                }

                div#PosDialogeBox_dialog-content {
                    padding-bottom: 0.6rem;
                }

                .DialogMessage {
                    font-size: 1.8rem;
                    font-weight: bold;
                    color: #606060;
                }

                div#PosDialogeBox h6 {
                    font-weight: bold !important;
                    font-size: 2rem !important;
                    color: white !important;
                }

                .e-dialog .e-dlg-content {
                    padding: 12px;
                }

                button.e-control.e-btn.e-lib.e-flat.Confirm-button.e-primary {
                    background: green !important;
                    color: white !important;
                    border-radius: 6px;
                    font-size: 1.5rem;
                    width: 80px;
                }

                button.e-control.e-btn.e-lib.e-flat.Cancel-button {
                    background: #808080 !important;
                    color: white !important;
                    border-radius: 6px;
                    font-size: 1.5rem;
                    width: 100px !important;
                }
            </style>
            """);
    }
}
