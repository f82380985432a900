/*
 * Supplies the signed-in user's permissions and answers single permission checks for billing.
 * GetUserPermissions reads the user id from the claims helper, loads that user's rows from the
 * local POS database through a short-lived context and returns their names as a dictionary, also
 * keeping it in Perms. CheckPerm picks a path by connectivity: when online it asks the server,
 * otherwise it asks the local auth controller, so the same CheckPermView drives both.
 */
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services.POSServices;

namespace GaldaTra.Common.Services.BillingServices
{
    public class BillingPermissionService(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext, BillingHelperMethods _HelperMethods, HttpClientHelper httpClientHelper, PosAuthController authController, POSConnectivityHelper connectivityHelper)
    {
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext = _POSDbContext;
        private readonly BillingHelperMethods _HelperMethods = _HelperMethods;
        private readonly HttpClientHelper httpClientHelper = httpClientHelper;
        private readonly PosAuthController _authController = authController;
        private readonly POSConnectivityHelper _connectivityHelper = connectivityHelper;
        /// <summary>
        /// Last result of GetUserPermissions; null until that method has completed once.
        /// </summary>
        private Dictionary<string, string>? Perms { get; set; } = null;

        public async Task<Dictionary<string, string>> GetUserPermissions()
        {
            int UserId;
            POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            try
            {
                var (ShiftId, UserId1) = await _HelperMethods.GetShiftIdAndUserIdFromClaimsAsync();
                UserId = UserId1;
                // Keys and values are both PermName, so the dictionary works as a name set; two
                // rows with the same PermName for one user make ToDictionary throw
                // ArgumentException.
                var perms = (await dbContext.UserPermissins
                    .Where(v => v.UserId == UserId)
                    .ToListAsync())
                    .ToDictionary(x => x.PermName, x => x.PermName);

                Perms = perms;
                return perms;
            }
            finally
            {
                if (dbContext != null)
                {
                    await dbContext.DisposeAsync();
                }
            }

        }
        public async Task<bool> CheckPerm(CheckPermView checkPermDto)
        {
            if (await _connectivityHelper.IsOnline())
            {
                return await httpClientHelper.Add<bool, CheckPermView>("api/PosAuth", checkPermDto);
            }
            return await _authController.CheckPerm(checkPermDto);
        }
    }
}
