/*
 * Compares the POS version reported by the server with the version recorded in browser local
 * storage, and on a mismatch raises a confirmation dialog to reset client storage. Initialization
 * fetches the server version only when online, then reads or seeds the stored client version
 * whether or not that succeeded. A parent sets TriggerValidation to run the comparison on
 * parameter updates. ClearStorage clears session storage, chosen local keys and cache entries,
 * records the server version and forces a full reload.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class VersionControl : IDisposable
    {
        [Inject]
        public DictionaryService DictionaryService { get; set; }

        [Inject]
        public HttpClientHelper HttpClient { get; set; }

        [Inject]
        public IAppLocalStorageService localStorageService { get; set; }

        [Inject]
        public IJSRuntime JSRuntime { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public HelperMethods _HelperMethods { get; set; }

        [Inject]
        public BillingHelperMethods _BillingHelperMethods { get; set; }

        [Parameter]
        public bool TriggerValidation { get; set; }

        private bool ShowSpinnerDialogBox { get; set; }

        private bool ShowConfirmationDialog { get; set; }

        /// <summary>
        /// When true, ClearStorage deletes every cache entry. When false, it keeps entries whose
        /// key contains SqliteWasmHelper.
        /// </summary>
        private bool clearLocalDatabase { get; set; } = true;

        private string CurrentPosVersion { get; set; } = string.Empty;

        private string ClientPosVersion { get; set; } = string.Empty;

        /// <summary>
        /// Local storage key under which the version last accepted by this browser is kept.
        /// </summary>
        private string ClientPosVersionKey { get; set; } = "ClientPosVersion";

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // An offline or failing request leaves CurrentPosVersion empty, and
                // ValidatePosVersions then skips the check.
                if (await _HelperMethods.IsConnectedToInternetAsync())
                {
                    var posVersion = await HttpClient.Get<PosVersioView>("api/PosVersion", false);
                    CurrentPosVersion = posVersion != null ? posVersion.Version : string.Empty;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Sits in finally, so the client version is loaded even when the server call
                // throws.
                await GetClientPosVersion();
            }
        }

        /// <summary>
        /// Runs on every parameter update, not only the first, so the dialog can open again
        /// whenever TriggerValidation is true.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (TriggerValidation)
            {
                ValidatePosVersions();
            }
        }

        private async Task GetClientPosVersion()
        {
            var keyExists = await localStorageService.ContainKeyAsync(ClientPosVersionKey);

            // A stored null falls back to the server version. With no stored key the server
            // version is used, so a first visit never counts as a mismatch.
            ClientPosVersion = keyExists
                ? await localStorageService.GetItemAsync<string>(ClientPosVersionKey) ?? CurrentPosVersion ?? ""
                : CurrentPosVersion ?? "";

            // Seeds the key only when a server version is known, so an offline first visit stores
            // nothing and is checked again on a later load.
            if (!keyExists && !string.IsNullOrEmpty(CurrentPosVersion))
            {
                await localStorageService.SetItemAsync<string>(ClientPosVersionKey, CurrentPosVersion);
            }
        }

        private void ValidatePosVersions()
        {
            // The comparison ignores surrounding spaces and case: a stored " v1.2 " matches a
            // server "V1.2", and no dialog opens.
            if (string.IsNullOrEmpty(CurrentPosVersion) || ClientPosVersion.Trim().ToUpper() == CurrentPosVersion.Trim().ToUpper())
                return;

            ShowConfirmationDialog = true;
        }

        private async Task ClearStorage()
        {
            try
            {
                ShowConfirmationDialog = false;
                ShowSpinnerDialogBox = true;

                await JSRuntime.InvokeVoidAsync("sessionStorage.clear");

                // Only these fixed local storage keys are removed, so other local storage entries
                // survive the reset.
                var keysToRemove = new[] { "PaymentSidebarIsOpen", "NumPadIsOpen", "debug", "CreditNoteBarcode", "token" };
                foreach (var key in keysToRemove)
                {
                    await JSRuntime.InvokeVoidAsync("localStorage.removeItem", key);
                }

                await JSRuntime.InvokeVoidAsync("removeDictionaryKeys");

                var cacheKeys = await JSRuntime.InvokeAsync<string[]>("caches.keys");
                // For example, with cache keys "app-v1" and "SqliteWasmHelper-db" and
                // clearLocalDatabase false, only "app-v1" is deleted.
                IEnumerable<string> keysToDelete = clearLocalDatabase
                    ? cacheKeys
                    : cacheKeys.Where(k => !k.Contains("SqliteWasmHelper"));

                foreach (var cacheKey in keysToDelete)
                {
                    Console.WriteLine("Deleting cache key: " + cacheKey);
                    await JSRuntime.InvokeVoidAsync("caches.delete", cacheKey);
                }

                // The server version is written before the forced reload, so the reloaded page
                // finds matching versions and does not prompt again.
                await JSRuntime.InvokeVoidAsync("localStorage.setItem", ClientPosVersionKey, CurrentPosVersion);
                NavigationManager.NavigateTo("/", true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error clearing storage: " + ex.Message);
            }
            finally
            {
                // Hides the spinner even after an error. The confirmation dialog was already
                // closed at the start.
                ShowSpinnerDialogBox = false;
            }
        }

        public void Dispose()
        {
            if (JSRuntime != null)
            {
                JSRuntime = null;
            }
        }

        public class PosVersioView
        {
            public string Version { get; set; } = string.Empty;
        }
    }
}
