/*
 * Gathers offline-made sessions, shifts, shift users and invoices from the local SQLite store,
 * tagged with the current cashier's id, and posts them to api/OfflineSync. After a post that does
 * not throw, every local sync log is flagged as synced. UpdateLocalData goes the other way and has
 * SQlitePopulatorHelper refresh local shifts, shift users and sessions, then run its
 * UploadInvoices step. Each method opens its own short-lived context from the injected factory and
 * ensures the database exists before querying.
 */
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;

namespace GaldaTra.Common.Services.POSServices
{
    public class SyncController
    {
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _pOSDbContext;
        private readonly SQlitePopulatorHelper _SQlitePopulatorHelper;
        private readonly HttpClientHelper _httpClientHelper;
        private readonly BillingHelperMethods _helperMethods;

        public SyncController(ISqliteWasmDbContextFactory<POSDbContext> POSDbContext, SQlitePopulatorHelper SQlitePopulatorHelper, HttpClientHelper httpClientHelper, BillingHelperMethods helperMethods)
        {
            _pOSDbContext = POSDbContext;
            _SQlitePopulatorHelper = SQlitePopulatorHelper;
            _httpClientHelper = httpClientHelper;
            _helperMethods = helperMethods;
        }
        public async Task<(bool hasData, DataToSync data)> GetOfflineData()
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                // Creates the local schema on first use so the queries below do not fail on an
                // empty store.
                dbContext.Database.EnsureCreated();
                //GET SESSIONS
                var Sessions = await dbContext.UserSessions.Where(s => s.StartedOffline || s.UpdatedOffline)
                    .ToListAsync();
                //GET SHIFTS
                var Shifts = await dbContext.Shifts
                    .ToListAsync();
                //GET SHIFTUSERS
                var ShiftUsers = await dbContext.ShiftUsers
                      .ToListAsync();
                //GET INVOICES
                var Invoices = await dbContext.Invoices.Include(v => v.InvoiceDetails)
                      .Include(v => v.InvoicePayments)
                      .Where(i => i.isMadeOffline || i.UpdatedOffline ||
                      i.InvoicePayments.Any(p => p.UpdatedOffline) ||
                      i.InvoiceDetails.Any(d => d.UpdatedOffline))
                      .ToListAsync();
                var userInfo = await _helperMethods.GetCashierInfo();

                var data = new DataToSync
                {
                    UserId = userInfo.UserId,
                    UserSessions = Sessions,
                    Shifts = Shifts,
                    ShiftUsers = ShiftUsers,
                    Invoices = Invoices,

                };
                // Computed with separate queries rather than from the lists above, and uses
                // CreatedOffline for shifts and StartedOffline for shift users. SyncOfflineData
                // posts the payload whatever this flag says.
                var hasData = dbContext.UserSessions.Any(s => s.StartedOffline ||
                s.UpdatedOffline) || dbContext.Invoices.Any(i => i.isMadeOffline || i.UpdatedOffline)
                || dbContext.InvoicePayments.Any(p => p.UpdatedOffline) || dbContext.InvoiceDetails.Any(d => d.UpdatedOffline)
                || dbContext.Shifts.Any(d => d.CreatedOffline) || dbContext.ShiftUsers.Any(d => d.StartedOffline);
                return (hasData, data);
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace.
                throw;
            }
        }
        public async Task SyncOfflineData()
        {
            try
            {
                var data = await GetOfflineData();
                await _httpClientHelper.Add<DataToSync, DataToSync>("api/OfflineSync", data.data, true);
                // Runs only after the post returns without throwing, so a failed upload leaves the
                // logs unsynced.
                await ClearSyncLogs();
            }
            catch (Exception e)
            {
                WriteErrorInConsole.WriteToConsole(nameof(SyncOfflineData), "SyncController", e.Message, e.InnerException);
                // The original error is written to the console and then replaced by a generic
                // message without the inner exception.
                throw new Exception("Error Syncing Offline Data");
            }
        }
        public async Task ClearSyncLogs()
        {
            using var dbContext = await _pOSDbContext.CreateDbContextAsync();
            dbContext.Database.EnsureCreated();
            var logs = await dbContext.SyncLogs.ToListAsync();
            // Every log is flagged, not only the ones covered by this upload.
            logs.ForEach(log => log.IsSynced = true);
            await dbContext.SaveChangesAsync();
        }
        public async Task ClearOfflineLogs(int userId, int? posloginId = null)
        {
            try
            {
                // When posloginId is null the query value is empty, giving "...?posloginId=".
                // Failures are swallowed, so callers get no signal.
                await _httpClientHelper.Update($"api/OfflineSync/ClearOfflineLogs/{userId}?posloginId={posloginId}", true);
            }
            catch (Exception)
            {
            }

        }
        public async Task UpdateLocalData()
        {
            try
            {
                var POSProfile = await _helperMethods.GetPosProfile();
                // A missing POS profile passes a null id through rather than stopping the refresh.
                await _SQlitePopulatorHelper.StoreShifts(POSProfile?.Id);
                await _SQlitePopulatorHelper.StoreShiftUser();
                await _SQlitePopulatorHelper.StoreUserSessions();
                await _SQlitePopulatorHelper.UploadInvoices();
            }
            catch (Exception)
            {

                throw;
            }

        }

    }

}
