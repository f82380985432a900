/*
 * Renders a button whose OnClick callback runs only after an optional manager sign-in and an
 * optional confirmation, plus the two modal Syncfusion dialogs that carry out those steps. A click
 * first checks the DisableButtons flag on the injected PosButtonService and this button's
 * IsDisabled, and reports through OnError when either is set. Otherwise it raises the flag and
 * either calls InvokeAction at once (when HasPermission is true) or opens the credentials dialog.
 * That dialog edits the credentials object through two text boxes and a NumPad, and its Ok button
 * calls InvokeAction. InvokeAction validates the input, asks BillingPermissionService about Claim,
 * then opens the confirmation dialog or calls ExecuteClickAction, which hands credentials to
 * OnClick and lets ResetState clear them and lower the flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.BillingComponents
{
    public class PosButton : ComponentBase
    {
        #region Parameters
        [Parameter]
        public EventCallback<userAuth> OnClick { get; set; }
        [Parameter]
        public EventCallback<bool> ChangeOptionsChanged { get; set; }
        [Parameter]
        public RenderFragment ChildContent { get; set; } = builder => builder.AddContent(0, "Default Child Content");
        [Parameter]
        public bool IsDisabled { get; set; }
        [Parameter]
        public string CssClass { get; set; } = string.Empty;
        [Parameter]
        public string Tooltip { get; set; } = string.Empty;
        [Parameter]
        public string Claim { get; set; } = string.Empty;
        [Parameter]
        public EventCallback<string> OnError { get; set; }
        [Parameter]
        public string FlowDirection { get; set; } = "up";
        [Parameter]
        public bool RequiresConfirmation { get; set; }
        [Parameter]
        public bool Confirm { get; set; }
        [Parameter]
        public bool HasPermission { get; set; } = true;
        [Parameter]
        public string ConfirmationDialogText { get; set; } = string.Empty;
        #endregion

        #region Properties
        /// <summary>
        /// Chooses which credential the NumPad edits. Clicking the ID or Password area sets it, and
        /// it starts true so keypad input goes to the ID first.
        /// </summary>
        public bool isIdSelected { get; set; } = true;
        /// <summary>
        /// Holds the last exception message from validation, the permission check or the OnClick
        /// handler, and is shown at the top of the credentials dialog.
        /// </summary>
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// ResetState replaces this with a new instance rather than clearing it. A handler that
        /// kept the object passed to OnClick therefore still holds the old values.
        /// </summary>
        public userAuth credentials { get; set; } = new userAuth();
        public bool _isAuthDialogVisible { get; set; }
        public bool _isConfirmationDialogVisible { get; set; }
        public bool ShowPassword { get; set; }
        #endregion

        #region Services
        [Inject]
        public PosButtonService PosButtonService { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject]
        public BillingPermissionService PosPermissionService { get; set; }
        #endregion

        #region Methods
        private string Translate(string key) => DictionaryService.GetDictionaryValue(key);
        /// <summary>
        /// These three properties pick English or fixed Arabic text from IsEnglish each time they
        /// are read, so they follow a language switch on the next render.
        /// </summary>
        public string Header => DictionaryService.IsEnglish ? "Confirmation" : "تأكيد";
        public string Content => DictionaryService.IsEnglish ? "Are you sure you want to continue?" : "هل أنت متأكد أنك تريد الاستمرار";
        public string Ok => DictionaryService.IsEnglish ? "Yes" : "نعم";

        private void HandleNumKeyClicked(string key)
        {
            // Appends to whichever field is selected. For example, with isIdSelected true,
            // Username "12" and key "3" give "123"; a null Username concatenates as empty, so it
            // gives "3".
            string currentValue = isIdSelected ? credentials.Username : credentials.Password;
            string updatedValue = currentValue + key;
            if (isIdSelected)
                credentials.Username = updatedValue;
            else
                credentials.Password = updatedValue;
        }

        public void HandleBackSpaceClicked()
        {
            // Drops the last character, turning "123" into "12". The length checks keep Remove
            // from being called on an empty string.
            if (isIdSelected && !string.IsNullOrEmpty(credentials.Username) && credentials.Username.Length > 0)
                credentials.Username = credentials.Username.Remove(credentials.Username.Length - 1);
            else if (!string.IsNullOrEmpty(credentials.Password) && credentials.Password.Length > 0)
                credentials.Password = credentials.Password.Remove(credentials.Password.Length - 1);
        }

        private void HandleClearClicked()
        {
            if (isIdSelected)
                credentials.Username = string.Empty;
            else
                credentials.Password = string.Empty;
        }

        public async Task OnButtonClick()
        {
            // The disabled check sits here rather than in rendering, because the div's onclick is
            // always bound. A disabled button still reacts by sending the translated message to
            // OnError.
            if (PosButtonService.DisableButtons || IsDisabled)
            {
                await OnError.InvokeAsync(Translate("Action Has Been Disabled By Adminsitrator."));
                return;
            }

            // Raised before any awaited work, so a second click during the permission check or the
            // OnClick handler hits the guard above.
            PosButtonService.DisableButtons = true;

            if (HasPermission)
                await InvokeAction();
            else
                _isAuthDialogVisible = true;
        }

        private async Task InvokeAction()
        {
            try
            {
                // Serves both the direct click path and the credentials dialog's Ok button. Only
                // when HasPermission is false are the entered credentials checked.
                if (!HasPermission)
                {
                    ValidateCredentials();
                    if (!await CheckPermission()) throw new UnauthorizedAccessException(Translate("Not Authorized"));
                }

                // Reached only after the checks pass, so on failure the dialog stays open and
                // shows Message for another attempt.
                _isAuthDialogVisible = false;

                // With confirmation required, this branch only opens the dialog. The action then
                // runs from the confirmation dialog's Ok button.
                if (RequiresConfirmation) _isConfirmationDialogVisible = true;
                else await ExecuteClickAction();
            }
            catch (Exception ex)
            {
                // Turns validation and authorization failures into text shown in the credentials
                // dialog instead of letting them escape the event handler.
                Message = ex.Message;
                PosButtonService.DisableButtons = false;
            }
            finally
            {
                // Lowers the flag on every exit from this method, whichever branch ran.
                PosButtonService.DisableButtons = false;
            }
        }

        private void ValidateCredentials()
        {
            // Whitespace-only input counts as missing. For example, a Username of "  " fails here
            // before the digit check runs.
            if (string.IsNullOrWhiteSpace(credentials.Username) || string.IsNullOrWhiteSpace(credentials.Password))
                throw new ArgumentException(Translate("Invalid Credentials"));

            // The ID must be ASCII-free of everything but digits: "1234" passes, while "12a4" or "
            // 123" is rejected with the same message as empty input.
            if (!Regex.IsMatch(credentials.Username, "^\\d+$"))
                throw new ArgumentException(Translate("Invalid Credentials"));
        }

        private async Task<bool> CheckPermission()
        {
            // For example, Claim "" returns true with no service call. Claim "X" sends the entered
            // ID, password and "X" to CheckPerm and returns its answer.
            if (string.IsNullOrEmpty(Claim)) return true;

            // The null substitutions keep CheckPermView fields non-null, though InvokeAction has
            // already rejected empty values before calling this.
            return await PosPermissionService.CheckPerm(new CheckPermView()
            {
                Id = credentials.Username ?? string.Empty,
                Password = credentials.Password ?? string.Empty,
                Claim = Claim
            });
        }

        private async Task ExecuteClickAction()
        {
            try
            {
                // Exceptions thrown by the parent's handler are caught into Message rather than
                // propagated.
                await OnClick.InvokeAsync(credentials);
            }
            catch (Exception ex)
            {
                Message = ex.Message;
            }
            finally
            {
                // Runs whether or not the handler threw, so credentials are cleared and buttons
                // re-enabled after every attempt.
                ResetState();
            }
        }

        public async Task ConfirmAction()
        {
            // Hides the dialog before awaiting the action, so it does not stay on screen while the
            // handler runs.
            _isConfirmationDialogVisible = false;
            await ExecuteClickAction();
        }

        /// <summary>
        /// Bound to the credentials dialog's OnClose. Dismissing the dialog re-enables buttons, but
        /// the typed credentials are kept for the next opening.
        /// </summary>
        private void CloseDialogs()
        {
            _isAuthDialogVisible = false;
            PosButtonService.DisableButtons = false;
        }

        private void ResetState()
        {
            _isConfirmationDialogVisible = false;
            credentials = new userAuth();
            PosButtonService.DisableButtons = false;
        }
        #endregion

        #region Rendering
        /// <summary>
        /// Sequence numbers are literal and each is used once. Blazor's diffing matches elements by
        /// them, so they must not be computed or reused when markup is added.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Button
            builder.OpenElement(0, "div");
            // Falls back to the "button" class only when no CssClass is given. A supplied class
            // replaces it rather than adding to it.
            builder.AddAttribute(1, "class", string.IsNullOrEmpty(CssClass) ? "button" : CssClass);
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonClick));
            builder.AddAttribute(3, "tooltip", Tooltip);
            builder.AddAttribute(4, "flow", FlowDirection);
            builder.AddContent(5, ChildContent);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n\n");

            // Manager credentials dialog
            builder.OpenComponent<SfDialog>(7);
            builder.AddAttribute(8, "Width", "300px");
            builder.AddAttribute(9, "IsModal", true);
            builder.AddAttribute(10, "ShowCloseIcon", true);
            // Visible and VisibleChanged form a two-way binding, so closing with the close icon
            // writes false back into _isAuthDialogVisible.
            builder.AddAttribute(11, "Visible", _isAuthDialogVisible);
            builder.AddAttribute(12, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { _isAuthDialogVisible = value; }));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(14);
                // The close event is what lowers DisableButtons when the user abandons sign-in.
                dialog.AddAttribute(15, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseDialogs));
                dialog.CloseComponent();
                dialog.AddMarkupContent(16, "\n    ");

                dialog.OpenComponent<DialogTemplates>(17);
                dialog.AddAttribute(18, "Header", (RenderFragment)(header =>
                    header.AddContent(19, DictionaryService.GetDictionaryValue("Manager Credentials"))));
                dialog.AddAttribute(20, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(21, "form");
                    content.OpenElement(22, "div");
                    content.AddAttribute(23, "class", "d-flex flex-column gap-3");

                    content.OpenElement(24, "div");
                    content.AddAttribute(25, "class", "d-flex justify-content-center error-message");
                    content.AddContent(26, Message);
                    content.CloseElement();
                    content.AddMarkupContent(27, "\n                    ");

                    // ID input
                    content.OpenElement(28, "div");
                    content.AddAttribute(29, "class", "credentials-input");
                    // Both the wrapper div and the text box set the selection, so clicking either
                    // the label or the box sends keypad input to the ID.
                    content.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { isIdSelected = true; }));
                    content.AddContent(31, DictionaryService.GetDictionaryValue("ID"));
                    content.AddMarkupContent(32, "\n                        ");
                    content.OpenComponent<SfTextBox>(33);
                    content.AddAttribute(34, "Autocomplete", AutoComplete.Off);
                    content.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { isIdSelected = true; }));
                    content.AddAttribute(36, "Placeholder", DictionaryService.GetDictionaryValue("ID"));
                    // Value, ValueChanged and ValueExpression together match what @bind-Value
                    // generates. Typing and keypad presses therefore update the same
                    // credentials.Username field.
                    content.AddAttribute(37, "Value", credentials.Username);
                    content.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { credentials.Username = value; }));
                    content.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => credentials.Username));
                    content.CloseComponent();
                    content.CloseElement();
                    content.AddMarkupContent(40, "\n                    ");

                    // Password input
                    content.OpenElement(41, "div");
                    content.AddAttribute(42, "class", "credentials-input");
                    content.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { isIdSelected = false; }));
                    content.AddContent(44, DictionaryService.GetDictionaryValue("Password"));
                    content.AddMarkupContent(45, "\n                        ");
                    content.OpenElement(46, "div");
                    content.AddAttribute(47, "class", "d-flex");
                    content.OpenComponent<SfTextBox>(48);
                    content.AddAttribute(49, "Autocomplete", AutoComplete.Off);
                    content.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { isIdSelected = false; }));
                    content.AddAttribute(51, "Placeholder", DictionaryService.GetDictionaryValue("Password"));
                    // ShowPassword switches the input between masked and plain text. The eye
                    // button below toggles it and swaps its icon to match.
                    content.AddAttribute(52, "Type", ShowPassword ? InputType.Text : InputType.Password);
                    content.AddAttribute(53, "Value", credentials.Password);
                    content.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { credentials.Password = value; }));
                    content.AddAttribute(55, "ValueExpression", (Expression<Func<string>>)(() => credentials.Password));
                    content.CloseComponent();
                    content.AddMarkupContent(56, "\n                            ");
                    content.OpenElement(57, "button");
                    content.AddAttribute(58, "type", "button");
                    content.AddAttribute(59, "class", "more-options");
                    content.AddAttribute(60, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowPassword = !ShowPassword; }));
                    content.OpenElement(61, "i");
                    content.AddAttribute(62, "class", "fa-solid " + (ShowPassword ? "fa-eye-slash" : "fa-eye") + " fa-solid-white");
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                    content.AddMarkupContent(63, "\n                    ");

                    // Keypad
                    content.OpenComponent<NumPad>(64);
                    // NumPad events map onto the three edit handlers, which act on the field
                    // chosen by isIdSelected.
                    content.AddAttribute(65, "NumKeyClicked", EventCallback.Factory.Create<string>(this, HandleNumKeyClicked));
                    content.AddAttribute(66, "BackSpaceClicked", EventCallback.Factory.Create(this, HandleBackSpaceClicked));
                    content.AddAttribute(67, "ClearClicked", EventCallback.Factory.Create(this, HandleClearClicked));
                    content.CloseComponent();

                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
                dialog.AddMarkupContent(68, "\n    ");

                dialog.OpenComponent<DialogButtons>(69);
                dialog.AddAttribute(70, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(71);
                    buttons.AddAttribute(72, "CssClass", "default-button");
                    buttons.AddAttribute(73, "IconCss", "fa-solid fa-check fa-solid-white");
                    buttons.AddAttribute(74, "IsPrimary", true);
                    buttons.AddAttribute(75, "Content", DictionaryService.GetDictionaryValue("Ok"));
                    // In this dialog HasPermission is false, so InvokeAction validates the
                    // credentials and checks the claim before acting.
                    buttons.AddAttribute(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, InvokeAction));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(77, "\n\n");

            // Confirmation dialog
            builder.OpenComponent<SfDialog>(78);
            // The style block's #ConfirmationBox_dialog-header and #ConfirmationBox_title
            // selectors are built from this ID. Renaming it drops that styling.
            builder.AddAttribute(79, "ID", "ConfirmationBox");
            builder.AddAttribute(80, "Width", "300px");
            builder.AddAttribute(81, "IsModal", true);
            builder.AddAttribute(82, "ShowCloseIcon", true);
            builder.AddAttribute(83, "Visible", _isConfirmationDialogVisible);
            builder.AddAttribute(84, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { _isConfirmationDialogVisible = value; }));
            builder.AddAttribute(85, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(86);
                dialog.AddAttribute(87, "Header", (RenderFragment)(header => header.AddContent(88, Header)));
                dialog.AddAttribute(89, "Content", (RenderFragment)(content =>
                {
                    // Uses the caller's text when supplied, and otherwise the generic localized
                    // question.
                    if (string.IsNullOrEmpty(ConfirmationDialogText))
                        content.AddContent(90, Content);
                    else
                        content.AddContent(91, ConfirmationDialogText);
                }));
                dialog.CloseComponent();
                dialog.AddMarkupContent(92, "\n    ");

                dialog.OpenComponent<DialogButtons>(93);
                dialog.AddAttribute(94, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(95);
                    buttons.AddAttribute(96, "CssClass", "default-button");
                    buttons.AddAttribute(97, "IsPrimary", true);
                    buttons.AddAttribute(98, "Content", Ok);
                    // Runs the click action directly, and its ResetState hides this dialog and
                    // clears credentials afterwards.
                    buttons.AddAttribute(99, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExecuteClickAction));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(100, "\n\n\n");

            // Emitted with every render of each button instance. It hides the browser's own
            // password-reveal and clear icons so only the eye toggle appears, and darkens the
            // dialog overlay.
            builder.AddMarkupContent(101, "<style>\n    .more-options {\n        background-color: transparent;\n        border: none;\n        color: white;\n    }\n\n    input::-ms-reveal,\n    input::-ms-clear {\n        display: none;\n    }\n\n    .e-dlg-overlay {\n        background-color: rgb(0 0 0 / 55%) !important;\n    }\n\n    div#ConfirmationBox_dialog-header {\n        background: var(--sn-primary);\n        color: white;\n    }\n\n    div#ConfirmationBox_title {\n        color: white;\n    }\n\n    #ConfirmationBox span.e-icon-dlg-close.e-icons.e-btn-icon {\n        color: white;\n        font-weight: bold;\n    }\n\n    .option-type {\n        background-color: var(--sn-primary);\n        display: flex;\n        align-items: center;\n        justify-content: center;\n        gap: 1rem;\n        color: white;\n        font-size: calc(0.8rem + 0.9vw);\n        font-weight: 600;\n        cursor: pointer;\n        border-radius: 6px;\n        padding: 6px;\n        height: 8.2rem;\n        text-align: center;\n    }\n\n        .option-type:hover {\n            background-color: var(--sn-secondary);\n        }\n\n</style>");
        }
        #endregion
    }
}
