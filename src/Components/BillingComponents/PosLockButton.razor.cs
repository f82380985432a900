/*
 * Renders its child content inside a clickable div that opens a modal password dialog, then signs
 * in the clerk taken from the current claims using that password. OnInitializedAsync reads the
 * device info and user id once, and Invoke copies them into the shared credentials object before
 * calling Login, or ReLogin when ReloginOnly is set. After a successful call it raises OnClick
 * with those credentials and closes the dialog, and closing the dialog resets the credentials and
 * the message. If the call throws a JsonException that reports an active session, a second warning
 * dialog offers HandleReLogin, which reuses the password already typed. All visible text comes
 * from DictionaryService.ChosenDictionary, and both dialogs switch to right-to-left when the
 * language is not English.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper.BillingAuth;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.BillingComponents
{
    public class PosLockButton : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; } = builder => builder.AddContent(0, "Default Child Content");

        [Inject]
        public DictionaryService DictionaryService { get; set; } = null!;

        [Inject]
        public BillingAuthService authService { get; set; } = null!;

        [Inject]
        public BillingHelperMethods _HelperMethods { get; set; } = null!;

        [Parameter]
        public bool DisableButton { get; set; } = false;

        [Parameter]
        public bool ReloginOnly { get; set; } = false;

        /// <summary>
        /// Raised only after Login or ReLogin returns without throwing, and awaited before the
        /// dialog closes. The handler gets the same object that was sent to the auth service.
        /// </summary>
        [Parameter]
        public EventCallback<userAuth> OnClick { get; set; }

        /// <summary>
        /// Shared buffer for the text box and the keypad. After a success it is replaced with a new
        /// instance, so the object handed to OnClick is not changed by later typing.
        /// </summary>
        public userAuth credentials { get; set; } = new();

        /// <summary>
        /// Holds the claims user id as a string. It stays empty if OnInitializedAsync fails, and
        /// then Invoke sends an empty Username and Id.
        /// </summary>
        public string UserID { get; set; } = string.Empty;

        private bool _showAuthDialog;

        public string Message { get; set; } = string.Empty;

        public string DeviceInfo { get; set; } = string.Empty;

        /// <summary>
        /// This starts as false, so keypad digits go to Password from the first tap. Invoke
        /// overwrites Username from the claims, so nothing typed into it would be kept.
        /// </summary>
        public bool IdIsSelected { get; set; } = false;

        public bool ShowAuthDialog
        {
            get => _showAuthDialog;
            // The setter acts only when the value changes. Switching to false runs Close, so any
            // path that hides the dialog also clears the password and the error text. Switching to
            // true resets nothing.
            set
            {
                if (_showAuthDialog != value)
                {
                    _showAuthDialog = value;
                    if (!_showAuthDialog)
                    {
                        Close();
                    }
                }
            }
        }

        public bool ShowPassword { get; set; }

        public bool ShowSessionDialogBox { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Device info and user id are read once per component instance. On failure the
                // error is only written to the console, and DeviceInfo and UserID keep their empty
                // defaults.
                DeviceInfo = await _HelperMethods.GetDeviceInfo();

                (int shiftID, int _userID) = await _HelperMethods.GetShiftIdAndUserIdFromClaimsAsync();

                UserID = _userID.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }
        }

        public void Close()
        {
            credentials = new userAuth();
            Message = string.Empty;
        }

        public void HandleNumKeyClicked(string Key)
        {
            // Keys are appended as text: pressing "5" when Password is "12" gives "125".
            if (IdIsSelected)
            {
                credentials.Username += Key;
            }
            else
            {
                credentials.Password += Key;
            }
        }

        public void HandleBackSpaceClicked()
        {
            // The empty checks matter because Remove(Length - 1) on an empty string would throw.
            // For example, "123" becomes "12".
            if (IdIsSelected && !string.IsNullOrEmpty(credentials.Username))
            {
                credentials.Username = credentials.Username.Remove(credentials.Username.Length - 1);
            }
            else if (!string.IsNullOrEmpty(credentials.Password))
            {
                credentials.Password = credentials.Password.Remove(credentials.Password.Length - 1);
            }
        }

        public void HandleClearClicked()
        {
            if (IdIsSelected)
            {
                credentials.Username = string.Empty;
            }
            else
            {
                credentials.Password = string.Empty;
            }
        }

        public void ButtonClicked()
        {
            // DisableButton only stops the dialog from opening. It does not close a dialog that is
            // already shown.
            if (!DisableButton)
            {
                OpenAuthDialog();
            }
        }

        public void OpenAuthDialog()
        {
            ShowAuthDialog = true;
        }

        public void CloseAuthDialog()
        {
            ShowAuthDialog = false;
        }

        public async Task Invoke()
        {
            try
            {
                // Clears the previous error first, so a message shown now belongs to this attempt.
                Message = string.Empty;

                // Any Username typed earlier is replaced here, on every attempt, by the claims
                // user id.
                credentials.Username = UserID;
                credentials.Id = UserID;
                credentials.DeviceInfo = DeviceInfo;

                // Whitespace-only passwords are rejected here. The thrown message goes to the
                // general catch, which shows it in the dialog.
                if (string.IsNullOrWhiteSpace(credentials.Password))
                {
                    throw new Exception(DictionaryService.ChosenDictionary["Please provide a password to proceed."]);
                }

                if (ReloginOnly)
                {
                    // The flag stays set on this credentials object until it is replaced after a
                    // success.
                    credentials.ByPassSessionValidation = true;
                    await authService.ReLogin(credentials);
                }
                else
                {
                    await authService.Login(credentials);
                }

                // If the OnClick handler throws, the general catch shows its message and the
                // dialog stays open with the password kept.
                await OnClick.InvokeAsync(credentials);

                // This runs Close through the setter, which already swaps in fresh credentials.
                // The next line replaces them once more.
                ShowAuthDialog = false;

                credentials = new();
            }
            catch (SoldaRa.Shared.CustomException.JsonException e)
            {
                Message = e.ExceptionMessage;

                // The credentials are not reset on failure. That lets HandleReLogin send the same
                // password after the user confirms the warning.
                if (e.IsSessionActive)
                {
                    ShowSessionDialogBox = true;
                }
            }
            catch (Exception ex)
            {
                Message = ex.Message;
            }
        }

        public async Task HandleReLogin()
        {
            try
            {
                // Hides the warning first. The auth dialog is still open behind it and still holds
                // the typed password.
                ShowSessionDialogBox = false;

                Message = "";

                credentials.Username = UserID;
                credentials.Id = UserID;
                credentials.DeviceInfo = DeviceInfo;

                // Unlike Invoke, only null or empty is rejected here, so a whitespace password is
                // passed on to ReLogin.
                if (string.IsNullOrEmpty(credentials.Password))
                {
                    throw new Exception(DictionaryService.ChosenDictionary["Please provide a password to proceed."]);
                }

                // This path always calls ReLogin, whatever ReloginOnly is set to.
                await authService.ReLogin(credentials);

                await OnClick.InvokeAsync(credentials);

                ShowAuthDialog = false;

                credentials = new();
            }
            catch (SoldaRa.Shared.CustomException.JsonException e)
            {
                Message = e.ExceptionMessage;
            }
            catch (Exception ex)
            {
                Message = ex.Message;
            }
        }

        public void CloseDialogBox()
        {
            ShowSessionDialogBox = false;
        }

        /// <summary>
        /// The sequence numbers are fixed literals, one per call site, and Blazor's diffing uses
        /// them to match frames between renders. Gaps in the numbering are harmless, but the values
        /// must not be computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "button");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ButtonClicked));
            builder.AddContent(3, ChildContent);
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(5);
            builder.AddAttribute(6, "Width", "300px");
            builder.AddAttribute(7, "IsModal", true);
            builder.AddAttribute(8, "ShowCloseIcon", true);
            builder.AddAttribute(9, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddAttribute(10, "Visible", ShowAuthDialog);
            // Closing with the close icon goes through ShowAuthDialog, which then clears the
            // credentials and the message.
            builder.AddAttribute(11, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowAuthDialog = value));
            // These fragments are built again on every render, so they always read the current
            // Message, credentials and ShowPassword.
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(13);
                dialog.AddAttribute(14, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(15, DictionaryService.ChosenDictionary["Clerk Credentials"]);
                }));
                dialog.AddAttribute(16, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(17, "div");
                    content.AddAttribute(18, "class", "d-flex flex-column gap-3");

                    content.OpenElement(19, "div");
                    content.AddAttribute(20, "class", "d-flex justify-content-center error-message");
                    content.AddContent(21, Message);
                    content.CloseElement();

                    content.OpenElement(23, "div");
                    content.AddAttribute(24, "class", "credentials-input");
                    // Clicking the password area sets IdIsSelected to false, so keypad input goes
                    // to Password.
                    content.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IdIsSelected = false));
                    content.AddContent(26, DictionaryService.ChosenDictionary["Password"]);

                    content.OpenElement(28, "div");
                    content.AddAttribute(29, "class", "d-flex");

                    content.OpenComponent<SfTextBox>(30);
                    content.AddAttribute(31, "Autocomplete", AutoComplete.Off);
                    content.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IdIsSelected = false));
                    content.AddAttribute(33, "Placeholder", DictionaryService.ChosenDictionary["Password"]);
                    // The eye button switches between masked and plain text. The value stays the
                    // same either way.
                    content.AddAttribute(34, "Type", ShowPassword ? InputType.Text : InputType.Password);
                    content.AddAttribute(35, "Value", credentials.Password);
                    // Together with Value, this gives two-way binding. Text typed in the box and
                    // keypad edits both end up in credentials.Password.
                    content.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => credentials.Password = value));
                    content.AddAttribute(37, "ValueExpression", (Expression<Func<string>>)(() => credentials.Password));
                    content.CloseComponent();

                    content.OpenElement(39, "button");
                    content.AddAttribute(40, "type", "button");
                    content.AddAttribute(41, "class", "more-options");
                    content.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPassword = !ShowPassword));
                    content.OpenElement(43, "i");
                    content.AddAttribute(44, "class", "fa-solid " + (ShowPassword ? "fa-eye-slash" : "fa-eye") + " fa-solid-white");
                    content.CloseElement();
                    content.CloseElement();

                    content.CloseElement();
                    content.CloseElement();

                    content.OpenComponent<NumPad>(46);
                    // These are EventCallbacks, so each keypad press re-renders the component and
                    // the text box shows the updated password.
                    content.AddAttribute(47, "NumKeyClicked", EventCallback.Factory.Create<string>(this, HandleNumKeyClicked));
                    content.AddAttribute(48, "BackSpaceClicked", EventCallback.Factory.Create(this, HandleBackSpaceClicked));
                    content.AddAttribute(49, "ClearClicked", EventCallback.Factory.Create(this, HandleClearClicked));
                    content.CloseComponent();

                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogButtons>(51);
                dialog.AddAttribute(52, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(53);
                    buttons.AddAttribute(54, "CssClass", "default-button");
                    buttons.AddAttribute(55, "IsPrimary", true);
                    buttons.AddAttribute(56, "IconCss", "fa-solid fa-caret-square-right");
                    buttons.AddAttribute(57, "IconPosition", IconPosition.Right);
                    buttons.AddAttribute(58, "Content", DictionaryService.ChosenDictionary["Access"]);
                    // The EventCallback awaits Invoke and then re-renders, so an error set in
                    // Message appears without further calls.
                    buttons.AddAttribute(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Invoke));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SfDialog>(61);
            // The ActiveSession id is the hook for the footer style in the markup below.
            builder.AddAttribute(62, "ID", "ActiveSession");
            builder.AddAttribute(63, "IsModal", true);
            builder.AddAttribute(64, "Width", "570px");
            builder.AddAttribute(65, "ShowCloseIcon", true);
            builder.AddAttribute(66, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddAttribute(67, "Visible", ShowSessionDialogBox);
            builder.AddAttribute(68, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowSessionDialogBox = value));
            builder.AddAttribute(69, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(70);
                dialog.AddAttribute(71, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(72, DictionaryService.ChosenDictionary["Warning"]);
                }));
                dialog.AddAttribute(73, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<WarningAlert>(74);
                    content.AddAttribute(75, "Message", DictionaryService.ChosenDictionary["We Have Detected An Active Session. Would You Like To End It?"]);
                    content.CloseComponent();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogButtons>(77);
                dialog.AddAttribute(78, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(79);
                    buttons.AddAttribute(80, "CssClass", "default-button");
                    buttons.AddAttribute(81, "IsPrimary", true);
                    buttons.AddAttribute(82, "IconCss", "fa-solid fa-check");
                    buttons.AddAttribute(83, "Content", DictionaryService.ChosenDictionary["Ok"]);
                    // Ok retries the login with ReLogin. Cancel only hides the warning and leaves
                    // the auth dialog open with its message.
                    buttons.AddAttribute(84, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReLogin));
                    buttons.CloseComponent();

                    buttons.OpenComponent<DialogButton>(86);
                    buttons.AddAttribute(87, "CssClass", "white-button");
                    buttons.AddAttribute(88, "IsPrimary", false);
                    buttons.AddAttribute(89, "IconCss", "fa-solid fa-times");
                    buttons.AddAttribute(90, "Content", DictionaryService.ChosenDictionary["Cancel"]);
                    buttons.AddAttribute(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialogBox));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            // Hides the browser's own reveal and clear buttons so only the eye toggle shows. It
            // also lays out the ActiveSession footer in reverse row order, so Ok, added first,
            // appears after Cancel.
            builder.AddMarkupContent(93, "<style>\n    .more-options {\n        background-color: transparent;\n        border: none;\n        color: white;\n    }\n\n    i {\n        font-size: 20px;\n    }\n\n    input::-ms-reveal,\n    input::-ms-clear {\n        display: none;\n    }\n\n    #ActiveSession .e-footer-content {\n        display: flex !important;\n        gap: 1.5rem;\n        flex-direction: row-reverse;\n    }\n\n</style>");
        }
    }
}
