/*
 * Supplies the Blazor authentication state from the token kept in local storage, and primes the
 * shared HttpClient with subdomain, token, language, company and location headers. The first
 * evaluation after startup or logout does the full setup: it refreshes the token, loads the user's
 * company and location, and then clears the shared first-load flag. Later evaluations only parse
 * the token's claims. Login and logout push state changes through the two notify methods, and
 * logout sets the flag again so the next evaluation repeats the setup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Reflection.Metadata;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;
using SoldaRa.PointOfSale.ViewModels;
using System.Security.Claims;
using System.Text.Json;
using Blazored.LocalStorage;
using GaldaTra.Common.Services.Administration;

namespace GaldaTra.Common.Services.AuthproviderServices
{
    public class AuthStateProvider : AuthenticationStateProvider
    {
        private readonly HttpClient _httpClient;
        private readonly IAppLocalStorageService _localStorage;
        private readonly SharedAuthService authService;
        private readonly NavigationManager navManager;
        private readonly RefreshTokenService refreshTokenService;
        /// <summary>
        /// Shared unauthenticated state, built from an identity with no authentication type. It is
        /// returned when there is no token or when setup throws.
        /// </summary>
        private readonly AuthenticationState _anonymous;
        private bool FirstLoad { get; set; } = true;
        private readonly LanguageHelper _languageHelper;
        private readonly UserService userService;

        public AuthStateProvider(HttpClient httpClient, IAppLocalStorageService localStorage, SharedAuthService AuthService
            , NavigationManager navManager, RefreshTokenService refreshTokenService, LanguageHelper languageHelper, UserService userService)
        {
            _httpClient = httpClient;
            _localStorage = localStorage;
            this.authService = AuthService;
            this.navManager = navManager;
            _anonymous = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
            this.refreshTokenService = refreshTokenService;
            _languageHelper = languageHelper;
            this.userService = userService;
        }


        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {

            try
            {
                string token = await _localStorage.GetItemAsync<string>("token");
                // The subdomain is read before the token check but is added as a header only when
                // a token exists and no subdomain header is set yet.
                var subdomain = navManager.GetSubdomain();
                if (string.IsNullOrEmpty(token))
                    return _anonymous;
                if (!_httpClient.DefaultRequestHeaders.Contains("subdomain"))
                {
                    _httpClient.DefaultRequestHeaders.Add("subdomain", subdomain);
                } 
               

                var claims =  JwtParser.ParseClaimsFromJwt(token);
              // Once setup has succeeded, the flag is false and the state is built from the
              // token's claims alone, with no refresh and no further header changes.
              if (!authService.Firstload)
              {
                        return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(claims, "custom")));

              }

                if (!_httpClient.DefaultRequestHeaders.Contains("token"))
                {
                    _httpClient.DefaultRequestHeaders.Add("token", token);
                }
              

                if (!_httpClient.DefaultRequestHeaders.Contains("LangCode"))
                {
                    _httpClient.DefaultRequestHeaders.Add("LangCode", _languageHelper.LangCode);
                }

                 // Refreshes the token when it is within two minutes of expiry. The claims
                 // returned below are still the ones parsed from the token read at the start.
                 await refreshTokenService.TryRefreshToken();


                var user = await userService.GetUserDetails();

                // Remove then Add replaces the company header instead of appending a second value.
                // A null user throws at this point, and the outer catch returns the anonymous
                // state.
                _httpClient.DefaultRequestHeaders.Remove("CompanyId");
                _httpClient.DefaultRequestHeaders.Add("CompanyId", user.CompanyId.ToString());
                await _localStorage.SetItemAsync("CompanyId",user.CompanyId);
                await authService.GetActiveUserCompany();

                // Location setup is best effort. A user without a default location, or any error
                // in this block, leaves the location header and storage as they were.
                try
                {
                    if (user.DefaultLocationId != null)
                    {
                        _httpClient.DefaultRequestHeaders.Remove("LocationId");
                        _httpClient.DefaultRequestHeaders.Add("LocationId", user.DefaultLocationId.ToString());
                        await _localStorage.SetItemAsync("LocationId", user.DefaultLocationId.GetValueOrDefault());
                    }
                }
                catch (Exception) { 
                }
                

                // The flag is cleared only after every earlier step succeeds, so a failed setup is
                // attempted again on the next evaluation.
                authService.Firstload = false;
                return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(claims, "custom")));
            }
            catch (Exception)
            {
                return _anonymous;
            }
       
        }

        public void NotifyUserAuthentication(string token)
        {
            // Login notification labels the identity jwtAuthType, while evaluations use custom.
            // Both labels are non-empty, so either yields an authenticated identity.
            var authenticatedUser = new ClaimsPrincipal(new ClaimsIdentity(JwtParser.ParseClaimsFromJwt(token), "jwtAuthType"));
            var authState = Task.FromResult(new AuthenticationState(authenticatedUser));
            NotifyAuthenticationStateChanged(authState);
        }

        public void NotifyUserLogout()
        {
            var authState = Task.FromResult(_anonymous);
            // Clears the shared service's state and sets its first-load flag, so the next
            // GetAuthenticationStateAsync call repeats the full header and user setup.
            authService.Logout();
            authService.Firstload = true;
            NotifyAuthenticationStateChanged(authState);
        }
        /// <summary>
        /// Returns true when the token's exp claim, in Unix seconds, is two minutes or less away or
        /// has passed; exp 90 seconds ahead gives 1.5 minutes, so true. A token without exp throws
        /// from First.
        /// </summary>
        private bool TokenHasExpired(string token)
        {
            var expiryTimeSeconds = Convert.ToInt64(JwtParser.ParseClaimsFromJwt(token)
            .First(c => c.Type.Equals("exp")).Value);
          var expiryTimeUTC = DateTimeOffset.FromUnixTimeSeconds(expiryTimeSeconds);

            var currentTimeUTC = DateTime.UtcNow;

            var DiffernceInMinutes = expiryTimeUTC - currentTimeUTC;

            return DiffernceInMinutes.TotalMinutes <= 2;
        }


    }

}
