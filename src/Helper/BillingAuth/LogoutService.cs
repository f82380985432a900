/*
 * Signs the current user out of the billing session. It clears the stored billing token and login
 * log id, notifies the auth state provider, and clears the default headers of the shared
 * HttpClient.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Headers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services.AuthproviderServices;

namespace GaldaTra.Common.Helper.BillingAuth;
public class LogoutService
{
    private readonly HttpClient _httpClient;
    private readonly AuthenticationStateProvider _authStateProvider;
    private readonly IAppSessionStorageService _sessionStorageService;

    public LogoutService(HttpClient httpClient, AuthenticationStateProvider authenticationStateProvider, IAppSessionStorageService sessionStorageService)
    {
        _httpClient = httpClient;
        _authStateProvider = authenticationStateProvider;
        _sessionStorageService = sessionStorageService;
    }

    public async Task Logout()
    {
        var authState = await _authStateProvider.GetAuthenticationStateAsync();
        // An unauthenticated user returns here, so no session keys or headers are removed.
        if (!authState.User.Identity.IsAuthenticated )
        {
            return;
        }

        // Remove the session.
        await _sessionStorageService.RemoveItemAsync("billingToken");

        await _sessionStorageService.RemoveItemAsync("LoginLogId");

        ((AuthStateProvider)_authStateProvider).NotifyUserLogout();

        // The provider cast above throws InvalidCastException unless the registered provider is an
        // AuthStateProvider, so these header steps run only after that succeeds.
        _httpClient.DefaultRequestHeaders.Remove("billingToken");

        resetHttpHeaders();
    }

    public void resetHttpHeaders()
    {
        // Clears every default header on the shared client, not only the billing token, for all
        // later requests made through it.
        _httpClient?.DefaultRequestHeaders.Clear();
    }
}
