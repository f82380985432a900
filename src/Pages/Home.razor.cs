/*
 * Home page for the authenticated root route, shown in an empty layout. On first render it loads
 * the language, the screen dictionary, the browser platform and the user details in parallel.
 * InitializePage then redirects unauthenticated users to /Login, applies the culture and sets
 * Render. Afterwards the print manager may connect automatically, based on local-storage flags;
 * its status events drive toasts and the printer lookup. IsFirstRender and isToastShown are shared
 * between these handlers to stop repeated connection attempts and repeated warnings.
 * NavigateToPage either opens the back office after an online check and CheckAuthorizationStatus,
 * or sets GoToBilling.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using System.Globalization;
using System.Security.Claims;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.DictionaryViewModels;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;
namespace GaldaTra.Common.Pages;

[Layout(typeof(EmptyLayout)), Route("/")]
[Authorize]
public partial class Home : ComponentBase, IDisposable
{
    [Inject] public LanguageHelper _languageHelper { get; set; }
    [Inject] public PosShiftService PosShiftService { get; set; }
    [Inject] public DictionaryService DictionaryService { get; set; }
    [Inject] public AuthService authService { get; set; }
    [Inject] public IAppLocalStorageService localStorageService { get; set; }
    [Inject] public IToastService toastService { get; set; }
    [Inject] public LanguageHelper languageHelper { get; set; }
    [Inject] public IJSRuntime JSRuntime { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public AuthenticationStateProvider AuthStateProvider { get; set; }
    [Inject] public Neodynamic.Blazor.JSPrintManager jSPrintManager { get; set; }
    [Inject] public IConfiguration Configuration { get; set; }
    [Inject] public NavigationManager navigationManager { get; set; }
    [Inject] public UserService _UserService { get; set; }
    [Inject] public HelperMethods _HelperMethods { get; set; }
    [Inject] public NetworkStatusHelper NetworkStatusHelper { get; set; }
    [Inject] public BillingHelperMethods _BillingHelperMethods { get; set; }

    /// <summary>
    /// Base API address supplied by an ancestor component; ConnectPrinter builds the print manager
    /// endpoint from it.
    /// </summary>
    [CascadingParameter(Name = "ApiAddress")]
    public string ApiAddress { get; set; } = string.Empty;
    public UserLocationAccessView userLocationAccessView { get; set; } = new UserLocationAccessView(); 
    private IEnumerable<CultureInfo> foreinCultures { get; set; } = Enumerable.Empty<CultureInfo>();
    [SupplyParameterFromQuery]
    [Parameter]
    public string? lang { get; set; }
    /// <summary>
    /// Cultures the page can switch between; InitializePage derives foreinCultures by removing the
    /// current one, so a current culture of en-US leaves only ar.
    /// </summary>
    private CultureInfo[] supportedCultures = new[] {
                                            new CultureInfo("en-US"),
                                            new CultureInfo("ar"),
                                            };
    private string BaseAddress { get; set; } = string.Empty;
    private Microsoft.AspNetCore.Components.Authorization.AuthenticationState? authenticationState;
    /// <summary>
    /// Applies a culture. The first path casts JSRuntime to IJSInProcessRuntime, and that cast
    /// throws when the runtime is not in-process. Any exception there, or from the dictionary
    /// calls, sets fail and switches to the fallback path.
    /// </summary>
    private async Task SetCulture(CultureInfo value)
    {
        var fail = 0;
        try
        {
            // CultureInfo defines no equality operator, so this compares references.
            if (CultureInfo.CurrentCulture != value)
            {
                ((IJSInProcessRuntime)JSRuntime).InvokeVoid("cultureInfo.set", value.Name);

                await DictionaryService.GetCurrentLanguageAsync();
                await DictionaryService.ChangeLanguage();
            }
        }
        catch
        {
            fail = 1;
        }

        // Fallback path: stores the two-letter name under BlazorCulture, then forces a full reload
        // through Culture/SetCulture. For value ar and current path "/?lang=ar", redirectUri
        // becomes %2F%3Flang%3Dar.
        if (fail == 1)
        {
            if (CultureInfo.CurrentCulture != value)
            {
                DictionaryService.ChangeLanguage();

                await localStorageService.RemoveItemAsync("BlazorCulture");
                await localStorageService.SetItemAsStringAsync("BlazorCulture", value.TwoLetterISOLanguageName);

                var uri = new Uri(NavigationManager.Uri)
                    .GetComponents(UriComponents.PathAndQuery, UriFormat.Unescaped);
                var cultureEscaped = Uri.EscapeDataString(value.Name);
                var uriEscaped = Uri.EscapeDataString(uri);

                NavigationManager.NavigateTo(
                    $"Culture/SetCulture?culture={cultureEscaped}&redirectUri={uriEscaped}",
                    forceLoad: true);
            }
        }
    }
    /// <summary>
    /// Subscribes Refresh to connectivity changes; Dispose removes the subscription, so the helper
    /// holds no reference to a discarded page.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await DictionaryService.GetCurrentLanguageAsync();
        IsConnectedToInternet = await NetworkStatusHelper.CheckInternetConnection();
        NetworkStatusHelper.OnConnect += Refresh;

    }
    /// <summary>
    /// Handler for NetworkStatusHelper.OnConnect: re-checks connectivity and re-renders, so
    /// NavigateToPage's offline check sees the current state.
    /// </summary>
    public async void Refresh()
    {
        IsConnectedToInternet = await NetworkStatusHelper.CheckInternetConnection();
        StateHasChanged();
    }
    private async Task ChangeLanguageAsync()
    {
        await DictionaryService.ChangeLanguage();
    }
    [CascadingParameter]
    protected Task<AuthenticationState> AuthStat { get; set; }
    [Parameter]
    [SupplyParameterFromQuery]
    public bool GoToBilling { get; set; }
    public ClaimsPrincipal User { get; set; } = new ClaimsPrincipal();
    public ShiftView posShift { get; set; }
    public SoldaRa.PointOfSale.ViewModels.UserDto UserDetails { get; set; } = new();
    public Dictionary<string, ModuleViewModel> Modules { get; set; }

    public bool HasModules { get; set; }
    public CompaniesViewModel companySetup { get; set; } = new CompaniesViewModel();
    public bool Render { get; set; }
    public bool ViewPrintersCard { get; set; }
    public bool PrintersCardCheck { get; set; }
    public bool showSpinnerBox { get; set; }
    /// <summary>
    /// Persists the opt-out under DoNotShowPrintersInfo and mirrors it in PrintersCardCheck, which
    /// the OnGetPrinters callback in ConnectPrinter reads before showing the printers card.
    /// </summary>
    public async Task DoNotShowPrintersInfoChanged(bool value)
    {
        await localStorageService.SetItemAsync<bool>("DoNotShowPrintersInfo", value);
        PrintersCardCheck = value;
    }

    /// <summary>
    /// Gate for ConnectPrinter. It becomes false once the print manager opens or no printers are
    /// found, and is set back to true by TryConnectPrinter when automatic connection is off.
    /// </summary>
    public bool IsFirstRender { get; set; } = true;

    /// <summary>
    /// Runs setup only once. The four tasks run concurrently, and their Result values are read only
    /// after WhenAll, so reading them does not block. Exceptions are rethrown unchanged.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        if (firstRender)
        {
            try
            {
                var culturesTask = DictionaryService.GetCurrentLanguageAsync();
                var dictionaryTask = DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
                var platformTask = JSRuntime.InvokeAsync<string>("getPlatform").AsTask();
                var userDetailsTask = _UserService.GetUserDetails();

                await Task.WhenAll(platformTask, userDetailsTask, culturesTask, dictionaryTask);

                UserDetails = userDetailsTask.Result;
                platform = platformTask.Result;

                await InitializePage();
            }
            catch (Exception)
            {
                throw;
            }

            // Every occurrence of "lite" gets the current subdomain prefixed. For example,
            // "lite.host" with subdomain "abc" becomes "abc.lite.host".
            BaseAddress = Configuration.GetSection("ApplicationSettings").GetSection("LocalBaseAddress").Value ?? string.Empty;
            BaseAddress = BaseAddress.Replace("lite", navigationManager.GetSubdomain() + ".lite");
            StateHasChanged();
            // Called without await, so OnAfterRenderAsync finishes while the local-storage checks
            // and the connection continue.
            TryConnectPrinter();
        }
    }
    /// <summary>
    /// Connects automatically only if the ConnectPrinterAutomatically key exists, whatever its
    /// value. ConnectPrinter writes that key after starting a connection, so it is present once a
    /// connection has been started before.
    /// </summary>
    public async Task TryConnectPrinter()
    {
        bool doConnectAutomatically = await localStorageService.ContainKeyAsync("ConnectPrinterAutomatically");
        bool localContainDoNotShowPrinters = await localStorageService.ContainKeyAsync("DoNotShowPrintersInfo");
        if (doConnectAutomatically)
        {
            // An existing stored preference wins. Otherwise the current PrintersCardCheck, false
            // by default, is stored so the key exists from now on.
            if (localContainDoNotShowPrinters)
            {
                PrintersCardCheck = await localStorageService.GetItemAsync<bool>("DoNotShowPrintersInfo");
            }
            else
            {
                await localStorageService.SetItemAsync<bool>("DoNotShowPrintersInfo", PrintersCardCheck);

            }
            var doShowPrinters = await localStorageService.GetItemAsync<bool>("ConnectPrinterAutomatically");

            ConnectPrinter();

        }
        else
        {
            IsFirstRender = true;
        }
    }
    /// <summary>
    /// Starts the print manager only while IsFirstRender is true and the socket is not already
    /// open. It registers the printer-list callback and the status handler before calling Start, so
    /// the first status change is not missed.
    /// </summary>
    public async Task ConnectPrinter()
    {
        if (IsFirstRender && jSPrintManager.Status != Neodynamic.Blazor.JSPMWSStatus.Open)
        {
            jSPrintManager.OnGetPrinters += () =>
            {
                // When printers are found, the card is shown unless the user opted out. When none
                // are found, a warning appears and IsFirstRender becomes false, which blocks
                // further ConnectPrinter attempts.
                if (jSPrintManager.Printers != null && jSPrintManager.Printers.Length > 0)
                {
                    Console.WriteLine("Printers Imported");


                    StateHasChanged();

                    if (!PrintersCardCheck)
                    {

                        ViewPrintersCard = true;
                        StateHasChanged();
                    }

                }
                else
                {
                    toastService.ShowWarning(DictionaryService.GetDictionaryValue("No Installed Printers Found"));
                    IsFirstRender = false;
                }
            };

            jSPrintManager.OnStatusChanged += StatusChangedHandler;

            // The endpoint is the subdomain-qualified API address followed by api/jspm.
            var fullAddressJSPrint = _HelperMethods.GetApiAddressWithSubdomain(ApiAddress);

            // Connects to the local print manager on the loopback host and the given port, then
            // records that automatic connection should happen on later visits.
            jSPrintManager.Start(fullAddressJSPrint + "api/jspm", 27443, "127.0.0.1", true);
            await localStorageService.SetItemAsync<bool>("ConnectPrinterAutomatically", true);
        }
    }
    /// <summary>
    /// Detaches the handlers added in OnInitializedAsync and ConnectPrinter.
    /// </summary>
    public void Dispose()
    {
        NetworkStatusHelper.OnConnect -= Refresh;
        jSPrintManager.OnStatusChanged -= StatusChangedHandler;
    }
    /// <summary>
    /// Limits the Blocked and Closed warnings to one per page instance; the success toast for Open
    /// is not gated by it.
    /// </summary>
    public bool isToastShown { get; set; }
    /// <summary>
    /// Re-renders on every status change. On Open it shows success, clears IsFirstRender and
    /// requests printers, and that request raises OnGetPrinters.
    /// </summary>
    private void StatusChangedHandler()
    {
        StateHasChanged();
        if (jSPrintManager.Status == Neodynamic.Blazor.JSPMWSStatus.Open)
        {
            toastService.ShowSuccess(DictionaryService.GetDictionaryValue("The Print Manager has been successfully established and connected"));

            IsFirstRender = false;
            jSPrintManager.TryGetPrinters();
        }
        else if (jSPrintManager.Status == Neodynamic.Blazor.JSPMWSStatus.Blocked && !isToastShown)
        {
            isToastShown = true;
            toastService.ShowWarning(DictionaryService.GetDictionaryValue("The Point of Sale is blocked by the Print Manager"));

        }
        else if (jSPrintManager.Status == Neodynamic.Blazor.JSPMWSStatus.Closed && !isToastShown)
        {
            toastService.ShowError(DictionaryService.GetDictionaryValue("Print Manager is not found. Contact IT Support"));
            isToastShown = true;
            jSPrintManager.OnStatusChanged -= StatusChangedHandler;
        }
    }
    /// <summary>
    /// Only a principal whose Identity exists and is not authenticated is sent to /Login; a
    /// principal with no Identity continues.
    /// </summary>
    private async Task InitializePage()
    {
        authenticationState = await AuthStateProvider.GetAuthenticationStateAsync();
        var principal = authenticationState.User;
        if (principal.Identity is not null && !principal.Identity.IsAuthenticated)
        {
            HandleInitializationError();
            return;
        }

        // SetCulture is started before awaiting the cascaded auth state, so the two overlap.
        var setCultureTask = SetCulture(CultureInfo.CurrentCulture);
        User = (await AuthStat).User;
        await setCultureTask;

        // Recomputed after SetCulture, so the list excludes whatever culture is current at that
        // point.
        foreinCultures = supportedCultures.Where(x => x.TwoLetterISOLanguageName != CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        await JSRuntime.InvokeVoidAsync("storePreviousUrl");
        // Render turns true only after culture, user, the stored URL and a 120 ms pause.
        await Task.Delay(120);
        Render = true;
    }
    public bool ShowPosRedirection { get; set; } = true;
    /// <summary>
    /// A pageType of 2 opens the back office; any other value only sets GoToBilling. The back
    /// office path requires connectivity and shows the spinner around CheckAuthorizationStatus.
    /// </summary>
    public async Task NavigateToPage(int pageType = 2)
    {
        if (pageType == 2)
        {
            if (!IsConnectedToInternet)
            {
                toastService.ShowInfo(DictionaryService.GetDictionaryValue("Unable to access the back office offline. Please check your internet connection"));
                return;
            }
            try
            {
                showSpinnerBox = true;
                StateHasChanged();
                await CheckAuthorizationStatus();
                showSpinnerBox = false;
                StateHasChanged();
            }
            catch (Exception)
            {

            }
            // Navigates to /BO/Dashboard without a forced load or history replacement, whether or
            // not re-login succeeded, because CheckAuthorizationStatus handles its own failures.
            NavigationManager.NavigateTo($"/BO/Dashboard", false, false);

            return;
        }
        GoToBilling = true;
    }

    public async Task Logout()
    {
        await authService.Logout();
    }

    public bool IsConnectedToInternet { get; set; } = true;

    public int ScreenCode { get; set; } = 267; // Home

    public string platform { get; set; } = "Windows";
    public Dictionary<string, string> PosUserPermissions { get; set; } = new();

    private void HandleInitializationError()
    {
        NavigationManager.NavigateTo("/Login", forceLoad: false, replace: false);
    }

    public string PrinterFileDownloadUrl
    {
        get
        {
            // The platform string comes from the getPlatform JavaScript call; an empty platform or
            // any unlisted name falls back to .exe.
            string fileExtention = string.IsNullOrEmpty(platform) is true ? ".exe" : platform is "Windows" ? ".exe" : platform is "Mac" ? ".pkg" :
                                   platform is "Linux" ? ".deb" : platform is "Android" ? ".apk" : ".exe";
            // Example: platform "Mac" gives "PrintManager/Mac/GalneZaJsPrintManager7.pkg"; an
            // empty platform leaves out the folder segment.
            string url = $"PrintManager/{(string.IsNullOrEmpty(platform) ? "" : $"{platform}/")}GalneZaJsPrintManager7{fileExtention}";
            return url;
        }
    }

    public async Task DownloadDatabase()
    {
        await JSRuntime.InvokeVoidAsync("downloadDatabaseBackup");
    }

    #region Get Authorization data

    /// <summary>
    /// A missing token throws, which leads to logout. A token carrying an offlinetoken claim
    /// triggers a fresh login using its id claim as Email and the password from the billing helper.
    /// A token without that claim is left as is. Any exception, including a failed login, ends in
    /// Logout.
    /// </summary>
    public async Task CheckAuthorizationStatus()
    {
        try
        {
            var token = await localStorageService.GetItemAsync<string>("token");

            if (string.IsNullOrEmpty(token))
            {
                throw new Exception("Unauthorized");
            }

            var claims = JwtParser.ParseClaimsFromJwt(token);
            // Claim types are matched with ordinal, case-sensitive comparison.
            var offlineTokenClaim = claims?.FirstOrDefault(c => c.Type.Equals("offlinetoken"));

            if (offlineTokenClaim != null)
            {
                var userId = claims?.FirstOrDefault(c => c.Type.Equals("id"))?.Value ?? string.Empty;

                // An offline token without an id claim cannot be exchanged, so it is treated as
                // unauthorized.
                if (string.IsNullOrEmpty(userId))
                {
                    throw new Exception("Unauthorized");
                }

                var password = await _BillingHelperMethods.GetPassword(userId);

                var model = new LogInRequestViewModel()
                {
                    Email = userId,
                    Password = password,
                };

                await authService.Login(model);
            }
        }
        catch (Exception)
        {
            // If there was an error, sign out the user
            await authService.Logout();
        }
    }

    #endregion
}
