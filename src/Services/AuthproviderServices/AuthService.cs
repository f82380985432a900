/*
 * Handles sign-in, sign-out and account calls for the client, and keeps a shared HttpClient's
 * default headers and browser local storage in step with the user's tokens. Login first checks
 * both browser connectivity and the server connection. When both hold, it posts the credentials to
 * the API; otherwise it falls back to an offline login through the point-of-sale controller.
 * Either path ends by telling the registered authentication state provider, which must be an
 * AuthStateProvider for the casts to succeed, about the new token. Logout clears the stored keys
 * and headers but keeps the subdomain header.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Pages;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.RequestViewModel;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.ResponseDto;

namespace GaldaTra.Common.Services.AuthproviderServices
{
    public class AuthService
    {
        private readonly HttpClient httpClient;
        private readonly IAppLocalStorageService localStorageService;
        private readonly AuthenticationStateProvider _authStateProvider;
        private readonly HttpClientHelper httpClientHelper;
        private readonly LanguageHelper _languageHelper;
        private readonly CheckServerConnectivity _checkServerConnectivity;
        private readonly IJSRuntime _jSRuntime;
        private readonly PosAuthController posAuthController;
        private readonly CacheService _cacheService;

        public AuthService(HttpClient httpClient, IAppLocalStorageService localStorageService, AuthenticationStateProvider authenticationStateProvider, HttpClientHelper httpClientHelper, Microsoft.AspNetCore.Components.NavigationManager navManager, LanguageHelper _languageHelper
            , CheckServerConnectivity checkServerConnectivity, IJSRuntime JSRuntime, PosAuthController posAuthController, CacheService cacheService)
        {
           
            this.httpClient = httpClient;
            this.localStorageService = localStorageService;
            _authStateProvider = authenticationStateProvider;
            this.httpClientHelper = httpClientHelper;
            this._languageHelper = _languageHelper;
            _checkServerConnectivity = checkServerConnectivity;
            this._jSRuntime = JSRuntime;
            this.posAuthController = posAuthController;
            _cacheService = cacheService;
        }
        /// <summary>
        /// Both checks always run. The browser status comes from the JavaScript function
        /// getOnlineStatus, and the server check may try to reconnect. The result is true only when
        /// the browser reports online and the server link is up after that check.
        /// </summary>
        public async Task<bool> IsOnline()
        {
            bool IsOnline = await _jSRuntime.InvokeAsync<bool>("getOnlineStatus");
            bool isServerConnected = await IsServerConnected();
            return IsOnline && isServerConnected;
        }

        /// <summary>
        /// When the link is down, this makes one attempt to establish it and then reports the
        /// connection state after that attempt, without retrying.
        /// </summary>
        private async Task<bool> IsServerConnected()
        {
            bool isConnected = _checkServerConnectivity.IsConnected();
            if (!isConnected)
            {
                await _checkServerConnectivity.EstablishConnection();
                isConnected = _checkServerConnectivity.IsConnected();
            }
            return isConnected;
        }


        public async Task<Dictionary<string, string>?> GetUserScreenPerms(string ScreenCode)
        {
            try
            {
               
                // A non-success status throws with the response body as the message. The catch
                // rethrows it unchanged, so callers get either the permission map or that
                // exception.
                var response = await this.httpClient.GetAsync("api/Auth/GetUserScreenPerms?screenCode=" + ScreenCode);
                if (!response.IsSuccessStatusCode)
                    throw new Exception(await response.Content.ReadAsStringAsync());

                return await response.Content.ReadFromJsonAsync<Dictionary<string, string>>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<Dictionary<string, string>?> GetViewableModuleScreen(string ModuleCode)
        {
            try
            {
               
                // Same pattern as GetUserScreenPerms: the server's error text becomes the
                // exception message. The result can be null when the body deserializes to null.
                var response = await this.httpClient.GetAsync("api/Auth/GetUserScreens?ModuleCode=" + ModuleCode);
                if (!response.IsSuccessStatusCode)
                    throw new Exception(await response.Content.ReadAsStringAsync());

                return await response.Content.ReadFromJsonAsync<Dictionary<string, string>>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task Login(LogInRequestViewModel logInRequestDto)
        {
          

            // The outer catch receives every failure from either path. It drops the server
            // connection and rethrows, so a failed login also leaves the connectivity service
            // disconnected.
            try
            {
                // A failure on the online path does not fall back to offline login. Only a
                // negative connectivity check reaches the offline branch below.
                if (await IsOnline())
                {
                    try
                    {
                        var content = new StringContent(JsonConvert.SerializeObject(logInRequestDto), Encoding.UTF8, "application/json");
                        HttpResponseMessage response = await httpClient.PostAsync("api/Auth/Login", content);
                        if (!response.IsSuccessStatusCode)
                        {
                            var errorMessage = await response.Content.ReadAsStringAsync();
                            throw new HttpRequestException("Login failed: " + errorMessage);
                        }
                        AuthResponseDto authResponseDto = await response.Content.ReadFromJsonAsync<AuthResponseDto>();
                        // GetValues throws when the response lacks the header, and that surfaces
                        // as a login failure through the catches below.
                        string token = response.Headers.GetValues("token").FirstOrDefault();
                        string refreshToken = response.Headers.GetValues("refreshToken").FirstOrDefault();
                        if (token is not null)
                        {
                            await localStorageService.SetItemAsync("token", token);
                            // The old token header is removed before the new one is added, so
                            // repeated logins replace the value instead of stacking a second one.
                            httpClient.DefaultRequestHeaders.Remove("token");
                            httpClient.DefaultRequestHeaders.Add("token", token);
                        }
                        if (refreshToken is not null)
                        {
                            await localStorageService.SetItemAsync("refreshToken", refreshToken);
                        }
                        // LangCode is added only when absent, so a language header set earlier
                        // keeps its value.
                        if (!httpClient.DefaultRequestHeaders.Contains("LangCode"))
                        {
                            httpClient.DefaultRequestHeaders.Add("LangCode", _languageHelper.LangCode);
                        }
                        // Appends application/json to the Accept header on each successful online
                        // login.
                        httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(token);
                        return;
                    }
                    catch (HttpRequestException ex)
                    {
                        
                        // Both catches rewrap the error with only its message, so the caller sees
                        // a plain Exception without the original type or stack.
                        throw new Exception(ex.Message);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }

                try
                {
                    // Offline credentials use the email as the user id. After OfflineLogin
                    // succeeds, the token it left in storage is read back and passed to the state
                    // provider.
                    var OfflineUser = new userAuth
                    {
                        Id = logInRequestDto.Email,
                        Password = logInRequestDto.Password
                    };
                    await posAuthController.OfflineLogin(OfflineUser, true);
                    var _response = await localStorageService.GetItemAsync<string>("token");
                    ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(_response);
                    
                    return;
                }
                catch (Exception)
                {
                    
                    // Any offline failure, including a failure in the notify step, is reported
                    // with the fixed message OFFLINE.
                    throw new Exception("OFFLINE");

                }
                
            }
            catch (Exception)
            {
                await _checkServerConnectivity.DisconnectConnection();
                throw;
            }
        }

        public async Task Logout()
        {
            string subdomain = string.Empty;
            // Removes both tokens and the stored company and location before notifying. The
            // provider's logout notification also resets its first-load flag.
            await localStorageService.RemoveItemAsync("token");
            await localStorageService.RemoveItemAsync("refreshToken");
            await localStorageService.RemoveItemAsync("CompanyId");
            await localStorageService.RemoveItemAsync("LocationId");
            ((AuthStateProvider)_authStateProvider).NotifyUserLogout();
            // Save the subdomain value if it exists
            if (httpClient.DefaultRequestHeaders.Contains("subdomain"))
            {
                // Carries the current subdomain across the header reset below. When no header
                // exists, or its first value is null, the value default is used, so the client
                // always has a subdomain header after logout.
                subdomain = httpClient.DefaultRequestHeaders.GetValues("subdomain")?.FirstOrDefault() ?? "default";
            }
            else
            {
                subdomain = "default";
            }
            // Clear the headers and set the subdomain back
            httpClient.DefaultRequestHeaders.Clear();
            httpClient.DefaultRequestHeaders.Add("subdomain", subdomain);

            // The cached UserDetails entry is removed only after storage and headers have been
            // reset.
            _cacheService.Remove("UserDetails");
        }


        /// <summary>
        /// The email is sent as the JSON body, and the caller's URI goes into the fullUri query
        /// value.
        /// </summary>
        public async Task<ResponseDto> ForgotPassword(string Email, string urifromheader)
        {
            try
            {
                // A non-success HTTP status or a thrown exception gives the failure response.
                var response = await httpClient.PostAsJsonAsync("api/Auth/ForgotPassword?fullUri="+urifromheader, Email);
                // The Code values are fixed strings rather than the real status; a 404 from the
                // server, for example, is reported as Code 500.
                if (!response.IsSuccessStatusCode)
                    return new ResponseDto() { IsSuccessfull = false, Code = "500", Message = "Coudn't Reset The Password! Please Try Again" };
                return new ResponseDto() { IsSuccessfull = true, Code = "200", Message = "Password Reset Successfull" };
            }
            catch (Exception)
            {
                return new ResponseDto() { IsSuccessfull = false, Code = "500", Message = "Coudn't Reset The Password! Please Try Again" };
            }
        }

        public async Task<bool> IsAdmin()
        {
            try
            {
                // Any error, including a failed request, is treated as not an admin.
                return await this.httpClientHelper.Get<bool>("api/Auth/IsAdmin", true);
            }
            catch (Exception)
            {
                return false;
            }
        }



        public async Task<bool> ChangePasswrod(ChangePasswordView changePassword)
        {
            // Unlike IsAdmin, errors from the helper are not caught here and reach the caller.
            return await this.httpClientHelper.Add<bool, ChangePasswordView>("api/Auth/ChangePassword", changePassword, true);
        }

    }

}
