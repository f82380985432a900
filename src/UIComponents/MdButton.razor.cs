/*
 * Renders a styled button whose click either runs OnClick directly, optionally after navigating to
 * NavLink, or first opens a modal confirmation or reason dialog whose Ok button later runs the
 * action through HandleInvoke. HandleClick and HandleInvoke share the IsLoading flag. While it is
 * set, a spinner replaces or covers the button for as long as the awaited callback runs, and it
 * blocks a second direct click. The two dialog flags are plain properties fed into SfDialog
 * components and written back through VisibleChanged. Colour, size and spacing parameters become
 * CSS class names and inline style fragments at render time, and dialog texts switch with
 * LanguageHelper.IsRTL.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Net.Http;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.UIComponents
{
    public class MdButton : ComponentBase
    {
        /// <summary>
        /// When false, neither the button nor the full-screen spinner is rendered, but both dialogs
        /// are still emitted, so an already open dialog stays usable.
        /// </summary>
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public Colors Color { get; set; } = Colors.Navy;
        [Parameter] public bool IsWhite { get; set; } = false;
        [Parameter] public EventCallback OnClick { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; } = null!;
        [Parameter] public double FontSize { get; set; } = 1.5;
        [Parameter] public string MinWidth { get; set; } = "5rem";
        /// <summary>
        /// HandleClick navigates here without a full reload and then still goes on to invoke
        /// OnClick.
        /// </summary>
        [Parameter] public string NavLink { get; set; } = null!;
        [Parameter] public string IconClass { get; set; } = null!;
        [Parameter] public bool IsDisabled { get; set; } = false;
        [Parameter] public bool IsBold { get; set; } = true;
        [Parameter] public bool IsIconLeft { get; set; } = true;
        /// <summary>
        /// Ignored when SpecifyReason is true, because HandleClick checks SpecifyReason first.
        /// </summary>
        [Parameter] public bool Confirm { get; set; } = false;
        /// <summary>
        /// With LoadingType Button the spinner sits inside the button in place of its content. With
        /// FullScreen the content stays and a full-screen spinner is rendered after the button.
        /// </summary>
        [Parameter] public bool ShowLoading { get; set; } = true;
        [Parameter] public string Width { get; set; } = string.Empty;
        [Parameter] public string Height { get; set; } = string.Empty;
        [Parameter] public string Padding { get; set; } = "0.6rem 1rem";
        [Parameter] public string BorderRadius { get; set; } = "6px";
        [Parameter] public string BorderWidth { get; set; } = string.Empty;
        [Parameter] public string Type { get; set; } = "button";
        [Parameter] public string Tooltip { get; set; } = null!;
        /// <summary>
        /// An empty value falls back to the localized Content text.
        /// </summary>
        [Parameter] public string ConfirmationDialogText { get; set; } = string.Empty;
        [Parameter] public string CssClass { get; set; } = string.Empty;
        [Parameter] public LoadingTypes LoadingType { get; set; } = LoadingTypes.Button;

        /// <summary>
        /// Switches this button to the reason flow.
        /// </summary>
        [Parameter] public bool SpecifyReason { get; set; } = false;
        /// <summary>
        /// Receives Reason when the reason dialog is confirmed. OnClick is not invoked in that
        /// flow.
        /// </summary>
        [Parameter] public EventCallback<string> OnReasonSpecefied { get; set; }
        [Parameter] public int TabIndex { get; set; }
        /// <summary>
        /// These four are component state rather than parameters. HandleClick, HandleInvoke,
        /// StartLoading, EndLoading and the dialogs' VisibleChanged and ValueChanged callbacks set
        /// them, and BuildRenderTree reads them.
        /// </summary>
        public bool ShowConfirmationDialog { get; set; } = false;
        public bool ShowReasonDialog { get; set; } = false;
        public bool IsLoading { get; set; }
        public string Reason { get; set; } = string.Empty;

        /// <summary>
        /// Each text is English when IsRTL is false and the right-to-left string otherwise. Header
        /// and Ok are shared by both dialogs.
        /// </summary>
        public string Header => !_LanguageHelper.IsRTL ? "Confirmation" : "تأكيد";
        public string Content => !_LanguageHelper.IsRTL ? "Are you sure you want to continue" : "هل أنت متأكد أنك تريد الاستمرار";
        public string Ok => !_LanguageHelper.IsRTL ? "Yes" : "نعم";
        public string Label => !_LanguageHelper.IsRTL ? "Reason" : "السبب";

        [Inject] public NavigationManager NavManager { get; set; } = null!;
        [Inject] public LanguageHelper _LanguageHelper { get; set; } = null!;

        public string SetClass => IsWhite ? "white-button" : "blue-button";
        public string SetBold => IsBold ? "font-weight:bold;" : string.Empty;
        public string SetDisable => IsDisabled ? "disable" : string.Empty;
        /// <summary>
        /// For example, the default FontSize 1.5 gives "font-size:1.5rem;".
        /// </summary>
        public string SetFontSize => $"font-size:{FontSize}rem;";
        /// <summary>
        /// These wrap the raw parameter value, so the empty default for Width gives "width:;".
        /// </summary>
        public string SetWidth => "width:" + Width + ";";
        public string SetHeight => "height:" + Height + ";";
        public string SetPadding => "padding: " + Padding + ";";
        public string SetBorderWidth => "border-width:" + BorderWidth + ";";
        public string SetBorderRadius => "border-radius:" + BorderRadius + ";";
        
        /// <summary>
        /// Only Blue, White, Red, Green, Purple and Navy have their own arm in SetColor. The others
        /// fall to its default arm.
        /// </summary>
        public enum Colors
        {
            Blue,
            Red,
            White,
            Green,
            Purple,
            Navy,
            Primary,
            Secondary,
            Gray,
            Teal
        }
        public enum LoadingTypes
        {
            FullScreen,
            Button,
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Visible)
            {
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "tabindex", TabIndex);
                builder.AddAttribute(2, "title", Tooltip);
                builder.AddAttribute(3, "type", Type);
                // The "disable" class is only styling. The click is actually blocked by the
                // IsDisabled check in HandleClick, since no HTML disabled attribute is set.
                builder.AddAttribute(4, "class", $"button {CssClass} {SetColor()} {SetDisable} {(_LanguageHelper.IsRTL ? "rtl" : "")}");
                builder.AddAttribute(5, "style", $"{SetBold} {SetFontSize} {SetWidth} {SetBorderRadius} {SetHeight} {SetPadding}");
                // Creating the callback with this as receiver makes the component re-render around
                // the awaited handler, which is how IsLoading changes reach the screen.
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClick));
                // While loading, the spinner is shown alongside invisible (opacity:0) copies of
                // the icon and content. The copies keep their layout space, so the button keeps
                // its normal size.
                if (IsLoading && ShowLoading && LoadingType == LoadingTypes.Button)
                {
                    builder.OpenElement(7, "div");
                    builder.OpenComponent<LoadingSpinner>(8);
                    // The spinner is light on coloured buttons and dark on white ones, i.e. when
                    // IsWhite is set or Color is White.
                    builder.AddComponentParameter(9, "White", !IsWhite && Color != Colors.White);
                    builder.CloseComponent();
                    builder.CloseElement();
                    if (!string.IsNullOrEmpty(IconClass) && IsIconLeft)
                    {
                        builder.OpenElement(10, "i");
                        builder.AddAttribute(11, "style", "opacity:0;");
                        builder.AddAttribute(12, "class", IconClass);
                        builder.CloseElement();
                    }
                    builder.OpenElement(13, "div");
                    builder.AddAttribute(14, "style", "opacity:0;");
                    builder.AddContent(15, ChildContent);
                    builder.CloseElement();
                    if (!string.IsNullOrEmpty(IconClass) && !IsIconLeft)
                    {
                        builder.OpenElement(16, "i");
                        builder.AddAttribute(17, "style", "opacity:0;");
                        builder.AddAttribute(18, "class", IconClass);
                        builder.CloseElement();
                    }
                }
                else
                {
                    // The idle branch uses its own sequence numbers (19–24), so the diff treats
                    // these elements as distinct from the loading branch's hidden copies.
                    if (!string.IsNullOrEmpty(IconClass) && IsIconLeft)
                    {
                        builder.OpenElement(19, "i");
                        builder.AddAttribute(20, "class", IconClass);
                        builder.CloseElement();
                    }
                    builder.OpenElement(21, "span");
                    builder.AddContent(22, ChildContent);
                    builder.CloseElement();
                    if (!string.IsNullOrEmpty(IconClass) && !IsIconLeft)
                    {
                        builder.OpenElement(23, "i");
                        builder.AddAttribute(24, "class", IconClass);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                // Rendered after the button closes, as a sibling rather than a child, so it is not
                // confined to the button.
                if (IsLoading && ShowLoading && LoadingType == LoadingTypes.FullScreen)
                {
                    builder.OpenComponent<LoadingSpinner>(25);
                    builder.AddComponentParameter(26, "FullScreen", true);
                    builder.CloseComponent();
                }
            }
            // The confirmation dialog is opened by HandleClick when Confirm is set. Its message is
            // ConfirmationDialogText, or the default Content text when that is empty.
            builder.OpenComponent<SfDialog>(27);
            builder.AddComponentParameter(28, "Width", "380px");
            builder.AddComponentParameter(29, "IsModal", true);
            builder.AddComponentParameter(30, "AllowDragging", true);
            builder.AddComponentParameter(31, "ShowCloseIcon", true);
            builder.AddComponentParameter(32, "Visible", ShowConfirmationDialog);
            // Writing the value back keeps ShowConfirmationDialog in step when the dialog closes
            // itself, for example via the close icon. Otherwise the next render would pass true
            // and reopen it.
            builder.AddComponentParameter(33, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { ShowConfirmationDialog = value; }));
            builder.AddComponentParameter(34, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(35);
                dialog.AddComponentParameter(36, "Header", (RenderFragment)(header => header.AddContent(37, Header)));
                dialog.AddComponentParameter(38, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<WarningAlert>(39);
                    content.AddComponentParameter(40, "Message", string.IsNullOrEmpty(ConfirmationDialogText) ? Content : ConfirmationDialogText);
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
                dialog.OpenComponent<DialogButtons>(41);
                dialog.AddComponentParameter(42, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(43);
                    buttons.AddComponentParameter(44, "CssClass", "default-button");
                    buttons.AddComponentParameter(45, "IconCss", "fa-solid fa-check fa-solid-white");
                    buttons.AddComponentParameter(46, "IsPrimary", true);
                    buttons.AddComponentParameter(47, "Content", Ok);
                    // Confirming goes to HandleInvoke rather than HandleClick, so the dialog is
                    // not reopened and the OnClick callback runs.
                    buttons.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleInvoke));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            // The reason prompt: what is typed goes to Reason, which HandleInvoke passes to
            // OnReasonSpecefied.
            builder.OpenComponent<SfDialog>(49);
            builder.AddComponentParameter(50, "Width", "380px");
            builder.AddComponentParameter(51, "IsModal", true);
            builder.AddComponentParameter(52, "AllowDragging", true);
            builder.AddComponentParameter(53, "ShowCloseIcon", true);
            builder.AddComponentParameter(54, "Visible", ShowReasonDialog);
            // Same write-back as for the confirmation dialog, keeping ShowReasonDialog in step
            // with the dialog's own closing.
            builder.AddComponentParameter(55, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { ShowReasonDialog = value; }));
            builder.AddComponentParameter(56, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(57);
                dialog.AddComponentParameter(58, "Header", (RenderFragment)(header => header.AddContent(59, Header)));
                dialog.AddComponentParameter(60, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<SfTextBox>(61);
                    content.AddComponentParameter(62, "Placeholder", Label);
                    content.AddComponentParameter(63, "Value", Reason);
                    content.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Reason = value));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
                dialog.OpenComponent<DialogButtons>(65);
                dialog.AddComponentParameter(66, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(67);
                    buttons.AddComponentParameter(68, "CssClass", "default-button");
                    buttons.AddComponentParameter(69, "IconCss", "fa-solid fa-check fa-solid-white");
                    buttons.AddComponentParameter(70, "IsPrimary", true);
                    buttons.AddComponentParameter(71, "Content", Ok);
                    buttons.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleInvoke));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        public async Task HandleClick()
        {
            try
            {
                if (IsDisabled) { return; }
                else if (SpecifyReason)
                {
                    ShowReasonDialog = true;
                    return;
                }
                else if (Confirm)
                {
                    ShowConfirmationDialog = true;
                    return;
                }
                else if (!string.IsNullOrEmpty(NavLink))
                {
                    NavManager.NavigateTo(NavLink, false, false);
                }
                // Guards against a second click while an earlier OnClick is still being awaited.
                // That call set IsLoading and has not yet cleared it.
                if (IsLoading) { return; }
                IsLoading = true;
                // IsLoading is set before the await, so the render that happens while the callback
                // is pending shows the spinner.
                await OnClick.InvokeAsync();
                IsLoading = false;
            }
            catch (HttpRequestException)
            {
                throw;
            }
            finally
            {
                // Runs on success and on any exception, so the button never stays stuck in the
                // loading state after HandleClick.
                IsLoading = false;
            }
        }
        /// <summary>
        /// Both dialogs are closed before the callback runs, so the spinner, not the dialog, is
        /// shown while it is awaited. The callback receives Reason only in the SpecifyReason flow.
        /// </summary>
        public async Task HandleInvoke()
        {
            ShowConfirmationDialog = false;
            ShowReasonDialog = false;
            IsLoading = true;
            if (SpecifyReason)
            {
                await OnReasonSpecefied.InvokeAsync(Reason);
            }
            else
            {
                await OnClick.InvokeAsync();
            }
            IsLoading = false;
        }
        /// <summary>
        /// StartLoading and EndLoading let a parent holding a reference to this button drive the
        /// spinner outside the click flow. StateHasChanged is called because no event callback
        /// triggers a render here.
        /// </summary>
        public void StartLoading()
        {
            IsLoading = true;
            StateHasChanged();
        }
        public void EndLoading()
        {
            IsLoading = false;
            StateHasChanged();
        }
        /// <summary>
        /// IsWhite overrides Color. For example, Color Teal with IsWhite false falls to the default
        /// arm, and Navy, the default colour, maps to "default-button".
        /// </summary>
        public string SetColor()
        {
            return IsWhite ? "white-button" : Color switch
            {
                Colors.Blue => "blue-button",
                Colors.White => "white-button",
                Colors.Red => "red-button",
                Colors.Green => "green-button",
                Colors.Purple => "purple-button",
                Colors.Navy => "default-button",
                _ => "purple-button ",
            };
        }
    }
}
