/*
 * Renders the point-of-sale header: machine, shift date, next invoice number, clerk, a clock, a
 * printer status badge and an embedded offline-sync component. Initialization hooks connectivity
 * and print-manager events, loads user claims and internet and SignalR status, then starts a timer
 * that keeps re-checking the SignalR link. Dispose stops that timer and unhooks both events.
 * Nothing renders until initialization sets IsRender, so a failure during setup leaves the header
 * empty. The OfflineSync instance captured while rendering is the one that CheckSyncBeforeLogout
 * forwards to.
 */
using GaldaTra.Common;
using Timer = System.Threading.Timer;
using System.Threading;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using Neodynamic.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;
using System.Threading.Channels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PSC.Blazor.Components.BrowserDetect;
using System.Linq;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.BillingComponents
{
    public class PosPageHeader : ComponentBase, IDisposable
    {
        /// <summary>
        /// Added as an attribute on every element built here so the scoped CSS applies; the same
        /// value is written inline in the logo markup, so both places must change together.
        /// </summary>
        private const string CssScope = "b-j7clphwuo0";

        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject]
        public BillingHelperMethods _HelperMethods { get; set; }
        [Inject]
        public SignalrConnectionHelper _SignalrConnectionHelper {  get; set; } 
        [Inject]
        public POSConnectivityHelper _ConnectivityHelper { get; set; }
        [Inject]
        public JSPrintManager jSPrintManager { get; set; }
        [Parameter]
        public bool lang { get; set; }
        [Parameter]
        public EventCallback SyncComplete { get; set; }
        [CascadingParameter]
        protected Task<AuthenticationState> AuthStat { get; set; } = Task.FromResult(new AuthenticationState(new ClaimsPrincipal()));

        /// <summary>
        /// Filled in OnInitializedAsync from the helper, not from AuthStat; the header reads the
        /// claim types "machine", "date" and "unique_name" from it.
        /// </summary>
        public IEnumerable<Claim> Claims { get; set; } = Enumerable.Empty<Claim>();

        public bool IsConnectedToInternet { get; set; } = true;
        /// <summary>
        /// Both flags start true, so the header treats the connection as up until the first check
        /// finishes.
        /// </summary>
        public bool IsConnected { get; set; } = true;
        private readonly int Seconds = 300000; // Seconds set to 5 Minutes [60 -> 60000, 5 -> 300000]
        private readonly CancellationTokenSource cancellationSource = new CancellationTokenSource();

        private Timer? aTimer; // * To Make It Global to Connect to the Dispose Function in order that timer action execute only when there is connection *

        /// <summary>
        /// This is a placeholder; the reference capture in BuildRenderTree replaces it with the
        /// rendered child, and calls made before the first render reach the placeholder instead.
        /// </summary>
        public OfflineSync OfflineSyncComponent { get; set; } = new OfflineSync();
        public bool IsPrinterConnected { get; set; }
        public bool IsRender { get; set; }



        protected override async Task OnInitializedAsync()
        {
            try
            {

                // After a reconnect reported by the connectivity helper, Refresh re-queries
                // internet and SignalR state; Dispose removes this handler and the printer
                // handler.
                _ConnectivityHelper.OnConnect += Refresh;
                
                jSPrintManager.OnStatusChanged += StatusChangedHandler;
                if (jSPrintManager != null)
                {
                    // Only the Open websocket status counts as connected; any other status shows
                    // the printer as disconnected.
                    IsPrinterConnected = jSPrintManager.Status == JSPMWSStatus.Open;
                }

                Claims = await _HelperMethods.GetUserClaimsAsync();
                IsConnectedToInternet = await _HelperMethods.IsConnectedToInternetAsync();
                IsConnected = _SignalrConnectionHelper.IsConnected();
               

                // A due time of 0 runs TimerRefresh at once on a thread-pool thread, and it then
                // repeats every Seconds milliseconds.
                aTimer = new Timer(TimerRefresh, null, 0, Seconds);

                // Set last so the header renders only after the claims and statuses are loaded; if
                // any earlier step throws, the catch only logs it and the header stays empty.
                IsRender = true;
                

            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }
        }

        /// <summary>
        /// Event handler that re-reads internet reachability and SignalR state and then re-renders
        /// the header.
        /// </summary>
        public async void Refresh()
        {
            IsConnectedToInternet = await _HelperMethods.IsConnectedToInternetAsync();
            IsConnected = _SignalrConnectionHelper.IsConnected();
            StateHasChanged();
        }

        /// <summary>
        /// Returns whatever the captured OfflineSync child reports about pending sync work.
        /// </summary>
        public async Task<bool> CheckSyncBeforeLogout()
        {
            bool result = await OfflineSyncComponent.CheckSyncBeforeLogout();
            return result;
        }

        /// <summary>
        /// Runs on every print-manager status change and applies the same Open test as
        /// initialization, so the badge colour, text and blinking switch together.
        /// </summary>
        private void StatusChangedHandler()
        {

            IsPrinterConnected = jSPrintManager.Status == JSPMWSStatus.Open;
            StateHasChanged();
        }

        public void ReRender()
        {
            StateHasChanged();
        }
        /// <summary>
        /// Timer callback that checks SignalR state on a background task and re-renders only when
        /// the result differs from the stored flag, so an unchanged connection causes no render.
        /// </summary>
        public void TimerRefresh(object? a)
        {
            a = Task.Run(async () =>
            {

                var isConnected = await Task.Run(() => _SignalrConnectionHelper.IsConnected());

                

                if (IsConnected != isConnected)
                {
                    IsConnected = isConnected;
                    StateHasChanged();
                }

            });
        }

        public void Dispose()
        {
            // The timer is stopped first so that no further callback fires while the handlers are
            // being removed.
            aTimer?.Dispose();
            _ConnectivityHelper.OnConnect -= Refresh;
            jSPrintManager.OnStatusChanged -= StatusChangedHandler;
            cancellationSource?.Cancel();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Skips rendering until OnInitializedAsync has finished loading claims and statuses.
            if (!IsRender)
            {
                return;
            }

            string statusColor = IsPrinterConnected ? "green;" : "red;";
            // Tries the listed formats in order, so a value that fits both day-first and
            // month-first is read as day-first. A missing or unparseable "date" claim leaves
            // shiftDate at DateTime.MinValue, and that value is displayed.
            DateTime.TryParseExact(Claims.FirstOrDefault(c => c.Type.Equals("date"))?.Value,
                new[] { "dd/MM/yyyy", "M/d/yyyy", "MM/dd/yyyy" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime shiftDate);

            // Builds one title/info pair; the region gives its inner sequence numbers their own
            // scope, so every call can reuse 0 to 11 while the outer number tells the blocks
            // apart.
            void AddHeaderInfo(int sequence, string cssClass, string title, RenderFragment info)
            {
                builder.OpenRegion(sequence);
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", cssClass);
                builder.AddAttribute(2, CssScope);
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "class", "title");
                builder.AddAttribute(5, CssScope);
                builder.AddContent(6, title);
                builder.CloseElement();
                builder.AddMarkupContent(7, " ");
                builder.OpenElement(8, "span");
                builder.AddAttribute(9, "class", "info");
                builder.AddAttribute(10, CssScope);
                builder.AddContent(11, info);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseRegion();
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "header");
            builder.AddAttribute(2, "style", "height:100%;");
            builder.AddAttribute(3, CssScope);
            builder.AddMarkupContent(4, "<div class=\"header-info\" b-j7clphwuo0><img src=\"/Images/GalneZaLogo.png\" class=\"GalneZaHeader\" b-j7clphwuo0></div>");

            AddHeaderInfo(5, "header-info", DictionaryService.ChosenDictionary["POS"],
                info => info.AddContent(0, Claims.FirstOrDefault(c => c.Type.Equals("machine"))?.Value));
            // The NoDisplay class is applied only to the shift-date block.
            AddHeaderInfo(6, "header-info NoDisplay", DictionaryService.ChosenDictionary["Shift Date"],
                info => info.AddContent(0, shiftDate.ToString("ddd, dd/MM/yyyy")));
            // Shows the number the next invoice would take: with 4 invoices held by the helper, it
            // shows 5.
            AddHeaderInfo(7, "header-info", DictionaryService.ChosenDictionary["Invoice No"],
                info => info.AddContent(0, _HelperMethods.Invoices.Count + 1));
            AddHeaderInfo(8, "header-info", DictionaryService.ChosenDictionary["Clerk"],
                info => info.AddContent(0, Claims.FirstOrDefault(c => c.Type.Equals("unique_name"))?.Value));
            AddHeaderInfo(9, "header-info", DictionaryService.ChosenDictionary["Time"],
                info =>
                {
                    info.OpenComponent<Clock>(0);
                    info.CloseComponent();
                });

            builder.OpenElement(10, "div");
            // A disconnected printer adds the blink_text class on top of the red colour.
            builder.AddAttribute(11, "class", "header-info " + (IsPrinterConnected ? "" : "blink_text"));
            builder.AddAttribute(12, CssScope);
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "title");
            builder.AddAttribute(15, CssScope);
            builder.OpenElement(16, "i");
            builder.AddAttribute(17, "class", "fa-solid fa-print");
            builder.AddAttribute(18, "style", "color: " + statusColor);
            builder.AddAttribute(19, CssScope);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "d-flex flex-column align-items-center gap-0");
            builder.AddAttribute(22, CssScope);
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "info");
            builder.AddAttribute(25, "style", "color: " + statusColor + "; margin-bottom: calc(-3.2px + 0vw);");
            builder.AddAttribute(26, CssScope);
            builder.AddContent(27, DictionaryService.GetDictionaryValue("Printer"));
            builder.CloseElement();
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "info");
            builder.AddAttribute(30, "style", "color: " + statusColor + "; margin-top: -6.5px;");
            builder.AddAttribute(31, CssScope);
            builder.AddContent(32, IsPrinterConnected ? DictionaryService.ChosenDictionary["Connected"] : DictionaryService.ChosenDictionary["Disconnected"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The child receives this component's SyncComplete callback, and its instance is
            // captured on each render, so CheckSyncBeforeLogout always reaches the live child.
            builder.OpenComponent<OfflineSync>(33);
            builder.AddComponentParameter(34, "SyncComplete", EventCallback.Factory.Create(this, SyncComplete));
            builder.AddComponentReferenceCapture(35, value => OfflineSyncComponent = (OfflineSync)value);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
