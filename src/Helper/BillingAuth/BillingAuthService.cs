/*
 * Handles point-of-sale sign-in, relogin, shift creation and opening-balance lookup, choosing per
 * call between a server path and an offline path. Online calls go through the HTTP helper. On
 * success the returned billing token replaces the one in session storage, and the password is
 * passed to BillingHelperMethods.SavePassword. Offline calls go to PosAuthController instead.
 * Connectivity is checked anew on each call, and Login and ReLogin close the connectivity
 * connection once they finish without an exception.
 */
using Blazored.SessionStorage;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Net.Http.Json;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;

namespace GaldaTra.Common.Helper.BillingAuth
{
    public class BillingAuthService
    {
        /// <summary>
        /// Serves the login, relogin and shift requests; the separately injected _httpClientHelper
        /// serves the opening-balance request.
        /// </summary>
        private readonly HttpClientHelper httpClient;
        private readonly CheckServerConnectivity _checkServerConnectivity;
        private readonly BillingHelperMethods _helperMethods;
        private readonly PosAuthController _authController;
        private readonly HttpClientHelper _httpClientHelper;
        private readonly SignalrConnectionHelper _signalrConnectionHelper;

        private readonly IAppSessionStorageService sessionStorageService;

        public BillingAuthService(HttpClientHelper httpClient,
            IAppSessionStorageService sessionStorageService,
            SignalrConnectionHelper signalrConnectionHelper,
            CheckServerConnectivity checkServerConnectivity,
            BillingHelperMethods helperMethods,
            PosAuthController authController,
            HttpClientHelper httpClientHelper)
        {
            this.httpClient = httpClient;
            _checkServerConnectivity = checkServerConnectivity;
            _helperMethods = helperMethods;
            _authController = authController;
            _httpClientHelper = httpClientHelper;
            this._signalrConnectionHelper = signalrConnectionHelper;
            this.sessionStorageService = sessionStorageService;
        }

        public async Task<bool> IsOnline()
        {
            return await IsServerConnected();
        }

        private async Task<bool> IsServerConnected()
        {
            // An open SignalR connection counts as online; only when it is closed does the
            // reachability probe decide.
            bool ServerIsConnected = _signalrConnectionHelper.IsConnected();

            if (!ServerIsConnected)
            {
                ServerIsConnected = await _checkServerConnectivity.IsServerReachableAsync();
            }

            // When both checks fail, a new connection is started, but this call still reports
            // offline.
            if(!ServerIsConnected)
            {
                await _checkServerConnectivity.EstablishConnection();
            }

            return ServerIsConnected;
        }

        public async Task Login(userAuth userAuth)
        {
            try
            {
                if(await IsOnline())
                {
                    await OnlineLogin(userAuth);
                }
                else
                {
                    await _authController.OfflineLogin(userAuth, false);
                }
                // Runs after either branch, but is skipped when a login throws, since it sits
                // inside the try.
                await _checkServerConnectivity.DisconnectConnection();
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown as is, so callers see the exception types that
                // OnlineLogin produces.
                WriteErrorInConsole.WriteToConsole("Login", "AuthService", ex.Message, ex.InnerException, null);
                throw;
            }
        }

        public async Task OnlineLogin(userAuth userAuth)
        {
            try
            {
                var response = await httpClient.HttpClient.PostAsJsonAsync("api/Auth/PosLogin", userAuth);

                if (!response.IsSuccessStatusCode)
                {
                    // A JSON error body must hold all four properties; a missing one makes
                    // GetProperty throw, and the general catch below turns that into a plain
                    // Exception.
                    if (response.Content != null && response.Content.Headers.ContentType?.MediaType == "application/json")
                    {
                        using var jsonResponse = System.Text.Json.JsonDocument.Parse(await response.Content.ReadAsStringAsync());
                        var root = jsonResponse.RootElement;

                        var isSuccessfull = root.GetProperty("isSuccessfull").GetBoolean();
                        var isSessionActive = root.GetProperty("isSessionActive").GetBoolean();
                        var responseMessage = root.GetProperty("message").GetString() ?? string.Empty;
                        var canOpenNewSession = root.GetProperty("canOpenNewSession").GetBoolean();
                        throw new SoldaRa.Shared.CustomException.JsonException(isSuccessfull, isSessionActive, responseMessage, canOpenNewSession);
                    }

                    // Failures with a non-JSON body use the raw body text as the exception
                    // message.
                    var errorMessage = response?.Content != null
                        ? await response.Content.ReadAsStringAsync()
                        : "Error occurred without a specific message.";

                    throw new Exception(errorMessage);
                }

                // GetValues throws when the billingtoken header is absent, and that error also
                // surfaces as a plain Exception.
                var billingToken = response.Headers.GetValues("billingtoken").FirstOrDefault();

                await sessionStorageService.RemoveItemAsync("billingToken");
                await sessionStorageService.SetItemAsync("billingToken", billingToken);
                // The password is saved only after the token is stored, so a failed login saves
                // nothing; a null Id is passed as an empty string.
                await _helperMethods.SavePassword(userAuth.Id ?? string.Empty, userAuth.Password);
            }
            catch (SoldaRa.Shared.CustomException.JsonException ex)
            {
                // The JsonException is rebuilt with the same four fields, so the session flags
                // still reach the caller.
                throw new SoldaRa.Shared.CustomException.JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
            }
            catch (Exception ex)
            {
                // Each other failure becomes a plain Exception that carries only the message; the
                // original type and inner exception are dropped.
                throw new Exception(ex.Message);
            }
        }

        public async Task CreateUserShift(NewUserShiftView userAuth)
        {
            if(await IsOnline())
            {
                try
                {
                    // The returned value is stored as the new billing token. No disconnect follows
                    // here, unlike in Login and ReLogin.
                    var response = await httpClient.BillingLoginAccess("api/PosAuth/CreateUserPosShift", userAuth, true);
                    await sessionStorageService.RemoveItemAsync("billingToken");
                    await sessionStorageService.SetItemAsync("billingToken", response);
                    await _helperMethods.SavePassword(userAuth.Id ?? string.Empty, userAuth.Password);
                }
                catch (SoldaRa.Shared.CustomException.JsonException ex)
                {
                    throw new SoldaRa.Shared.CustomException.JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
            else
            {
                await _authController.CreateUserPosShift(userAuth);
            }
        }

        public async Task ReLogin(userAuth userAuth)
        {
            if (await IsOnline())
            {
                try
                {
                    var response = await httpClient.BillingLoginAccess("api/Auth/PosReLogin", userAuth, true);
                    await sessionStorageService.RemoveItemAsync("billingToken");
                    await sessionStorageService.SetItemAsync("billingToken", response);
                    await _helperMethods.SavePassword(userAuth.Id ?? string.Empty, userAuth.Password);
                }
                catch (SoldaRa.Shared.CustomException.JsonException ex)
                {
                    throw new SoldaRa.Shared.CustomException.JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
            else
            {
                await _authController.OfflineReLogin(userAuth);
            }
            // Reached after either branch; skipped when an exception escapes.
            await _checkServerConnectivity.DisconnectConnection();
        }

        public async Task<IEnumerable<UserProfileOpeningBalanceDto>> GetUserProfileOpeningBalance(userAuth UserCredentials)
        {
            if(await IsOnline())
            {
                // A null server response becomes an empty list.
                return await _httpClientHelper.Add<List<UserProfileOpeningBalanceDto>, userAuth>("api/PosAuth/GetUserProfileOpeningBalance", UserCredentials, true) ?? [];
            }
            else
            {
                return await _authController.GetUserProfileOpeningBalance(UserCredentials);
            }
        }
    }
}
