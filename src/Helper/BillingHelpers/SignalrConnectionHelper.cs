/*
 * Keeps a SignalR connection open to the billing API's RemoteLogout hub so the server can force a
 * logout or push product changes into the local SQLite point-of-sale store. EstablishConnection
 * reads the billing token, subdomain and previous LoginLogId, builds the connection with those
 * values, registers the server handlers and starts it. After it connects, it fetches a new
 * LoginLogId over HTTP and stores it for the next connect. The other public methods act on the
 * single _hubConnecation field, so they skip or do nothing until EstablishConnection has created
 * it. Lost connections are retried by InfiniteRetryPolicy, which never stops retrying.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper.BillingAuth;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.ViewModels.Masters;

namespace GaldaTra.Common.Helper.BillingHelpers
{
    public class SignalrConnectionHelper
    {
        /// <summary>
        /// Holds the current hub connection, and each EstablishConnection call replaces it with a
        /// new one.
        /// </summary>
        private HubConnection? _hubConnecation;
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext;
        private readonly HttpClientHelper httpClientHelper;
        private readonly NavigationManager navigationManager;
        private readonly LogoutService _LogoutService;
        private readonly HttpClient http;
        private readonly IAppSessionStorageService sessionStorageService;
        private readonly IOptions<ApplicationSettings> applicationSettings;

        public string ApiAddress { get => http.BaseAddress!.AbsoluteUri; set { } }

        public SignalrConnectionHelper(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext, HttpClientHelper httpClientHelper, NavigationManager navigationManager, LogoutService LogoutService, HttpClient http, IAppSessionStorageService sessionStorageService, IOptions<ApplicationSettings> appSettings)
        {
            this.http = http;
            this._POSDbContext = _POSDbContext;
            this.httpClientHelper = httpClientHelper;
            this.navigationManager = navigationManager;
            this._LogoutService = LogoutService;
            this.sessionStorageService = sessionStorageService;
            applicationSettings = appSettings;
        }

        public async Task EstablishConnection()
        {
            var UserToken = await GetUserToken();
            // With UIFramework "Client" the subdomain comes from the current navigation address.
            // Otherwise it comes from configuration.
            var subDomain = applicationSettings.Value.UIFramework == "Client" ? navigationManager.GetSubdomain() : applicationSettings.Value.Subdomain;
            // Null when no earlier connection stored an id, in which case the interpolated query
            // sends "LoginLogId=" with an empty value.
            var LoginLogId = await sessionStorageService.GetItemAsync<int?>("LoginLogId");
            // The server receives token, subdomain and log id as query values, and the subdomain
            // is also sent as a header.
            _hubConnecation = new HubConnectionBuilder().WithUrl($"{ApiAddress}RemoteLogout?Token={UserToken}&subdomain={subDomain}&LoginLogId={LoginLogId}", options =>
            {
                options.Headers.Add("subdomain", subDomain);
            }).WithAutomaticReconnect(new InfiniteRetryPolicy()).Build();
            // The client pings every 15 seconds and treats 30 seconds without server traffic as a
            // lost connection. The handshake must finish within 15 seconds.
            _hubConnecation.ServerTimeout = TimeSpan.FromSeconds(30);
            _hubConnecation.HandshakeTimeout = TimeSpan.FromSeconds(15);
            _hubConnecation.KeepAliveInterval = TimeSpan.FromSeconds(15);
            // Runs after StopAsync or when reconnecting ends, and only logs.
            _hubConnecation.Closed += async (exception) =>
            {
                await Task.Delay(200);
                Console.WriteLine("connection closed");
            };
            // The order matters here. The hub is told about the logout while the connection is
            // still open, and only then is it stopped. Failures in ending the server session are
            // ignored so that the local logout still runs.
            _hubConnecation.On("InitiateLogout", async () =>
            {
                Console.WriteLine("Received Logout message from API - InitiateLogout");
                navigationManager.NavigateTo("/", false);
                await LogoutPing();
                await DisconnectConnection();
                try
                {
                    await EndUserSession();
                }
                catch (Exception) { }
                await _LogoutService.Logout();
            });
            // The payload's UpdatedEntity is typed object, so its string form is parsed again as
            // JSON. For example "[3,7]" becomes two product ids.
            _hubConnecation.On<UpdateNotification<object>>("ReceiveNotification", (notification) =>
            {
                Console.WriteLine("Received notification from server.======================");
                if (notification != null && notification.UpdatedEntity != null)
                {
                    switch (notification.EntityType)
                    {
                        case "Product":
                            var updatedProductIds = JsonSerializer.Deserialize<int[]>(notification.UpdatedEntity.ToString()!);
                            if (updatedProductIds != null)
                            {
                                Console.WriteLine($"Updating Products...");
                                // UpdateProducts is not awaited, so the "Updated" line is logged
                                // when the refresh starts, before the database work finishes.
                                UpdateProducts(updatedProductIds);
                                Console.WriteLine($"{updatedProductIds.Length} Products Updated:)");
                            }
                            break;

                        case "Category":
                            // Category updates are only parsed and logged, and no local data
                            // changes.
                            var updatedCategoryId = JsonSerializer.Deserialize<int>(notification.UpdatedEntity.ToString()!);
                            Console.WriteLine($"Updated Category: {updatedCategoryId}");
                            break;

                        default:
                            Console.WriteLine("Unknown entity type.");
                            break;
                    }
                }
            });
            // The server uses this as a liveness probe, and the PingResponse reply is sent without
            // awaiting it.
            _hubConnecation.On("CheckConnection", () =>
            {
                _hubConnecation.InvokeAsync("PingResponse");
            });
            // Exceptions from starting the connection or refreshing LoginLogId are logged here and
            // not rethrown.
            try
            {
                await _hubConnecation.StartAsync();
                if (_hubConnecation.State == HubConnectionState.Connected)
                {
                    Console.WriteLine("Connected to SignalR hub");
                    var (shiftId, userId, shiftUserId) = await GetShiftIdAndUserIdFromClaimsAsync();
                    // Asks the server for the login-log id of this shift user. The id replaces the
                    // stored one and is sent in the URL on the next EstablishConnection.
                    int logId = await httpClientHelper.Get<int>($"api/OfflineSync/PosLoginLogId?UserShiftId={shiftUserId}&UserId={userId}");
                    await sessionStorageService.RemoveItemAsync("LoginLogId");
                    await sessionStorageService.SetItemAsync<int>("LoginLogId", logId);
                }
                else
                {
                    throw new Exception("SignalR connection failed");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error connecting to SignalR hub: " + ex.Message);
            }
        }
        /// <summary>
        /// Sends the billing token to the hub's EditPosUserSession only while the connection state
        /// is Connected. Any error is swallowed.
        /// </summary>
        public async Task ActivateSession()
        {
            try
            {
                if (IsConnected() && _hubConnecation != null)
                {
                    var drawerToken =await GetUserToken();
                    await _hubConnecation.InvokeAsync("EditPosUserSession", drawerToken);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Stops and then disposes the connection but leaves the field set, so IsConnected
        /// afterwards reports false from the connection's state.
        /// </summary>
        public async Task DisconnectConnection()
        {
            try
            {
                if (_hubConnecation != null)
                    await _hubConnecation.StopAsync();
                _hubConnecation?.DisposeAsync();
            }
            catch (Exception ex)
            {

            }

        }
        public bool IsConnected()
        {

            // True only when a connection exists and is in the Connected state, so the Connecting
            // and Reconnecting states count as not connected.
            return _hubConnecation != null ? _hubConnecation?.State == HubConnectionState.Connected ? true : false : false;
        }
        /// <summary>
        /// Asks the server to end the session and copies the returned session over the local row
        /// matching UserId, ShiftId and ShiftUserId. The lookup is untracked so that attaching the
        /// returned object through Update causes no tracking conflict. Errors are swallowed, and
        /// nothing is written when no local row matches.
        /// </summary>
        public async Task EndUserSession()
        {
            try
            {
                using var dbContext = await _POSDbContext.CreateDbContextAsync();
                if (IsConnected())
                {
                    var response = await httpClientHelper.Update<UserSessionView>("api/Shifts/EndSession");
                    if (response != null && await dbContext.UserSessions.AsNoTracking().Where(v => v.UserId == response.UserId && v.ShiftId == response.ShiftId && v.ShiftUserId == response.ShiftUserId).FirstOrDefaultAsync() != null)
                    {
                        dbContext.UserSessions.Update(response);
                        await dbContext.SaveChangesAsync();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// This call has no try/catch, so exceptions from the hub invocation reach the caller.
        /// </summary>
        public async Task LogoutPing()
        {
            if (_hubConnecation != null)
                await _hubConnecation.InvokeAsync("Logout");
        }
        /// <summary>
        /// First throws when a claim is missing, and int.Parse throws on non-numeric values. From
        /// EstablishConnection both end in its logging catch.
        /// </summary>
        private async Task<(int shiftId, int userId, int shiftUserid)> GetShiftIdAndUserIdFromClaimsAsync()
        {
            var Token = await sessionStorageService.GetItemAsync<string>("billingToken");
            var claims = JwtParser.ParseClaimsFromJwt(Token);
            int ShiftId = int.Parse(claims.First(c => c.Type.Equals("shiftId")).Value);
            int UserId = int.Parse(claims.First(c => c.Type.Equals("id")).Value);
            int ShiftUserId = int.Parse(claims.First(c => c.Type.Equals("shiftUserId")).Value);
            return (ShiftId, UserId, ShiftUserId);
        }
        /// <summary>
        /// Returns an empty string when reading session storage throws, and the URL is then built
        /// with an empty token.
        /// </summary>
        private async Task<string> GetUserToken()
        {
            try
            {
                return await sessionStorageService.GetItemAsync<string>("billingToken");
            }
            catch (Exception ex)
            {
                Console.WriteLine("GetUserToken : Type " + ex.GetType().FullName + " : error msg " + ex.Message);
            }
            return string.Empty;
        }
        /// <summary>
        /// Shape of the ReceiveNotification payload, where EntityType selects how UpdatedEntity is
        /// parsed.
        /// </summary>
        public class UpdateNotification<T>
        {
            public required string EntityType { get; set; }
            public required T UpdatedEntity { get; set; }
        }
        /// <summary>
        /// Replaces the cached rows for the given ids with the server's current copies. Any error
        /// is logged and leaves earlier completed deletes in place.
        /// </summary>
        private async Task UpdateProducts(int[] ids)
        {
            using var dbContext = await _POSDbContext.CreateDbContextAsync();
            try
            {
                var ProductsResponse = await httpClientHelper.Add<IEnumerable<ProductView>, int[]>("api/PosProducts/GetProductsByIds", ids);
                foreach (var product in ProductsResponse.Where(v => !string.IsNullOrEmpty(v.ProductTags)))
                {
                    if (!string.IsNullOrEmpty(product.ProductTags))
                    {
                        // Splits tags on '#', dropping empty pieces and repeats, e.g.
                        // "#veg##hot#veg" gives veg and hot. Each tag gets the product's id and Id
                        // 0 so it is added as new.
                        product.ProductTagsList = product.ProductTags
                            .Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries)
                            .Distinct()
                            .Select(tag => new TagVM
                            {
                                Id = 0,
                                ProductId = product.Id,
                                TagName = tag,
                            }).ToList();
                    }
                }
                if (ProductsResponse != null)
                {
                   // ExecuteDeleteAsync runs at once rather than at SaveChanges. Tags are removed
                   // before their products, and an id the server no longer returns stays deleted
                   // locally.
                   await dbContext.PosTags
                   .Where(p => ids.Contains(p.ProductId))
                   .ExecuteDeleteAsync();
                    await dbContext.PosProducts
                   .Where(p => ids.Contains(p.Id))
                   .ExecuteDeleteAsync();
                    // Only these inserts wait for SaveChangesAsync.
                    await dbContext.PosProducts.AddRangeAsync(ProductsResponse);
                   await dbContext.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }
        }
    }
    /// <summary>
    /// Waits 5 seconds before the first reconnect attempt and 30 seconds before each later one. It
    /// never returns null, so reconnection never gives up.
    /// </summary>
    public class InfiniteRetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            return (retryContext.PreviousRetryCount == 0) ? TimeSpan.FromSeconds(5) : TimeSpan.FromSeconds(30);
        }
    }
}
