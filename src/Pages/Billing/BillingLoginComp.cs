/*
 * Shows a modal dialog that unlocks the billing page: the user enters a numeric ID and a password,
 * and a successful login navigates to /POS/Billing. On initialisation it loads the current user,
 * the saved numpad preference, the connectivity state and the company info, then prefills
 * credentials and sets IsRender so the form replaces the loading banner. The credentials object is
 * shared state: the text boxes, the on-screen NumPad, the Keyboard and the OpenPosShift component
 * all edit it, and IdIsSelected decides which field the numpad changes. When authService.Login
 * throws a JsonException, its flags open either the active-session warning, which leads to
 * HandleReLogin, or the no-shift prompt. That prompt opens OpenPosShift, which calls back into
 * HandleCreatedNewShift and runs HandleLogin again.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Blazored.Toast;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Helper.BillingAuth;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.Services.BillingServices;
using JsonException = SoldaRa.Shared.CustomException.JsonException;

namespace GaldaTra.Common.Pages.Billing
{
    /// <summary>
    /// LayoutAttribute only takes effect when the component is reached through routing; the page is
    /// then wrapped in EmptyLayout.
    /// </summary>
    [Microsoft.AspNetCore.Components.LayoutAttribute(typeof(EmptyLayout))]
    public class BillingLoginComp : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Injected services. authService performs Login and ReLogin, _HelperMethods checks
        /// connectivity and records device info, DictionaryService translates every visible string,
        /// and localStorageService persists the numpad preference.
        /// </summary>
        [Inject] public BillingAuthService authService { get; set; }
        [Inject] public NavigationManager navigationManager { get; set; }
        [Inject] public BillingCompanyService CompanyService { get; set; }
        [Inject] public DictionaryService DictionaryService { get; set; }
        [Inject] public IAppLocalStorageService localStorageService { get; set; }
        [Inject] public IToastService toastService { get; set; }
        [Inject] public BillingHelperMethods _HelperMethods { get; set; }
        [Inject] public UserService _UserService { get; set; }

        /// <summary>
        /// Backing field for Visibility. Only the property setter changes it.
        /// </summary>
        private bool _Visibility;

        [Parameter]
        public bool Visibility
        {
            get { return _Visibility; }
            // The parent is notified only when the value actually changes. If a parent sets the
            // same value again, the callback does not fire, so a two-way binding cannot loop.
            set
            {
                if (_Visibility != value)
                {
                    _Visibility = value;
                    VisibilityChanged.InvokeAsync(value);
                }
            }
        }

        /// <summary>
        /// Lets a parent use two-way binding on Visibility. The main dialog's VisibleChanged goes
        /// through the Visibility setter, so closing the dialog with its close icon reaches the
        /// parent here.
        /// </summary>
        [Parameter] public EventCallback<bool> VisibilityChanged { get; set; }

        /// <summary>
        /// Replaced with a new instance during initialisation, and again when HandleLogin receives
        /// an external login. The form, numpad, keyboard and OpenPosShift all read from or write to
        /// whichever instance is current.
        /// </summary>
        public userAuth credentials { get; set; } = new();
        /// <summary>
        /// Reset to an empty instance when the company lookup or the connectivity check throws.
        /// </summary>
        public CompanyView CompanyInfo { get; set; } = new();

        /// <summary>
        /// Set from JsonException.IsSessionActive and bound to the active-session warning dialog.
        /// </summary>
        public bool ShowSessionDialogBox { get; set; } = false;
        /// <summary>
        /// Bound to OpenPosShift's Visibility. ShowShiftOpeningBox sets it when the user accepts
        /// the no-shift prompt.
        /// </summary>
        public bool ShowCreateNewSessionDialogBox { get; set; } = false;
        /// <summary>
        /// Set from JsonException.CanOpenNewSession and bound to the "Open New Session?" dialog.
        /// </summary>
        public bool ShowNewSessionDialogBox { get; set; } = false;
        /// <summary>
        /// Opens the on-screen Keyboard, which edits only the password.
        /// </summary>
        public bool ShowKeyboard { get; set; } = false;
        /// <summary>
        /// Switches the password box between the Password and Text input types.
        /// </summary>
        public bool ShowPassword { get; set; } = false;
        /// <summary>
        /// Shows "Checking Credentials" while a login call is pending. HandleLogin clears it in its
        /// finally block, and the exception handlers also clear it.
        /// </summary>
        public bool ShowSpinnerDialogBox { get; set; } = false;
        /// <summary>
        /// Mirrors the "NumPadIsOpen" local-storage key, so the choice survives reloads.
        /// </summary>
        public bool ShowNumPad { get; set; } = false;
        /// <summary>
        /// False until initialisation completes without an exception. While it is false, only the
        /// banner image is drawn in place of the form.
        /// </summary>
        public bool IsRender { get; set; } = false;
        /// <summary>
        /// Set when GetUserDetails throws.
        /// </summary>
        public bool UserIsLoggedOut { get; set; } = false;
        /// <summary>
        /// Text shown above the form and passed to OpenPosShift. It is run through the dictionary
        /// again at render time, so both dictionary keys and raw exception text can end up here.
        /// </summary>
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// Null when the user lookup failed. A null value keeps the ID field visible and switches
        /// DeviceInfo to the default label.
        /// </summary>
        public UserDto? UserDetails { get; set; }

        /// <summary>
        /// True means numpad keys, backspace and clear act on credentials.Id. False means they act
        /// on credentials.Password.
        /// </summary>
        public bool IdIsSelected { get; set; } = true;
        /// <summary>
        /// Colours the desktop icon next to the device name green when true and red when false.
        /// </summary>
        public bool OnlineWork { get; set; } = true;

        /// <summary>
        /// Steps run in a fixed order: user details first, then numpad preference and connectivity,
        /// then the credentials that depend on UserDetails, and IsRender last so the form only
        /// appears once the data is ready.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // A failed user lookup is handled here and does not stop initialisation; the page
                // continues with no known user and an empty ID.
                try
                {
                    UserDetails = await _UserService.GetUserDetails();
                }
                catch (Exception)
                {
                    UserIsLoggedOut = true;
                    UserDetails = null;
                }
                // An exception from local storage escapes to the outer catch, which leaves
                // IsRender false and the banner on screen.
                await GetNumpadInfo();
                await CheckInternetConnectivity();
                // Example: UserDetails with Id 42 and an empty MachineName gives Id "42" and the
                // default device label. With UserDetails null, Id becomes null and the default
                // label is used.
                credentials = new userAuth { Id = UserDetails?.Id.ToString(), DeviceInfo = string.IsNullOrEmpty(UserDetails?.MachineName) ? "GalneZa POS" : UserDetails.MachineName };
                // With a known user and ID, the ID box is hidden, so the numpad starts on the
                // password field. Otherwise it starts on the ID field.
                IdIsSelected = UserDetails == null || string.IsNullOrEmpty(credentials.Id);
                IsRender = true;
            }
            catch (Exception exc)
            {
                // Any failure here leaves IsRender false, so the form is never drawn. The toast is
                // shown by the BlazoredToasts instance that this component renders itself.
                Console.WriteLine(exc);
                OnlineWork = false;
                toastService.ShowError(DictionaryService.GetDictionaryValue("Unhandled Excepetion: Please Contact IT Departmant"));
            }
        }

        /// <summary>
        /// Both calls share one try block. If the connectivity check throws, OnlineWork keeps its
        /// previous value (true on a first run) and company info is cleared. If only the company
        /// lookup throws, OnlineWork keeps the connectivity result. No exception leaves this
        /// method.
        /// </summary>
        private async Task CheckInternetConnectivity()
        {
            try
            {
                OnlineWork = await _HelperMethods.IsConnectedToInternetAsync();
                CompanyInfo = await CompanyService.GetCompanyInfo();
            }
            catch (Exception)
            {
                CompanyInfo = new();
            }
        }

        /// <summary>
        /// Reads the stored numpad preference. When the key is missing, it writes false so later
        /// loads find a value.
        /// </summary>
        private async Task GetNumpadInfo()
        {
            bool containKey = await localStorageService.ContainKeyAsync("NumPadIsOpen");
            if (containKey)
            {
                bool value = await localStorageService.GetItemAsync<bool>("NumPadIsOpen");
                ShowNumPad = value;
            }
            else
            {
                ShowNumPad = false;
                await localStorageService.SetItemAsync<bool>("NumPadIsOpen", ShowNumPad);
            }
        }

        /// <summary>
        /// Updates the field before writing it to storage, so the next render reflects the choice
        /// even while the write is still pending. The toggle button calls this with the negated
        /// current value.
        /// </summary>
        private async Task ChangeNumpadInfo(bool newValue)
        {
            ShowNumPad = newValue;
            await localStorageService.SetItemAsync<bool>("NumPadIsOpen", newValue);
        }

        /// <summary>
        /// Closes the yes/no prompt and opens OpenPosShift. Login resumes only through its TryLogin
        /// callback.
        /// </summary>
        public void ShowShiftOpeningBox()
        {
            ShowNewSessionDialogBox = false;
            ShowCreateNewSessionDialogBox = true;
        }

        /// <summary>
        /// Appends the key to the selected field. String concatenation treats a null Id as empty,
        /// so null plus "5" gives "5".
        /// </summary>
        public void HandleNumKeyClicked(string Key)
        {
            if (IdIsSelected)
            {
                credentials.Id += Key;
                return;
            }
            credentials.Password += Key;
        }

        /// <summary>
        /// Removes the last character from the selected field. Null or empty fields are left
        /// unchanged; for example, "123" becomes "12".
        /// </summary>
        public void HandleBackSpaceClicked()
        {
            if (IdIsSelected)
            {
                if (!string.IsNullOrEmpty(credentials.Id))
                    credentials.Id = credentials.Id.Remove(credentials.Id.Length - 1);
                return;
            }
            if (!string.IsNullOrEmpty(credentials.Password))
                credentials.Password = credentials.Password.Remove(credentials.Password.Length - 1);
        }

        /// <summary>
        /// Empties only the selected field; the other field keeps its value.
        /// </summary>
        public void HandleClearClicked()
        {
            if (IdIsSelected)
                credentials.Id = string.Empty;
            else credentials.Password = string.Empty;
        }

        /// <summary>
        /// Called by the form's valid submit with no arguments, and by HandleCreatedNewShift.
        /// Passing throwexception as true lets a caller see the failure after the message and
        /// dialogs have already been updated.
        /// </summary>
        public async Task HandleLogin(userAuth? ExternalLogin = null, bool throwexception = false)
        {
            try
            {
                // An external login replaces the whole credentials object instead of copying
                // fields into it.
                if (ExternalLogin != null) credentials = ExternalLogin;
                // The ID must be one or more digits, so "0042" passes while "" or "12a" fails.
                // This check runs before the spinner appears. In .NET, \d also matches non-Latin
                // decimal digits such as Arabic-Indic ones.
                if (string.IsNullOrEmpty(credentials.Id) || !Regex.IsMatch(credentials.Id, @"^\d+$"))
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Invalid Credentials")!);
                ShowSpinnerDialogBox = true;
                // DeviceInfo is recomputed before every attempt, so any value typed or passed in
                // is overwritten with the machine name or the default label.
                credentials.DeviceInfo = string.IsNullOrEmpty(UserDetails?.MachineName) ? "GalneZa POS" : UserDetails.MachineName;
                // Device info is recorded and navigation happens only after Login returns without
                // throwing. Any failure skips both steps.
                await authService.Login(credentials);
                await _HelperMethods.SetDeviceInfo();
                // The arguments are forceLoad false and replace false: Blazor navigates in-app and
                // adds a history entry.
                navigationManager.NavigateTo("/POS/Billing", false, false);
            }
            catch (JsonException ex)
            {
                HandleJsonException(ex);
                // A bare throw rethrows with the original stack. The finally block still runs and
                // hides the spinner.
                if (throwexception) throw;
            }
            catch (Exception e)
            {
                HandleException(e);
                if (throwexception) throw;
            }
            finally
            {
                ShowSpinnerDialogBox = false;
            }
        }

        /// <summary>
        /// Copies the server's message and flags into the UI. Each dialog flag is set
        /// independently, so both dialogs can open when both flags are true. A false flag closes a
        /// dialog that is already open.
        /// </summary>
        private void HandleJsonException(JsonException ex)
        {
            Message = ex.Message;

            ShowSessionDialogBox = ex.IsSessionActive;
            ShowNewSessionDialogBox = ex.CanOpenNewSession;
            ShowSpinnerDialogBox = false;

            // Queues a render so the new message and dialog state are drawn.
            StateHasChanged();
        }

        private void HandleException(Exception e)
        {
            // Only the browser's fetch failure is turned into a network message. For any other
            // exception, Message shows the exception's own text.
            if (e.Message.Contains("TypeError: Failed to fetch"))
            {
                // The network case is matched by substring in the exception text, so the wording
                // of the fetch error must stay the same for this branch to be taken.
                Message = DictionaryService.GetDictionaryValue("Server is unavailable due to the absence of network connectivity.");
            }
            else
            {
                Message = e.Message;
            }
            ShowSpinnerDialogBox = false;

            StateHasChanged();
        }

        /// <summary>
        /// Runs from the active-session dialog's Ok button. The dialog is closed first, so it stays
        /// closed even if validation or ReLogin fails.
        /// </summary>
        public async Task HandleReLogin()
        {
            try
            {
                ShowSessionDialogBox = false;

                // Same digits-only ID rule as HandleLogin, also applied before any server call.
                if (string.IsNullOrEmpty(credentials.Id) || !Regex.IsMatch(credentials.Id, @"^\d+$"))
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Invalid Credentials")!);
                credentials.DeviceInfo = string.IsNullOrEmpty(UserDetails?.MachineName) ? "GalneZa POS" : UserDetails.MachineName;
                // Navigation runs only if ReLogin completes without throwing.
                await authService.ReLogin(credentials);
                navigationManager.NavigateTo("/POS/Billing", false, false);
            }
            catch (JsonException exc)
            {
                // This path shows ExceptionMessage, not Message, and does not touch the dialog
                // flags. The button's EventCallback re-renders the component after the handler
                // finishes.
                Message = exc.ExceptionMessage;
            }
            catch (Exception e)
            {
                Message = e.Message;
            }
        }

        /// <summary>
        /// Receives credentials from OpenPosShift's TryLogin. Id and Password are copied into the
        /// existing object, so DeviceInfo is kept. The retry then goes through the normal
        /// HandleLogin path, including its JsonException dialogs.
        /// </summary>
        private async Task HandleCreatedNewShift(userAuth Auth)
        {
            credentials.Id = Auth.Id;
            credentials.Password = Auth.Password;
            await HandleLogin();
        }

        /// <summary>
        /// Draws, in order: the main login dialog, toasts, the on-screen keyboard, the
        /// active-session dialog, the new-session dialog, the spinner, OpenPosShift and a style
        /// block. Sequence numbers are constants that Blazor uses to match frames between renders,
        /// so each must stay unique and keep its place.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            // The ID CommentBox is referenced by the div#CommentBox_dialog-content rule in the
            // style block below.
            builder.AddComponentParameter(1, "ID", "CommentBox");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "Width", "570px");
            builder.AddComponentParameter(4, "Height", "800px");
            builder.AddComponentParameter(5, "ShowCloseIcon", true);
            builder.AddComponentParameter(6, "Visible", Visibility);
            // Routes the dialog's own close through the Visibility setter, so the parent's
            // VisibilityChanged fires.
            builder.AddComponentParameter(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Visibility = value));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(9);
                dialog.AddAttribute(10, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(11, Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Unlock Billing Page"));
                }));
                dialog.AddAttribute(12, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(13, "div");
                    content.AddAttribute(14, "class", "login-container expand-animation");
                    content.AddAttribute(15, "b-45p8qs18u5");
                    content.OpenElement(16, "div");
                    content.AddAttribute(17, "class", "login-form " + (!DictionaryService.IsEnglish ? "RTL" : ""));
                    content.AddAttribute(18, "b-45p8qs18u5");
                    // Before initialisation completes, only the banner is drawn; afterwards, the
                    // logo and the form.
                    if (IsRender)
                    {
                        content.OpenElement(19, "div");
                        content.AddAttribute(20, "class", "Image-div");
                        content.AddAttribute(21, "b-45p8qs18u5");
                        content.OpenElement(22, "img");
                        content.AddAttribute(23, "src", "/Images/galnezaErp" + (!DictionaryService.IsEnglish ? "-ar" : "-en") + ".png");
                        content.AddAttribute(24, "alt", "Quavoto POS");
                        content.AddAttribute(25, "b-45p8qs18u5");
                        content.CloseElement();
                        content.CloseElement();

                        content.OpenComponent<EditForm>(26);
                        // The form edits the shared credentials object. OnValidSubmit fires only
                        // after DataAnnotationsValidator accepts the annotations declared on
                        // userAuth.
                        content.AddComponentParameter(27, "Model", credentials);
                        content.AddComponentParameter(28, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, async () => await HandleLogin()));
                        content.AddAttribute(29, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                        {
                            form.OpenComponent<DataAnnotationsValidator>(30);
                            form.CloseComponent();
                            form.AddMarkupContent(31, "\n                            ");
                            form.OpenElement(32, "div");
                            form.AddAttribute(33, "class", "d-flex justify-content-center message");
                            form.AddAttribute(34, "b-45p8qs18u5");
                            // Message is looked up as a dictionary key, so translated keys set by
                            // the handlers display in the chosen language.
                            form.AddContent(35, Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, Message));
                            form.CloseElement();

                            // The ID field appears only when no user is known or the ID is empty.
                            // With a prefilled user ID, the dialog asks only for the password.
                            if (UserDetails == null || credentials.Id.IsNullOrEmpty())
                            {
                                form.OpenElement(36, "div");
                                form.AddAttribute(37, "class", "credentials-input");
                                // Clicking anywhere in the ID block points the numpad at the ID.
                                // The text box sets the same flag because it may handle the click
                                // itself.
                                form.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IdIsSelected = true));
                                form.AddAttribute(39, "b-45p8qs18u5");
                                form.AddContent(40, Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "User ID"));
                                form.AddMarkupContent(41, "\n                                    ");
                                form.OpenComponent<SfTextBox>(42);
                                form.AddComponentParameter(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IdIsSelected = true));
                                form.AddComponentParameter(44, "Autocomplete", Syncfusion.Blazor.Inputs.AutoComplete.Off);
                                form.AddComponentParameter(45, "Placeholder", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "ID"));
                                form.AddComponentParameter(46, "Value", credentials.Id);
                                form.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value => credentials.Id = value));
                                // ValueExpression identifies credentials.Id to the EditContext, so
                                // the ValidationMessage with the same For expression shows errors
                                // for this field.
                                form.AddComponentParameter(48, "ValueExpression", (Expression<Func<string>>)(() => credentials.Id));
                                form.CloseComponent();
                                form.AddMarkupContent(49, "\n                                    ");
                                form.OpenComponent<ValidationMessage<string>>(50);
                                form.AddComponentParameter(51, "For", (Expression<Func<string>>)(() => credentials.Id));
                                form.CloseComponent();
                                form.CloseElement();
                            }

                            form.OpenElement(52, "div");
                            form.AddAttribute(53, "class", "credentials-input");
                            // Clicking the password block points the numpad at the password.
                            form.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IdIsSelected = false));
                            form.AddAttribute(55, "b-45p8qs18u5");
                            form.AddContent(56, Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Password"));
                            form.AddMarkupContent(57, "\n                                ");
                            form.OpenElement(58, "div");
                            form.AddAttribute(59, "class", "d-flex");
                            form.AddAttribute(60, "b-45p8qs18u5");
                            form.OpenComponent<SfTextBox>(61);
                            form.AddComponentParameter(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IdIsSelected = false));
                            form.AddComponentParameter(63, "Autocomplete", Syncfusion.Blazor.Inputs.AutoComplete.Off);
                            form.AddComponentParameter(64, "Placeholder", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Password"));
                            // ShowPassword chooses between a plain-text and a masked input.
                            form.AddComponentParameter(65, "Type", ShowPassword ? Syncfusion.Blazor.Inputs.InputType.Text : Syncfusion.Blazor.Inputs.InputType.Password);
                            form.AddComponentParameter(66, "Value", credentials.Password);
                            form.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<string>(this, value => credentials.Password = value));
                            form.AddComponentParameter(68, "ValueExpression", (Expression<Func<string>>)(() => credentials.Password));
                            form.CloseComponent();
                            form.AddMarkupContent(69, "\n\n                                    ");
                            form.OpenElement(70, "button");
                            form.AddAttribute(71, "type", "button");
                            form.AddAttribute(72, "class", "more-options " + (!DictionaryService.IsEnglish ? "border-left" : "border-right"));
                            // The button is type "button" so it toggles visibility without
                            // submitting the form. The icon below switches between the eye and the
                            // slashed eye.
                            form.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPassword = !ShowPassword));
                            form.AddAttribute(74, "b-45p8qs18u5");
                            form.OpenElement(75, "i");
                            form.AddAttribute(76, "class", "fa-solid " + (ShowPassword ? "fa-eye-slash" : "fa-eye"));
                            form.AddAttribute(77, "style", "color: white;");
                            form.AddAttribute(78, "b-45p8qs18u5");
                            form.CloseElement();
                            form.CloseElement();
                            form.AddMarkupContent(79, "\n\n                                    ");
                            form.OpenElement(80, "button");
                            form.AddAttribute(81, "type", "button");
                            form.AddAttribute(82, "class", "more-options");
                            // Opens the Keyboard component, which is bound to credentials.Password
                            // below.
                            form.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowKeyboard = true));
                            form.AddAttribute(84, "b-45p8qs18u5");
                            form.AddMarkupContent(85, "<i class=\"fa-solid fa-arrow-up-right-from-square\" style=\"color: white;\" b-45p8qs18u5></i>");
                            form.CloseElement();
                            form.CloseElement();
                            form.AddMarkupContent(86, "\n                                ");
                            form.OpenComponent<ValidationMessage<string>>(87);
                            form.AddComponentParameter(88, "For", (Expression<Func<string>>)(() => credentials.Password));
                            form.CloseComponent();
                            form.CloseElement();

                            form.AddMarkupContent(89, "\n                            ");
                            form.OpenElement(90, "div");
                            form.AddAttribute(91, "style", "margin: 2rem 5rem;");
                            form.AddAttribute(92, "b-45p8qs18u5");
                            form.OpenElement(93, "div");
                            form.AddAttribute(94, "class", "d-flex justify-content-center Machine");
                            form.AddAttribute(95, "b-45p8qs18u5");
                            form.OpenElement(96, "i");
                            form.AddAttribute(97, "class", "fa-solid fa-desktop");
                            // Green when the connectivity check reported true, red otherwise,
                            // including when initialisation failed.
                            form.AddAttribute(98, "style", "padding:0 8px; color: " + (OnlineWork ? "green" : "red") + ";");
                            form.AddAttribute(99, "b-45p8qs18u5");
                            form.CloseElement();
                            form.AddContent(100, " ");
                            // Falls back to the default label when DeviceInfo is null.
                            form.AddContent(101, credentials.DeviceInfo ?? "GalneZa POS");
                            form.CloseElement();
                            form.CloseElement();

                            // The numpad is drawn only when the stored preference is on. Its three
                            // callbacks edit whichever field IdIsSelected points to.
                            if (ShowNumPad)
                            {
                                form.OpenComponent<GaldaTra.Common.UIComponents.NumPad>(102);
                                form.AddComponentParameter(103, "NumKeyClicked", EventCallback.Factory.Create<string>(this, HandleNumKeyClicked));
                                form.AddComponentParameter(104, "BackSpaceClicked", EventCallback.Factory.Create(this, HandleBackSpaceClicked));
                                form.AddComponentParameter(105, "ClearClicked", EventCallback.Factory.Create(this, HandleClearClicked));
                                form.CloseComponent();
                            }

                            form.OpenElement(106, "div");
                            form.AddAttribute(107, "class", "d-flex flex-column gap-3");
                            form.AddAttribute(108, "b-45p8qs18u5");
                            form.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(109);
                            form.AddComponentParameter(110, "FontSize", 1.5);
                            form.AddComponentParameter(111, "Color", GaldaTra.Common.UIComponents.MdButton.Colors.White);
                            // Toggles the numpad and saves the new value. The label below reads
                            // the current state, so it shows Hide when the numpad is open.
                            form.AddComponentParameter(112, "OnClick", EventCallback.Factory.Create(this, () => ChangeNumpadInfo(!ShowNumPad)));
                            form.AddAttribute(113, "ChildContent", (RenderFragment)(label =>
                            {
                                label.AddContent(114, Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, ShowNumPad ? "Hide Numpad" : "Show Numpad"));
                            }));
                            form.CloseComponent();
                            form.AddMarkupContent(115, "\n\n                                ");
                            form.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(116);
                            form.AddComponentParameter(117, "FontSize", 1.8);
                            // The arrow points right in English and left otherwise, matching text
                            // direction.
                            form.AddComponentParameter(118, "IconClass", DictionaryService.IsEnglish ? "fa-solid  fa-arrow-right fa-solid-white" : "fa-solid fa-arrow-left fa-solid-white ");
                            form.AddComponentParameter(119, "IsIconLeft", false);
                            // Type "submit" makes this button trigger the EditForm, which
                            // validates and then calls HandleLogin.
                            form.AddComponentParameter(120, "Type", "submit");
                            form.AddAttribute(121, "ChildContent", (RenderFragment)(label =>
                            {
                                label.AddContent(122, Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Submit"));
                            }));
                            form.CloseComponent();
                            form.CloseElement();
                        }));
                        content.CloseComponent();
                    }
                    else
                    {
                        // Banner shown while IsRender is false, including after an initialisation
                        // failure.
                        content.OpenElement(123, "div");
                        content.AddAttribute(124, "class", "Image-div");
                        content.AddAttribute(125, "b-45p8qs18u5");
                        content.OpenElement(126, "img");
                        content.AddAttribute(127, "src", "/Images/galneza-bannerV2" + (!DictionaryService.IsEnglish ? "-ar" : "-en") + ".png");
                        content.AddAttribute(128, "alt", "Quavoto POS");
                        content.AddAttribute(129, "b-45p8qs18u5");
                        content.CloseElement();
                        content.CloseElement();
                    }
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(130, "\n\n");
            // Displays toastService messages such as the initialisation error. Blazored Toast's
            // Timeout is in seconds.
            builder.OpenComponent<BlazoredToasts>(131);
            builder.AddComponentParameter(132, "Position", Blazored.Toast.Configuration.ToastPosition.TopCenter);
            builder.AddComponentParameter(133, "Timeout", 8);
            builder.AddComponentParameter(134, "IconType", Blazored.Toast.Configuration.IconType.None);
            builder.AddComponentParameter(135, "SuccessClass", "success-toast-override");
            builder.AddComponentParameter(136, "SuccessIcon", "fa fa-thumbs-up");
            builder.AddComponentParameter(137, "WarningIcon", "fa fa-exclamation-triangle");
            builder.AddComponentParameter(138, "InfoIcon", "fa fa-info-circle");
            builder.AddComponentParameter(139, "ErrorIcon", "fa fa-bug");
            builder.AddComponentParameter(140, "ShowCloseButton", true);
            builder.AddComponentParameter(141, "ShowProgressBar", true);
            builder.AddComponentParameter(142, "PauseProgressOnHover", true);
            builder.CloseComponent();

            builder.AddMarkupContent(143, "\n\n");
            // The keyboard always edits the password, whatever IdIsSelected says.
            builder.OpenComponent<GaldaTra.Common.UIComponents.Keyboard>(144);
            builder.AddComponentParameter(145, "Visible", ShowKeyboard);
            builder.AddComponentParameter(146, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowKeyboard = value));
            builder.AddComponentParameter(147, "Value", credentials.Password);
            builder.AddComponentParameter(148, "ValueChanged", EventCallback.Factory.Create<string>(this, value => credentials.Password = value));
            builder.CloseComponent();

            builder.AddMarkupContent(149, "\n\n\n");
            // Active-session warning, opened from JsonException.IsSessionActive. Ok runs
            // HandleReLogin; Cancel only closes the dialog and leaves the message on screen.
            builder.OpenComponent<SfDialog>(150);
            builder.AddComponentParameter(151, "IsModal", true);
            builder.AddComponentParameter(152, "Width", "570px");
            builder.AddComponentParameter(153, "ShowCloseIcon", true);
            builder.AddComponentParameter(154, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(155, "Visible", ShowSessionDialogBox);
            builder.AddComponentParameter(156, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowSessionDialogBox = value));
            builder.AddAttribute(157, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(158);
                dialog.AddAttribute(159, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(160, Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Warning"));
                }));
                dialog.AddAttribute(161, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<GaldaTra.Common.UIComponents.WarningAlert>(162);
                    content.AddComponentParameter(163, "Message", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "We Have Detected An Active Session. Would You Like To End It?"));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
                dialog.AddMarkupContent(164, "\n    ");
                dialog.OpenComponent<DialogButtons>(165);
                dialog.AddAttribute(166, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenElement(167, "div");
                    buttons.AddAttribute(168, "class", "display-property");
                    buttons.AddAttribute(169, "b-45p8qs18u5");
                    buttons.OpenComponent<DialogButton>(170);
                    buttons.AddComponentParameter(171, "IsPrimary", false);
                    buttons.AddComponentParameter(172, "CssClass", "white-button");
                    buttons.AddComponentParameter(173, "IconCss", "fa-solid fa-times");
                    buttons.AddComponentParameter(174, "Content", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Cancel"));
                    buttons.AddComponentParameter(175, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowSessionDialogBox = false));
                    buttons.CloseComponent();
                    buttons.AddMarkupContent(176, "\n            ");
                    buttons.OpenComponent<DialogButton>(177);
                    buttons.AddComponentParameter(178, "IsPrimary", true);
                    buttons.AddComponentParameter(179, "CssClass", "default-button");
                    buttons.AddComponentParameter(180, "IconCss", "fa-solid fa-check fa-solid-white");
                    buttons.AddComponentParameter(181, "Content", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Ok"));
                    buttons.AddComponentParameter(182, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReLogin));
                    buttons.CloseComponent();
                    buttons.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(183, "\n\n");
            // No-shift prompt, opened from JsonException.CanOpenNewSession. Yes switches to
            // OpenPosShift through ShowShiftOpeningBox; No only closes the prompt.
            builder.OpenComponent<SfDialog>(184);
            builder.AddComponentParameter(185, "IsModal", true);
            builder.AddComponentParameter(186, "Width", "570px");
            builder.AddComponentParameter(187, "ShowCloseIcon", true);
            builder.AddComponentParameter(188, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(189, "Visible", ShowNewSessionDialogBox);
            builder.AddComponentParameter(190, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowNewSessionDialogBox = value));
            builder.AddAttribute(191, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(192);
                dialog.AddAttribute(193, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(194, Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Open New Session?"));
                }));
                dialog.AddAttribute(195, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<GaldaTra.Common.UIComponents.WarningAlert>(196);
                    content.AddComponentParameter(197, "Message", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "No Active Shift Found! Do You Want To Add a New Shift?"));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
                dialog.AddMarkupContent(198, "\n    ");
                dialog.OpenComponent<DialogButtons>(199);
                dialog.AddAttribute(200, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenElement(201, "div");
                    buttons.AddAttribute(202, "class", "display-property");
                    buttons.AddAttribute(203, "b-45p8qs18u5");
                    buttons.OpenComponent<DialogButton>(204);
                    buttons.AddComponentParameter(205, "IsPrimary", false);
                    buttons.AddComponentParameter(206, "CssClass", "white-button");
                    buttons.AddComponentParameter(207, "IconCss", "fa-solid fa-times");
                    buttons.AddComponentParameter(208, "Content", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "No"));
                    buttons.AddComponentParameter(209, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowNewSessionDialogBox = false));
                    buttons.CloseComponent();
                    buttons.AddMarkupContent(210, "\n            ");
                    buttons.OpenComponent<DialogButton>(211);
                    buttons.AddComponentParameter(212, "IsPrimary", true);
                    buttons.AddComponentParameter(213, "CssClass", "default-button");
                    buttons.AddComponentParameter(214, "IconCss", "fa-solid fa-check fa-solid-white");
                    buttons.AddComponentParameter(215, "Content", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Yes"));
                    buttons.AddComponentParameter(216, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowShiftOpeningBox));
                    buttons.CloseComponent();
                    buttons.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(217, "\n\n");
            // Two-way bound, so the spinner component can clear ShowSpinnerDialogBox itself.
            builder.OpenComponent<GaldaTra.Common.UIComponents.SpinnerDialogBox>(218);
            builder.AddComponentParameter(219, "Message", Extensions.DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Checking Credentials"));
            builder.AddComponentParameter(220, "ShowSpinner", ShowSpinnerDialogBox);
            builder.AddComponentParameter(221, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => ShowSpinnerDialogBox = value));
            builder.CloseComponent();

            builder.AddMarkupContent(222, "\n\n");
            // Receives the current ID, password and device info. Its TryLogin callback retries
            // login through HandleCreatedNewShift, and SuccessMessageChanged can overwrite
            // Message.
            builder.OpenComponent<GaldaTra.Common.Components.BillingComponents.OpenPosShift>(223);
            builder.AddComponentParameter(224, "TryLogin", EventCallback.Factory.Create<userAuth>(this, HandleCreatedNewShift));
            builder.AddComponentParameter(225, "Id", credentials.Id);
            builder.AddComponentParameter(226, "Password", credentials.Password);
            builder.AddComponentParameter(227, "DeviceInfo", credentials.DeviceInfo);
            builder.AddComponentParameter(228, "SuccessMessage", Message);
            builder.AddComponentParameter(229, "SuccessMessageChanged", EventCallback.Factory.Create<string>(this, value => Message = value));
            builder.AddComponentParameter(230, "Visibility", ShowCreateNewSessionDialogBox);
            builder.AddComponentParameter(231, "VisibilityChanged", EventCallback.Factory.Create<bool>(this, value => ShowCreateNewSessionDialogBox = value));
            builder.CloseComponent();

            builder.AddMarkupContent(232, "\n\n");
            // The selectors do not use the style tag's attribute, so rules such as those for form
            // and input apply to every matching element on the page while this component is
            // rendered. The CommentBox rule removes padding from the main dialog's content area.
            builder.AddMarkupContent(233,
                "<style b-45p8qs18u5>\n" +
                "    form {\n" +
                "        display: flex;\n" +
                "        flex-direction: column;\n" +
                "        justify-content: space-between;\n" +
                "        height: 100%;\n" +
                "    }\n" +
                "\n" +
                "    .e-input-group, .e-input-group.e-control-wrapper {\n" +
                "        position: relative;\n" +
                "        width: 100%;\n" +
                "        padding: 0 4px;\n" +
                "    }\n" +
                "\n" +
                "    input::-ms-reveal,\n" +
                "    input::-ms-clear {\n" +
                "        display: none;\n" +
                "    }\n" +
                "\n" +
                "    input {\n" +
                "        font-size: 1.6rem;\n" +
                "        font-weight: 400;\n" +
                "    }\n" +
                "\n" +
                "    .display-property {\n" +
                "        display: flex !important;\n" +
                "        gap: 1rem !important;\n" +
                "    }\n" +
                "\n" +
                "    .e-dialog .e-footer-content {\n" +
                "        box-sizing: border-box;\n" +
                "        display: flex;\n" +
                "        gap: 1.5rem;\n" +
                "    }\n" +
                "\n" +
                "    .Machine {\n" +
                "        direction: ltr;\n" +
                "    }\n" +
                "\n" +
                "    .num-pad {\n" +
                "        margin: 1rem 0 !important;\n" +
                "    }\n" +
                "\n" +
                "    .deletion-keys {\n" +
                "        margin: 1rem 0 !important;\n" +
                "    }\n" +
                "\n" +
                "    .e-outline.e-input-group.e-control-container.e-control-wrapper.e-float-input.e-valid-input {\n" +
                "        font-size: 1.8rem;\n" +
                "    }\n" +
                "\n" +
                "    div#CommentBox_dialog-content {\n" +
                "        padding: 0 !important;\n" +
                "    }\n" +
                "</style>");
        }
    }
}
#pragma warning restore 1591
