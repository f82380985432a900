/*
 * Tracks whether the browser app can reach its server and the internet. CheckServerConnectivity
 * holds a SignalR hub connection that it rebuilds after each close until disconnect is requested,
 * and it can also probe a health-check endpoint over HTTP. ConnectivityHelper and
 * POSConnectivityHelper poll the page's getOnlineStatus script every five seconds and invoke
 * OnConnect whenever their stored state flips. The POS variant also requires the SignalR helper to
 * be connected, and for IsOnline it requires that no local sync logs are pending.
 * NetworkStatusHelper instead receives pushes from a script listener, and on each transition it
 * either redirects to an offline page and back or calls OnConnect.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.Data;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper.BillingHelpers;

namespace GaldaTra.Common.Helper
{
    public class CheckServerConnectivity
    {
        /// <summary>
        /// Replaced on every EstablishConnection call, including rebuilds started from the Closed
        /// handler, so IsConnected and DisconnectConnection act on the most recently built
        /// connection.
        /// </summary>
        HubConnection _hubConnecation;
        /// <summary>
        /// Cleared at each start and set by DisconnectConnection; the reconnect loop checks it
        /// before and after each wait, so a requested stop ends reconnection.
        /// </summary>
        private bool _disconnectRequested;
        private readonly NavigationManager navigationManager;
        private readonly HttpClient http;
        private readonly IOptions<ApplicationSettings> applicationSettings;



        public CheckServerConnectivity(NavigationManager navigationManager, HttpClient http, IOptions<ApplicationSettings> appSettings)
        {
            this.http = http;
            this.navigationManager = navigationManager;
            this.applicationSettings = appSettings;
        }
        /// <summary>
        /// Absolute URI of the HttpClient base address. The hub and health-check paths are appended
        /// with no separator, so the base must end in a slash for the URLs to form. Assigning to
        /// this property has no effect.
        /// </summary>
        public string ApiAddress { get { return http.BaseAddress.AbsoluteUri; } set { } }
        public async Task EstablishConnection()
        {
            // With UIFramework "Client" the subdomain is read from the current browser address;
            // any other setting uses the configured Subdomain. The value is sent as a "subdomain"
            // header on the hub request.
            string subDomain = applicationSettings.Value.UIFramework == "Client" ? navigationManager.GetSubdomain() : applicationSettings.Value.Subdomain;
            _disconnectRequested = false;

            _hubConnecation = new HubConnectionBuilder()
                .WithUrl($"{ApiAddress}CheckServerConnectivityHub", options =>
                {
                    options!.Headers.Add("subdomain", subDomain);
                    //assign to the header
                }).Build();

            // With a 30 second server timeout and a 15 second keep-alive, a server that stays
            // silent for 30 seconds closes the connection, which starts the reconnect loop below.
            _hubConnecation.ServerTimeout = TimeSpan.FromSeconds(30); // Server timeout
            _hubConnecation.HandshakeTimeout = TimeSpan.FromSeconds(15); // Handshake timeout
            _hubConnecation.KeepAliveInterval = TimeSpan.FromSeconds(15); // Keep alive interval


            // Unless DisconnectConnection was called, a close waits five seconds and then rebuilds
            // the connection, retrying until a start succeeds; each rebuild adds a new handler of its own.
            _hubConnecation.Closed += async (exception) =>
            {
                // Auto-reconnect when the connection is closed
                Console.WriteLine("Server Connection lost. Attempting to reconnect...");
                while (!_disconnectRequested)
                {
                    await Task.Delay(5000); // Wait for a short period before attempting to reconnect
                    if (_disconnectRequested)
                        break;
                    await EstablishConnection();
                    // Checks the connection just built by the call above, since
                    // EstablishConnection swallows its own start errors and gives no other result.
                    if (IsConnected())
                        break;
                }
            };

            try
            {
                // Any failure is logged and swallowed, including a start that returns without
                // reaching Connected; callers learn the outcome only through IsConnected.
                await _hubConnecation!.StartAsync();

                if (_hubConnecation.State == HubConnectionState.Connected)
                {
                    Console.WriteLine("Server is Available");
                }
                else
                {
                    throw new Exception("Server is NOT Available");
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error connecting to CheckServerConnectivity hub: " + ex.Message);
            }
        }
        /// <summary>
        /// Sets the stop flag before stopping, so the Closed event raised by StopAsync does not
        /// begin reconnecting. Any error while stopping is ignored.
        /// </summary>
        public async Task DisconnectConnection()
        {
            try
            {
                if (_hubConnecation != null)
                {
                    Console.WriteLine("Disconnecting From CheckServerConnectivity Hub");
                    _disconnectRequested = true;
                    await _hubConnecation!.StopAsync();
                    _hubConnecation?.DisposeAsync();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// False before the first EstablishConnection call; after that it reflects only the state
        /// of the latest connection.
        /// </summary>
        public bool IsConnected()
        {
            if (_hubConnecation != null)
                return _hubConnecation?.State == HubConnectionState.Connected;
            else
                return false;
        }

        /// <summary>
        /// Returns false both for a non-success status and for any exception such as a network
        /// failure, so callers never see it throw.
        /// </summary>
        public async Task<bool> IsServerReachableAsync()
        {
            try
            {
                var response = await http.GetAsync($"{ApiAddress}api/auth/health-check");
                return response.IsSuccessStatusCode;
            }
            catch
            {
                return false;
            }
        }
    }

    public class ConnectivityHelper
    {
        private readonly IJSRuntime _jsRuntime;
        private readonly NavigationManager navigationManager;
        private CancellationTokenSource _cancellationTokenSource;
        public Action OnConnect { get; set; }
        /// <summary>
        /// Starts true, so the first change reported is going offline; an online first reading
        /// raises nothing.
        /// </summary>
        public bool _isConnected { get; set; }
        public bool StartTracking { get; set; } = true;
        public ConnectivityHelper(IJSRuntime jsRuntime, NavigationManager navigationManager)
        {
            _jsRuntime = jsRuntime;
            this.navigationManager = navigationManager;
            _isConnected = true;
        }
        /// <summary>
        /// Checks, then waits five seconds, until StopMonitoringInternetState is called.
        /// Cancellation is seen only at the top of the loop, so a stop takes effect after the
        /// current wait. An exception from the interop call ends the loop.
        /// </summary>
        public async Task StartMonitoringInternetState()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            while (!_cancellationTokenSource.IsCancellationRequested)
            {
                var internetState = await CheckInternetConnection();
                
                // OnConnect fires only when the reading differs from the stored state, whether
                // going offline or coming back; an unchanged reading does nothing.
                if (internetState != _isConnected)
                {
                    _isConnected = internetState;
                    
                    HandleConnection();
                }

                await Task.Delay(TimeSpan.FromSeconds(5)); // Check network status every 5 seconds
            }
        }
        public void StopMonitoringInternetState()
        {
            _cancellationTokenSource?.Cancel();
        }
        public async Task<bool> CheckInternetConnection()
        {
            return await _jsRuntime.InvokeAsync<bool>("getOnlineStatus");
        }
        public void HandleConnection()
        {
            // OnConnect runs before the offline log; handlers read the public _isConnected to
            // learn which way the state changed.
            OnConnect?.Invoke();
            if (!_isConnected)
            {
                Console.WriteLine("----------------------------------------");
                Console.WriteLine("INTERNET CONNECTION LOST");
                Console.WriteLine("----------------------------------------");
            }
        }

    }
    public class NetworkStatusHelper: IAsyncDisposable
    {
        /// <summary>
        /// Set by the most recent InitializeAsync call: true redirects on transitions, false calls
        /// OnConnect instead.
        /// </summary>
        private bool RequireRedirection { get; set; } = true;
        public Action OnConnect { get; set; }
        private readonly IJSRuntime _jsRuntime;
        private readonly NavigationManager _navigationManager;
        private DotNetObjectReference<NetworkStatusHelper> _dotNetObjectReference;
        /// <summary>
        /// Set on a transition and cleared 200 ms later; events arriving within that window are
        /// dropped, not queued.
        /// </summary>
        private bool _isNavigating;  // Flag to prevent duplicate redirects
        /// <summary>
        /// Starts false, so an initial online report does nothing; only transitions between online
        /// and offline act.
        /// </summary>
        private bool _wasOffline;  // Flag to prevent duplicate redirects
        // The layouts share this one instance, and a new layout starts it before the old one is
        // disposed: only the last layout to go removes the listener.
        private int _layouts;



        public NetworkStatusHelper(IJSRuntime jsRuntime, NavigationManager navigationManager)
        {
            _jsRuntime = jsRuntime;
            _navigationManager = navigationManager;
        }

        /// <summary>
        /// Each call counts one more layout and hands the script a new reference to this instance,
        /// which the script uses to call UpdateNetworkStatus.
        /// </summary>
        public async Task InitializeAsync(bool isRedirectionRequired = true)
        {
            _layouts++;
            RequireRedirection = isRedirectionRequired;
            _dotNetObjectReference = DotNetObjectReference.Create(this);
            await _jsRuntime.InvokeVoidAsync("monitorNetworkStatus", _dotNetObjectReference);
        }

        /// <summary>
        /// Called from the script listener with the browser's online state. Example: false while
        /// online sets _wasOffline and goes to /Offline; a second false changes nothing; a later
        /// true clears _wasOffline and goes back to /.
        /// </summary>
        [JSInvokable]
        public async Task UpdateNetworkStatus(bool isConnected)
        {
            if (_isNavigating)
                return; // If we're already navigating, don't process duplicate events

            if (!isConnected)
            {
                if (!_wasOffline)
                {
                    _wasOffline = true;
                    _isNavigating = true;

                    Console.WriteLine("OMG! WE ARE OFFLINE!!!");
                    if (RequireRedirection)
                    {
                        _navigationManager.NavigateTo("/Offline", forceLoad: false,replace:false);
                    }
                    else
                    {
                        OnConnect?.Invoke();
                    }
                }
            }
            else
            {
                if (_wasOffline)
                {
                    _wasOffline = false;
                    _isNavigating = true;

                    Console.WriteLine("WE ARE BACK IN BUSINESS!!!");
                    if (RequireRedirection)
                    {
                        _navigationManager.NavigateTo($"/", forceLoad: false, replace: false);
                    }
                    else
                    {
                        OnConnect?.Invoke();
                    }
                }

            }
            // Runs for every event that gets past the guard, including events that change nothing,
            // before the navigation flag is cleared.
            await Task.Delay(200); // Small delay to prevent duplication
            _isNavigating = false;
        }
        public async Task<bool> CheckInternetConnection()
        {
            return await _jsRuntime.InvokeAsync<bool>("getOnlineStatus");
        }
        public async ValueTask DisposeAsync()
        {
            GC.SuppressFinalize(this);
            // Never drops below zero, so a dispose without a matching InitializeAsync cannot leave
            // the count negative for later layouts.
            _layouts = Math.Max(_layouts - 1, 0);
            if (_layouts == 0 && _dotNetObjectReference != null)
            {
                Console.WriteLine("DISPOSING Network Status Listener!!!");
                // The listener is removed in JavaScript before the reference is disposed, so the
                // script never calls a disposed object; the reference is taken before the await,
                // so a layout that starts meanwhile keeps its own.
                var reference = _dotNetObjectReference;
                _dotNetObjectReference = null;
                await _jsRuntime.InvokeVoidAsync("removeNetworkStatusListener");
                reference.Dispose();
            }

        }
    }

    public class POSConnectivityHelper
    {
        private readonly SignalrConnectionHelper _SignalrConnectionHelper;
        private readonly IJSRuntime _jsRuntime;
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _pOSDbContext;

        private  CancellationTokenSource _cancellationTokenSource;
        public Action OnConnect { get; set; }
        public bool _isConnected { get; set; }
        public bool StartTracking { get; set; } = true;
        public POSConnectivityHelper(SignalrConnectionHelper _SignalrConnectionHelper,IJSRuntime jsRuntime, ISqliteWasmDbContextFactory<POSDbContext> POSDbContext)
        {
            this._SignalrConnectionHelper = _SignalrConnectionHelper;
            _jsRuntime = jsRuntime;
            _pOSDbContext = POSDbContext;
            _isConnected = true;
        }
        public async Task StartMonitoringInternetState()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            while (!_cancellationTokenSource.IsCancellationRequested)
            {
                var internetState = await CheckInternetConnection();
                // The POS counts as connected only when the browser is online and the SignalR
                // helper is connected, so either one failing flips the state.
                internetState = _SignalrConnectionHelper.IsConnected() && internetState;

                if (internetState != _isConnected)
                {
                    _isConnected = internetState;

                    HandleConnection();
                }

                await Task.Delay(TimeSpan.FromSeconds(5)); // Check network status every 5 seconds
            }
        }
        public void StopMonitoringInternetState()
        {
            _cancellationTokenSource?.Cancel();
        }
        private async Task<bool> CheckInternetConnection()
        {
            return await _jsRuntime.InvokeAsync<bool>("getOnlineStatus");
        }
        /// <summary>
        /// Example: the browser is online and SignalR is connected, but one SyncLogs row has
        /// IsSynced false, so the result is false. Only a connected device with nothing left to
        /// sync counts as online. The local database is opened only when the device is connected.
        /// </summary>
        public async Task<bool> IsOnline()
        {
            var IsOnline = await IsConnected();
            if (IsOnline)
            {
                using (var context = await _pOSDbContext.CreateDbContextAsync())
                {
                    if (context.SyncLogs.Any(l => !l.IsSynced))
                        return false;
                }
            }
            return IsOnline;
        }
        public async Task<bool> IsConnected()
        {

            var isInternetConnected = await _jsRuntime.InvokeAsync<bool>("getOnlineStatus");
            var isSignalrConnected = _SignalrConnectionHelper.IsConnected();

            return isInternetConnected && isSignalrConnected;
        }
        public void HandleConnection()
        {
            OnConnect?.Invoke();
            if (!_isConnected)
            {
                Console.WriteLine("----------------------------------------");
                Console.WriteLine("INTERNET CONNECTION LOST");
                Console.WriteLine("----------------------------------------");
            }
        }

    }
}
