/*
 * Acts as a layout that gates the billing area: until the user's session is validated, offline
 * sales are synced and reference data is cached locally, it shows an animated loading screen
 * instead of the page body. Initialization checks the billing token, registers a browser unload
 * hook, opens a SignalR connection when online, and hands internet monitoring to the POS helper.
 * When both internet and server are reachable, pending offline logs are uploaded or discarded
 * first, then the essential data sets are stored in parallel. Any initialization failure clears
 * the session keys and returns to the root page, and a toast container is always rendered.
 */
using Blazored.Toast;
using Blazored.Toast.Configuration;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Pages.Billing
{
    [Authorize]
    public class BillingLoading : LayoutComponentBase, IAsyncDisposable
    {
        [Inject]
        public DictionaryService DictionaryService { get; set; }

        [Inject]
        public BillingHelperMethods BillingHelperMethods { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public IAppSessionStorageService SessionStorageService { get; set; }

        [Inject]
        public PrintingService PrintingService { get; set; }

        [Inject]
        public SignalrConnectionHelper SignalrConnectionHelper { get; set; }

        [Inject]
        public SQlitePopulatorHelper SqlitePopulatorHelper { get; set; }

        [Inject]
        public ConnectivityHelper ConnectivityHelper { get; set; }

        [Inject]
        public POSConnectivityHelper PosConnectivityHelper { get; set; }

        [Inject]
        public IJSRuntime jSRuntime { get; set; }

        [Inject]
        public PosUserShiftService posShiftService { get; set; }

        /// <summary>
        /// Reads, uploads and clears offline sync data; it is used both during initialization and
        /// from the browser unload callback.
        /// </summary>
        [Inject]
        public SyncController _SyncController { get; set; }
        /// <summary>
        /// Switches the layout from the loading screen to the page body; it is set only after
        /// initialization and the shift session start both finish without throwing.
        /// </summary>
        public bool Render { get; set; }
        #region Initiation
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Session start runs only after validation returns, so the user session is opened
                // after any offline sync and data caching.
                await ValidateUserAndInitialize();
                await posShiftService.StartUserSession();
                Render = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Initialization error: " + ex.Message);
                // Any exception from validation or session start clears the session keys and
                // navigates away, so the body is never shown.
                await HandleInitializationError();
            }
        }
        private async Task ValidateUserAndInitialize()
        {
            // Without a billing token there is nothing to load: the session keys are cleared and
            // navigation goes to the root before any connection is attempted.
            if (string.IsNullOrEmpty(await BillingHelperMethods.GetUserToken()))
            {
                await HandleInitializationError();
                return;
            }

            await CheckNavigation();
            if (BillingHelperMethods.IsClient())
            {
                // Hands JavaScript a reference to this component so the browser can call
                // HandlePageUnload when the page is closed or reloaded.
                await jSRuntime.InvokeVoidAsync("registerUnloadCallback", DotNetObjectReference.Create(this));
            }
            var internetIsConnected = await BillingHelperMethods.IsConnectedToInternetAsync();
            if (internetIsConnected)
            {
                // SignalR is only attempted when the internet check passes, so IsConnected below
                // reports false while offline.
                await SignalrConnectionHelper.EstablishConnection();
            }
            MonitorConnectivity();
            var serverIsConnected = SignalrConnectionHelper.IsConnected();
            // Pending sync is judged from local logs regardless of connectivity, but it is acted
            // on only when both connections are up.
            var DataNeedsSync = await OfflineDataToSync();
            if (serverIsConnected && internetIsConnected)
            {
                if (DataNeedsSync)
                {
                    try
                    {

                        // The first value decides the path: valid offline data is uploaded,
                        // otherwise the sync and offline logs for the returned user are discarded;
                        // both paths refresh the login log id.
                        var (validate, SyncData) = await _SyncController.GetOfflineData();
                        if (validate)
                        {
                            await _SyncController.SyncOfflineData();
                            await BillingHelperMethods.UpdateLoginLogId();
                        }
                        else
                        {
                            await _SyncController.ClearSyncLogs();
                            await _SyncController.ClearOfflineLogs(SyncData.UserId);
                            await BillingHelperMethods.UpdateLoginLogId();
                        }
                        // Reached only if every call above succeeds; if syncing throws, the flag
                        // stays true, so the essential data refresh below is skipped for this
                        // load, while rendering still goes ahead.
                        DataNeedsSync = false;
                    }
                    catch (Exception ex)
                    {
                        WriteErrorInConsole.WriteToConsole("Syncing Data", "BillingLoading", ex.Message, ex.InnerException, ex.StackTrace);
                    }
                }
                if (!DataNeedsSync)
                {
                    await SyncEssentialDataParallel();
                }
            }
        }


        [JSInvokable("HandlePageUnload")]
        public async Task HandlePageUnload()
        {
            try
            {
                Console.WriteLine("Page is unloading. Perform specific actions here.");
                // On unload, any unsynced log leads to a validity check, and invalid offline data
                // has its sync logs cleared; with no unsynced logs, the cashier's offline logs are
                // cleared instead.
                if ((await BillingHelperMethods.GetAllSyncLogs()).Any(l => !l.IsSynced))
                {
                    var (validate, _) = await _SyncController.GetOfflineData();
                    if (!validate)
                    {
                        await _SyncController.ClearSyncLogs();
                    }
                }
                else
                {
                    var CashierDto = await BillingHelperMethods.GetCashierInfo();
                    await _SyncController.ClearOfflineLogs(CashierDto.UserId);
                }

                Console.WriteLine("Page done unloading.");

            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole("unload Event", "BillingLoading", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }
        public async ValueTask DisposeAsync()
        {
            try
            {
                // Any exception from the JS call is ignored, so disposal never throws.
                await jSRuntime.InvokeVoidAsync("DisposeUnloadListeners");
            }
            catch (Exception)
            {
            }
        }
        public string Origin { get; set; } = "PosPageMin";
        /// <summary>
        /// Asks the browser-side script to run its navigation check before the rest of
        /// initialization continues.
        /// </summary>
        private async Task CheckNavigation()
        {
            await jSRuntime.InvokeVoidAsync("checkNavigation");
            Origin = "PosPageMin";
        }
        private void MonitorConnectivity()
        {
            // Stops the general internet monitor before starting the POS one.
            ConnectivityHelper.StopMonitoringInternetState();
            PosConnectivityHelper.StartMonitoringInternetState();
        }
        /// <summary>
        /// True when at least one stored sync log is not yet synced; an empty log list gives false.
        /// </summary>
        private async Task<bool> OfflineDataToSync() => (await BillingHelperMethods.GetAllSyncLogs()).Any(l => !l.IsSynced);
        private async Task SyncEssentialDataParallel()
        {
            // The shift user is stored first; without an open shift nothing else is cached and the
            // user is sent back to the root page.
            var shiftUser = await SqlitePopulatorHelper.StoreShiftUser();
            if (shiftUser == null || shiftUser.StatusId != (int)ShiftStatus.Open)
            {
                await HandleInitializationError();
                return;
            }
            // The POS profile is awaited before the parallel batch because its Id is passed to
            // StoreShifts; a null profile passes a null Id.
            var posProfile = await SqlitePopulatorHelper.StorePosProfile();
            var tasks = new List<Task>
        {
            SqlitePopulatorHelper.StoreCompanyInfo(),
            SqlitePopulatorHelper.StoreUserPermissions(),
            SqlitePopulatorHelper.StoreShifts(posProfile?.Id),
            SqlitePopulatorHelper.UploadPosMachines(),
            SqlitePopulatorHelper.StorePaymentTypes(),
            SqlitePopulatorHelper.StorePosCurrencies(),
            SqlitePopulatorHelper.StorePosShortcuts(),
            SqlitePopulatorHelper.StoreLoyaltyPgrmSetting(),
            SqlitePopulatorHelper.StoreUserSessions(),
            SqlitePopulatorHelper.StoreWhatsAppPolicy(),
            SqlitePopulatorHelper.StoreInventoryProductsPolicies(),
            SqlitePopulatorHelper.StoreCategories(),
            SqlitePopulatorHelper.UploadProductInformation(),
            SqlitePopulatorHelper.UploadInvoices(),
            SqlitePopulatorHelper.StorePosInvoiceDesign(),
            PrintingService.PopulatePrinterSettings()
        };
            // WhenAll waits for every store; if any one fails its exception propagates after all
            // have finished and reaches the initialization handler.
            await Task.WhenAll(tasks);
            // Read only after PopulatePrinterSettings has completed inside the batch above.
            PrintingService.GetPrinterSettings();
        }

        private async Task HandleInitializationError()
        {
            // Clears both the billing token and the login log id so a later visit starts without
            // the old session.
            await SessionStorageService.RemoveItemAsync("billingToken");
            await SessionStorageService.RemoveItemAsync("LoginLogId");
            NavigationManager.NavigateTo("/", forceLoad: false);
        }
        #endregion

        #region Layout
        /// <summary>
        /// Attribute added to the container, the heading and every element in the device markup so
        /// they all carry the same marker.
        /// </summary>
        private const string ScopeAttribute = "b-2s531sc3ci";

        private const string DeviceMarkup =
            "<div class=\"device\" b-2s531sc3ci><div class=\"device__a\" b-2s531sc3ci><div class=\"device__a-1\" b-2s531sc3ci></div>\n" +
            "                <div class=\"device__a-2\" b-2s531sc3ci></div></div>\n" +
            "            <div class=\"device__b\" b-2s531sc3ci></div>\n" +
            "            <div class=\"device__c\" b-2s531sc3ci></div>\n" +
            "            <div class=\"device__d\" b-2s531sc3ci></div>\n" +
            "            <div class=\"device__e\" b-2s531sc3ci></div>\n" +
            "            <div class=\"device__f\" b-2s531sc3ci></div>\n" +
            "            <div class=\"device__g\" b-2s531sc3ci></div></div>\n\n        ";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Render)
            {
                // Once ready, only the routed page body is rendered; the loading elements are
                // dropped.
                builder.AddContent(0, Body);
            }
            else
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "loading-container");
                builder.AddAttribute(3, ScopeAttribute);
                builder.AddMarkupContent(4, DeviceMarkup);
                builder.OpenElement(5, "h2");
                builder.AddAttribute(6, "class", "loading");
                builder.AddAttribute(7, ScopeAttribute);
                // The loading message is passed through the dictionary service, so it appears in
                // whatever text that service returns for this key.
                builder.AddContent(8, DictionaryService.GetDictionaryValue("Optimizing The Billing Section To Deliver An Exceptional Work Experience For You"));
                builder.CloseElement();
                builder.CloseElement();
            }

            // The toast container sits outside the if/else, so toasts are shown both on the
            // loading screen and over the page body; each toast times out after 8 seconds and
            // pauses its progress bar on hover.
            builder.OpenComponent<BlazoredToasts>(9);
            builder.AddComponentParameter(10, "Position", ToastPosition.TopCenter);
            builder.AddComponentParameter(11, "Timeout", 8);
            builder.AddComponentParameter(12, "IconType", IconType.Material);
            builder.AddComponentParameter(13, "SuccessClass", "success-toast-override");
            builder.AddComponentParameter(14, "SuccessIcon", "fa fa-thumbs-up");
            builder.AddComponentParameter(15, "WarningIcon", "fa fa-exclamation-triangle");
            builder.AddComponentParameter(16, "InfoIcon", "fa fa-info-circle");
            builder.AddComponentParameter(17, "ErrorIcon", "fa fa-bug");
            builder.AddComponentParameter(18, "ShowCloseButton", true);
            builder.AddComponentParameter(19, "ShowProgressBar", true);
            builder.AddComponentParameter(20, "PauseProgressOnHover", true);
            builder.CloseComponent();
        }
        #endregion
    }
}
