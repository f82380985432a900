/*
 * Manages a point-of-sale user's session and shift, switching between a server API and a local
 * SQLite database. Session start, end and check call the server when the connectivity helper
 * reports online and mirror any returned session into the local UserSessions table; when offline
 * they hand the work to the local shifts controller instead. The ERP shift methods and the report
 * method post or query cashier data fetched from the billing helper. EndUserShift only changes the
 * status of the local shift-user row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services.POSServices;

namespace GaldaTra.Common.Services.BillingServices
{
    public class PosUserShiftService
    {
        /// <summary>
        /// Factory for the local database; each method that touches local data creates its own
        /// context and disposes it before returning.
        /// </summary>
        private readonly ISqliteWasmDbContextFactory<POSDbContext>? _POSDbContext;
        private readonly HttpClientHelper httpClientHelper;
        private readonly BillingHelperMethods _HerlperMethods;
        private readonly POSConnectivityHelper _connectivityHelper;
        ShiftsController _shiftsController;

        public PosUserShiftService(ISqliteWasmDbContextFactory<POSDbContext>? _POSDbContext, SignalrConnectionHelper? _SignalrConnectionHelper, HttpClientHelper httpClientHelper, BillingHelperMethods _HerlperMethods, POSConnectivityHelper connectivityHelper, ShiftsController shiftsController)
        {
            this._POSDbContext = _POSDbContext;
            this.httpClientHelper = httpClientHelper;
            this._HerlperMethods = _HerlperMethods;
            _connectivityHelper = connectivityHelper;
            _shiftsController = shiftsController;
        }
        public async Task OnlineSessionStart()
        {
            var response = await httpClientHelper.Update<UserSessionView>("api/Shifts/StartSession", true);
            if (response != null)
            {
                // Flags the server-issued session as started online before it is stored locally.
                response.StartedOffline = false;
                using var dbContext = await _POSDbContext.CreateDbContextAsync();
                // The lookup uses AsNoTracking so no entity with this Id stays tracked, which lets
                // Update attach the response object on the else branch without an identity
                // conflict.
                if (await dbContext.UserSessions.AsNoTracking().FirstOrDefaultAsync(u => u.Id == response.Id) == null)
                {
                    await dbContext.UserSessions.AddAsync(response);
                }
                else
                {
                    dbContext.UserSessions.Update(response);
                }
                await dbContext.SaveChangesAsync();
            }
        }
        public async Task StartUserSession()
        {

            try
            {
                // When offline, the server is never contacted and the local controller opens the
                // session.
                if (await _connectivityHelper.IsOnline())
                {
                    await OnlineSessionStart();
                }
                else
                {
                    await _shiftsController.StartSession();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task EndUserSession()
        {
            try
            {
                if (await _connectivityHelper.IsOnline())
                {
                    var response = await httpClientHelper.Update<UserSessionView>($"api/Shifts/EndSession", true);
                    if (response != null)
                    {
                        using var dbContext = await _POSDbContext.CreateDbContextAsync();
                        // Without AsNoTracking this row stays tracked, so it is removed and saved
                        // before the response with the same Id is added. For example, a stored
                        // session with Id 5 is deleted, then the returned session 5 is inserted in
                        // its place.
                        var existingSesion = await dbContext.UserSessions.FirstOrDefaultAsync(v => v.Id == response.Id);
                        if (existingSesion != null)
                        {
                            dbContext.UserSessions.Remove(existingSesion);
                            await dbContext.SaveChangesAsync();
                        }
                        // If no local row existed, the ended session returned by the server is
                        // simply inserted.
                        await dbContext.UserSessions.AddAsync(response);
                        await dbContext.SaveChangesAsync();

                    }
                }
                else
                {
                    await _shiftsController.EndSession();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<bool> CheckUserSession()
        {
            // Online, the server's answer is returned as is; offline, the local controller
            // decides.
            if(await _connectivityHelper.IsOnline())
            return await httpClientHelper.Get<bool>($"api/Shifts/CheckSession",true); ;
            return await _shiftsController.CheckUserSessions();
        }
        public async Task<ShiftUserBaseView> EndUserShiftFromTheErp(bool logoutuser=true)
        {
            var userData = await _HerlperMethods.GetCashierInfo();
            // The flag goes into the query string as C# formats it, so passing false sends
            // "logoutUser=False".
            return await httpClientHelper.Update<ShiftUserBaseView, ShiftUserBaseView>($"api/Shifts/EndShift?logoutUser={logoutuser}", userData);
        }
        public async Task<ShiftUserBaseView> UpdateUserShiftFromTheErp()
        {
            var  userData = await _HerlperMethods.GetCashierInfo();
            return await httpClientHelper.Update<ShiftUserBaseView, ShiftUserBaseView>($"api/Shifts/ReconcilShiftFromPos", userData);
        }
        public async Task<PosShiftUserView> EndUserShift(bool ReconcilationRequired = false)
        {

            // Shift and user are read from the current claims rather than from the server.
            var (shiftId, userId) = await _HerlperMethods.GetShiftIdAndUserIdFromClaimsAsync();

            using var dbContext = await _POSDbContext.CreateDbContextAsync();
            // A row matches only when both the user and the shift agree with the claims.
            var entry = await dbContext.ShiftUsers.FirstOrDefaultAsync(v => v.UserId == userId && v.ShiftId == shiftId);
            if (entry != null)
            {
                // The tracked entity's status changes here and is saved before the context is
                // disposed on return, so the new status is written to the local database.
                entry.StatusId = (byte)(ReconcilationRequired == true ? PosShiftUserStatusEnum.OfflineReconsilationRequired : PosShiftUserStatusEnum.Offline);
                await dbContext.SaveChangesAsync();
                return entry;
            }
            else
            {
                // When no row matches, nothing is saved and an empty view is returned instead of
                // null, so callers cannot detect a miss by a null check.
                return new PosShiftUserView();
            }
            
        }
        public async Task<PosShiftUserView> ReconcilUserSesion(bool logoutUser = true)
        {
            var UserView = await _HerlperMethods.GetCashierInfo();
            // This posts to the ReconcilShift endpoint and returns a PosShiftUserView, whereas
            // UpdateUserShiftFromTheErp posts to ReconcilShiftFromPos and returns a
            // ShiftUserBaseView.
            var _PosShiftUserView = await httpClientHelper.Update<PosShiftUserView, PosShiftUserView>($"api/Shifts/ReconcilShift?logoutUser={logoutUser}", UserView);
            return _PosShiftUserView;
        }
        public async Task<string> GenerateXReportFromERP()
        {
            var (ShiftId, UserId) = await _HerlperMethods.GetShiftIdAndUserIdFromClaimsAsync();
            var cashierInfo = await _HerlperMethods.GetCashierInfo();
            // The cashier record's Id is sent as UserShiftId alongside the ids from the claims,
            // and the server's response is returned as a raw string.
            string response = await httpClientHelper.Get<string>($"api/PosReports/UserXReport?ShiftId={ShiftId}&UserId={UserId}&UserShiftId={cashierInfo.Id}", true);
            return response;
        }

    }
}
