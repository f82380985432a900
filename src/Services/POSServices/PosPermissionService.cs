/*
 * Pages through POS permissions, updates one, and supplies the current user's permission names as
 * a dictionary. The user lookup runs inside CacheService.GetOrAddAsync under a fixed key. It first
 * tries the server and the populator helper; on any exception it reads the local SQLite database,
 * choosing the user from the id claim of the token held in local storage. Each key equals its
 * value, so the dictionary serves as a set of permission names.
 */
using System.Security.Claims;
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosPermissionService
    {
        private readonly HttpClientHelper httpClientHelper;
        /// <summary>
        /// The cache, populator helper, local storage and SQLite context factory are used only by
        /// GetUserPermissions.
        /// </summary>
        private readonly CacheService _cacheService;
        private readonly SQlitePopulatorHelper sQlitePopulatorHelper;
        private readonly IAppLocalStorageService localStorageService;
        private readonly ISqliteWasmDbContextFactory<POSDbContext> pOSDbContext;

        public PosPermissionService(HttpClientHelper httpClientHelper, CacheService cacheService, SQlitePopulatorHelper sQlitePopulatorHelper, IAppLocalStorageService localStorageService, ISqliteWasmDbContextFactory<POSDbContext> POSDbContext)
        {
            this.httpClientHelper = httpClientHelper;
            _cacheService = cacheService;
            this.sQlitePopulatorHelper = sQlitePopulatorHelper;
            this.localStorageService = localStorageService;
            pOSDbContext = POSDbContext;
        }

        /// <summary>
        /// SearchString is URL-escaped after a null is turned into empty. The page size is sent
        /// under the query key PagSize.
        /// </summary>
        public async Task<PagedList<PosPermissionView>> GetPermissions(PaginationParams paginationParams)
        {
            return await httpClientHelper.Get<PagedList<PosPermissionView>>(
                                        $"api/PosPermission?SearchString=" +
                                        $"{Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&" +
                                        $"PageNumber={paginationParams.PageNumber}&" +
                                        $"PagSize={paginationParams.PageSize}", true);
        }
        public async Task<Dictionary<string, string>> GetUserPermissions()
        {
            // The cache key is a constant with no user id in it. If the cache hands back null, the
            // throw after the call turns that into an InvalidOperationException.
            return await _cacheService.GetOrAddAsync("UserPosPermissions", async () =>
            {
                try
                {
                    // If this request throws, control goes straight to the catch block and
                    // StoreUserPermissions is never called.
                    await httpClientHelper.Get<Dictionary<string, string>>(
                                                                                $"api/PosPermission/User", true);
                    var res = await sQlitePopulatorHelper.StoreUserPermissions();
                    // Each name maps to itself. A null result from StoreUserPermissions yields
                    // null here, and a repeated name makes ToDictionary throw, which sends control
                    // to the SQLite fallback below.
                    return res?.Select(v => v.PermName).ToDictionary(v => v, v => v)!;
                }
                catch (Exception)
                {
                    // Offline path, reached by any exception in the try block, including a failed
                    // request.
                    var context = await pOSDbContext.CreateDbContextAsync();
                    await using
                    (context)
                    {
                        // EnsureCreated builds the schema when the database does not exist yet, so
                        // the query below does not run against a missing table.
                        context.Database.EnsureCreated();

                        // The user id comes from the first claim of type "id" in the stored token.
                        // Without that claim First throws, and a non-numeric value makes int.Parse
                        // throw; neither exception is caught here.
                        var claims = JwtParser.ParseClaimsFromJwt(await localStorageService.GetItemAsync<string>("token") ?? string.Empty);
                        var userId = int.Parse(claims.First(c => c.Type.Equals("id")).Value);
                        // A repeated permission name for this user makes ToDictionary throw here
                        // too, and there is no further fallback.
                        return (await context.UserPermissins.Where(v => v.UserId == userId).ToListAsync()).ToDictionary(x => x.PermName, x => x.PermName);
                    }

                }
            }) ?? throw new InvalidOperationException("Permissions could not be loaded.");


        }
        public async Task<PosPermissionView> UpdatePermission(PosPermissionView posPermission)
        {
            return await httpClientHelper.Update<PosPermissionView, PosPermissionView>("api/PosPermission", posPermission, true);
        }
    }
}
