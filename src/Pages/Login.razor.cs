/*
 * Login page at /Login with an empty layout. On start it loads the current language and the numpad
 * setting, then waits before marking the page rendered. HandleLogin sends the typed credentials to
 * the auth service and navigates to the root page on success. Failures go through HandleException,
 * which either opens an offline confirmation dialog or shows the message. From that dialog,
 * PosLogin retries through the billing login component.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Components.BillingComponents;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Pages.Billing;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.RequestViewModel;

namespace GaldaTra.Common.Pages;

[Layout(typeof(Layouts.EmptyLayout))]
[Route("/Login")]
public partial class Login : ComponentBase, IDisposable
{

    #region Injections
    [Inject]
    public IAppLocalStorageService localStorageService { get; set; }
    [Inject]
    public DictionaryService DictionaryService { get; set; }
    [Inject]
    public HelperMethods _HelperMethods { get; set; }
    [Inject]
    public NavigationManager navigationManager { get; set; }

    [Inject]
    public AuthService authService { get; set; }
    #endregion


    #region Vars
    #region DataHandlers
    public string ErrorMessage { get; set; } = string.Empty;
    public LogInRequestViewModel credentials { get; set; } = new();
    #endregion

    #region Components
    public VersionControl? VersionControlComponent { get; set; }

    #endregion

    #region Bools
    public bool ShowNumPad { get; set; }
    public bool ShowSpinnerDialogBox { get; set; }
    public bool PasswordIsSelected { get; set; }
    public bool ShowPassword { get; set; }
    /// <summary>
    /// Turns true only at the end of a successful OnInitializedAsync, so an exception there leaves
    /// it false.
    /// </summary>
    public bool IsRender { get; set; }
    public bool ShowConfirmationDialog { get; set; }
    public bool GoToBilling { get; set; }
    #endregion
    #endregion

    #region initialization

    protected override async Task OnInitializedAsync()
    {
        try
        {
            /* get currnet language service */
            await DictionaryService.GetCurrentLanguageAsync();
            /* Change Numpad info */
            ShowNumPad = await _HelperMethods.GetNumpadInfo();
            /* Delay loading animation */
            await Task.Delay(950);
            IsRender = true;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }
    #endregion


    /// <summary>
    /// Points at whichever field PasswordIsSelected names, so a single input such as the numpad can
    /// edit either Email or Password, and flipping the flag switches the target.
    /// </summary>
    private string? SelectedCredential
    {
        get => PasswordIsSelected ? credentials.Password : credentials.Email;
        set
        {
            if (PasswordIsSelected)
            {
                credentials.Password = value;
            }
            else
            {
                credentials.Email = value;
            }
        }
    }

    #region NumPad functionn

    private async Task ChangeNumpadInfo(bool newValue)
    {
        ShowNumPad = newValue;
        // The flag is set before the await, so the page state changes even if saving under
        // NumPadIsOpen then throws.
        await localStorageService.SetItemAsync("NumPadIsOpen", newValue);
    }


    #endregion

    #region Login Function
    public async Task HandleLogin()
    {
        try
        {
            ErrorMessage = string.Empty;

            // Only the email is checked, so an empty password still reaches the auth service. The
            // dictionary text thrown here reaches ErrorMessage through HandleException.
            if (string.IsNullOrEmpty(credentials.Email))
                throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Invalid Credentials"));

            ShowSpinnerDialogBox = true;

            await authService.Login(credentials);

            // Navigation runs only if Login returns without throwing, and the finally block clears
            // the spinner in both cases.
            navigationManager.NavigateTo("/",false,false);
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            ShowSpinnerDialogBox = false;
        }

    }
    #endregion

    #region offline handler

    public BillingLoginComp? POSLoginComp { get; set; }

    public async Task PosLogin()
    {
        try
        {
            ShowConfirmationDialog = false;

            if (POSLoginComp != null)
            {
                // The typed email is passed as the billing login Id.
                var Usercreds = new userAuth { Id = credentials.Email, Password = credentials.Password };
                await POSLoginComp.HandleLogin(Usercreds, true);
            }
            else
                GoToBilling = true;
        }
        catch (Exception ex)
        {
            // Passing false makes an OFFLINE message land in ErrorMessage instead of reopening the
            // dialog.
            HandleException(ex, false);
        }
    }


    private void HandleException(Exception ex, bool checkIfOffline = true)
    {
        // && binds tighter than ||, so the fetch-failure text opens the dialog even when
        // checkIfOffline is false. For example, HandleException(ex, false) with "OFFLINE" sets
        // ErrorMessage, while "TypeError: Failed to fetch" shows the dialog.
        if (checkIfOffline && ex.Message == "OFFLINE" || ex.Message.Contains("TypeError: Failed to fetch"))
        {
            ShowConfirmationDialog = true;
        }
        else
        {
            ErrorMessage = ex.Message;
        }

        ShowSpinnerDialogBox = false;
        // Forces a re-render so the dialog or error and the hidden spinner show at once.
        StateHasChanged();
    }
    #endregion

    #region IDisposabable

    public void Dispose()
    {
        // Only the version control child is released here, and the null check covers the case
        // where it was never attached.
        VersionControlComponent?.Dispose();
    }
    #endregion

}
