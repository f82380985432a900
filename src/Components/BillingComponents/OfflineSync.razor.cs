/*
 * Keeps the point-of-sale session consistent across offline periods by recording when the device
 * goes offline and uploading the offline data once it is back online. On start it reads the
 * internet and SignalR connection states and subscribes Refresh to the connectivity helper's
 * OnConnect event. Refresh passes the combined state to CheckSyncStatus, which either opens an
 * unsynced log or clears the logs when nothing needs uploading. SyncData uploads the data, logs in
 * again with the stored password and then calls ReLogin to refresh local data and raise
 * SyncComplete. CheckSyncBeforeLogout runs the same check before logout, and HandleLogout tears
 * down the session.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingAuth;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class OfflineSync
    {
        [Inject]
        public SyncController _SyncController { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; } = default!;
        [Inject]
        public BillingHelperMethods _HelperMethods { get; set; }
        [Inject]
        public Blazored.Toast.Services.IToastService _toastService { get; set; }
        [Inject]
        public LogoutService _LogoutService { get; set; }
        [Inject]
        public NavigationManager navigationManager { get; set; }
        [Inject]
        public PosUserShiftService posShiftService { get; set; }
        [Inject]
        public SignalrConnectionHelper _SignalrConnectionHelper { get; set; }
        [Inject]
        public POSConnectivityHelper _ConnectivityHelper { get; set; }
        [Inject]
        public BillingAuthService _authService { get; set; }
        [Inject]
        public LanguageHelper _LanguageHelper { get; set; } = default!;
        [Inject]
        public Microsoft.JSInterop.IJSRuntime jSRuntime { get; set; } = default!;
        public bool ShowSyncDialog { get; set; } = false;
        public bool ShowSpinnerDialogBox { get; set; } = false;
        public bool IsConnectedToInternet { get; set; } = true;
        public bool IsConnected { get; set; } = true;
        public bool NeedToLogin { get; set; } = false;
        [Parameter]
        public EventCallback SyncComplete { get; set; }
        public PosLockButton ReloginButton { get; set; }
        public bool SyncRequired { get; set; } = false;
        protected override async Task OnInitializedAsync()
        {
            try
            {
                IsConnectedToInternet = await _HelperMethods.IsConnectedToInternetAsync();
                IsConnected = _SignalrConnectionHelper.IsConnected();
                _ConnectivityHelper.OnConnect += Refresh;
            }
            catch (Exception ex)
            {
                // If a check throws, the unassigned flags keep their default of true and Refresh
                // is not subscribed.
                return;
            }
        }
        /// <summary>
        /// IsOnline is true only when both the internet and the SignalR connection are up, as
        /// computed in Refresh.
        /// </summary>
        public async Task CheckSyncStatus(bool IsOnline)
        {
            var logs = await _HelperMethods.GetAllSyncLogs();
            if (!IsOnline)
            {
                // A log is added only when no unsynced log exists, so repeated offline refreshes
                // open one log per offline period rather than stacking them.
                if (!logs.Any(l => !l.IsSynced))
                {
                    await _HelperMethods.AddSyncLog();
                    return;
                }
            }
            else
            {
                if (logs.Any(l => !l.IsSynced))
                {
                    // Item1 tells whether offline data waits for upload, and Item2 supplies the
                    // UserId whose offline logs are cleared.
                    var result = await _SyncController.GetOfflineData();
                    SyncRequired = result.Item1;
                    var SyncData = result.Item2;
                    // With nothing to upload, the pending logs are discarded and the login log id
                    // is updated, since no sync will follow.
                    if (!SyncRequired)
                    {
                        await _SyncController.ClearSyncLogs();
                        await _SyncController.ClearOfflineLogs(SyncData.UserId);
                        await _HelperMethods.UpdateLoginLogId();
                    }
                    StateHasChanged();
                }
            }
        }
        public async Task SyncData()
        {
            try
            {
                // The spinner is rendered before the upload is awaited so the user sees progress
                // during a long sync.
                ShowSpinnerDialogBox = true;
                StateHasChanged();
                await _SyncController.SyncOfflineData();
                await _HelperMethods.UpdateLoginLogId();
                // SyncRequired is cleared only after SyncOfflineData returns, so it stays true if
                // the upload throws.
                SyncRequired = false;
                NeedToLogin = true;
                try
                {
                    var DeviceInfo = await _HelperMethods.GetDeviceInfo();
                    var UserID = (await _HelperMethods.GetShiftIdAndUserIdFromClaimsAsync()).Item2;
                    string Password = await _HelperMethods.GetPassword(UserID.ToString());
                    // The user id from the claims serves as both Username and Id, paired with the
                    // stored password. Session validation is bypassed so the relogin is not
                    // rejected for the session that is already open.
                    userAuth auth = new()
                    {
                        Username = UserID.ToString(),
                        Id = UserID.ToString(),
                        DeviceInfo = DeviceInfo,
                        Password = Password,
                        ByPassSessionValidation = true
                    };
                    await _authService.ReLogin(auth);
                    ShowSpinnerDialogBox = false;
                    StateHasChanged();
                    await ReLogin();
                }
                catch (Exception)
                {
                    // If automatic relogin fails, the lock button's auth dialog is opened for
                    // manual entry. The rethrow then reaches the outer catch, which logs the error
                    // and shows the failure toast.
                    if(ReloginButton!=null)
                        ReloginButton.OpenAuthDialog();
                    throw;
                }
                Console.WriteLine("Syncing data: Successful");
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole("SyncData", "OfflineSyncComponent", ex.Message, ex.InnerException);
                ShowSpinnerDialogBox = false;
                _toastService.ShowInfo("Sync Failed, Please Try again");
            }
        }
        public async Task ReLogin()
        {
            ShowSpinnerDialogBox = true;
            // Local data is refreshed before SyncComplete fires, so the parent sees the updated
            // data when it handles the callback.
            await _SyncController.UpdateLocalData();
            await SyncComplete.InvokeAsync();
            ShowSpinnerDialogBox = false;
            ShowSyncDialog = false;
            NeedToLogin = false;
            StateHasChanged();
        }
        public async Task HandleLogout()
        {
            try
            {
                // Each step runs only if the previous one succeeded: refresh local data, tell the
                // server through SignalR, log out, stop connectivity monitoring, then disconnect.
                await _SyncController.UpdateLocalData();
                await _SignalrConnectionHelper.LogoutPing();
                await _LogoutService.Logout();
                _ConnectivityHelper.StopMonitoringInternetState();
                await _SignalrConnectionHelper.DisconnectConnection();
            }
            catch (Exception ex)
            {
                _toastService.ShowError(ex.Message);
            }
            // The toast and navigation sit outside the try, so the user reaches the login page
            // even when a logout step threw.
            _toastService.ShowSuccess(DictionaryService.ChosenDictionary.GetValueOrDefault("Logout Successful!"));
            navigationManager.NavigateTo("/Login", false, false);
        }
        /// <summary>
        /// The method is async void because it is attached directly as the OnConnect event handler.
        /// </summary>
        public async void Refresh()
        {
            IsConnectedToInternet = await _HelperMethods.IsConnectedToInternetAsync();
            IsConnected = _SignalrConnectionHelper.IsConnected();
            await CheckSyncStatus(IsConnectedToInternet && IsConnected);
            // When either connection is down, the sync, spinner and auth dialogs are closed,
            // because those dialogs need the server.
            if (!IsConnectedToInternet || !IsConnected)
            {
                ShowSyncDialog = false;
                ShowSpinnerDialogBox = false;
                if(ReloginButton!=null)
                     ReloginButton.CloseAuthDialog(); 
            }
            StateHasChanged();
        }
        /// <summary>
        /// Returns true when logout must wait because the sync dialog was shown, and false when
        /// logout may proceed.
        /// </summary>
        public async Task<bool> CheckSyncBeforeLogout()
        {
            var isConnected = await _ConnectivityHelper.IsConnected();
            if (isConnected)
            {
                var Logs = await _HelperMethods.GetAllSyncLogs();
                var result = await _SyncController.GetOfflineData();
                SyncRequired = result.Item1;
                var DataToSync = result.Item2;
                // A sync runs only when an unsynced log exists and the controller reports data to
                // upload.
                if (Logs.Any(l => !l.IsSynced) && SyncRequired)
                {
                    try
                    {
                        await SyncData();
                    }
                    catch (Exception)
                    {
                        // The JavaScript beep is fire-and-forget, so it does not delay showing the
                        // dialog.
                        _ = jSRuntime.InvokeVoidAsync("beep");
                        ShowSyncDialog = true;
                        return true;
                    }
                    // Because SyncRequired is cleared only after a successful upload, a true value
                    // here means the upload failed and the user must sync from the dialog.
                    if (SyncRequired)
                    {
                        _ = jSRuntime.InvokeVoidAsync("beep");
                        ShowSyncDialog = true;
                        return true;
                    }
                    return false;
                }
                // With no pending log or no data, the logs are cleared so the next offline period
                // starts fresh.
                await _SyncController.ClearSyncLogs();
                await _SyncController.ClearOfflineLogs(DataToSync.UserId);
                return false;
            }
            // When offline, the sync check is skipped and logout is allowed.
            return false;
        }
    }
}
