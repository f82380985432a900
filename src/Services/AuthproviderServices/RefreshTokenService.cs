/*
 * Refreshes the stored token through the shared auth service when its exp claim is two minutes or
 * less away. With 90 seconds left it returns the refreshed value, and with five minutes left it
 * returns an empty string. A missing token or exp claim throws, and the catch passes that
 * exception to the caller.
 */
using System.Security.Claims;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;

namespace GaldaTra.Common.Services.AuthproviderServices
{
    public class RefreshTokenService
    {
        private readonly SharedAuthService _authService;
        private readonly IAppLocalStorageService localStorage;

        public RefreshTokenService(SharedAuthService authService, IAppLocalStorageService localStorage)
        {
            _authService = authService;
            this.localStorage = localStorage;
        }

       public async Task<string> TryRefreshToken()
        {
            try
            {
                var expirytimeseconds = Convert.ToInt64(JwtParser.ParseClaimsFromJwt(await localStorage.GetItemAsync<string>("token")).First(c => c.Type.Equals("exp")).Value);
                var expirytimeUTC = DateTimeOffset.FromUnixTimeSeconds(expirytimeseconds);

                var currentTimeUTC = DateTime.UtcNow;

                var DiffernceInMinutes = expirytimeUTC - currentTimeUTC;
                if (DiffernceInMinutes.TotalMinutes <= 2)
                    return await _authService.Refresh();
                return string.Empty;
                
               
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

}
