/*
 * Manages a user's work sessions within a shift for the point-of-sale app. StartSession and
 * CheckUserSessions read the shift and user ids from the helper's claims lookup. StartSession
 * needs a matching shift-user row and then saves a new session with no end date, marked as started
 * offline. EndSession hands off entirely to the helper. CheckUserSessions reports whether such an
 * open session exists.
 */
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper.BillingHelpers;

namespace GaldaTra.Common.Services.POSServices
{
    public class ShiftsController
    {
        private readonly BillingHelperMethods _helperMethods;
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _pOSDbContext;
        public ShiftsController(BillingHelperMethods helperMethods, ISqliteWasmDbContextFactory<POSDbContext> POSDbContext)
        {
            _helperMethods = helperMethods;
            _pOSDbContext = POSDbContext;
        }
        public async Task<UserSessionView> StartSession()
        {
            try
            {
                // Each call opens its own context, which is disposed when the method returns.
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                (int ShiftId, int userId) = await _helperMethods.GetShiftIdAndUserIdFromClaimsAsync();
                // Takes the first row for this user whose StatusId is anything but 3; it matches
                // on user, status and the claimed ShiftId.
                var shiftUser = dbContext.ShiftUsers.FirstOrDefault(v => v.UserId == userId && v.ShiftId == ShiftId && v.StatusId != 3);
                // With no matching assignment the exception is caught below, logged and rethrown,
                // so no session row is written.
                if (shiftUser == null)
                {
                    throw new Exception("User has no shifts!");
                }

                var session = new UserSessionView
                {
                    Id = 0,
                    ShiftId = ShiftId,
                    UserId = userId,
                    ShiftUserId = shiftUser.Id,
                    StartDate = DateTime.Now,
                    EndDate = null,
                    ConnectionString = string.Empty,
                    StartedOffline = true
                };
                // StartSession does not check for an open session first, so calling it twice for
                // the same user and shift adds two open rows.
                var Response = await dbContext.UserSessions.AddAsync(session);
                await dbContext.SaveChangesAsync();
                // The entity is returned after SaveChanges, so any values the database assigns on
                // save are on it.
                return Response.Entity;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(StartSession), "ShiftsController", ex.Message, ex.InnerException);
                // The bare throw rethrows the original exception with its stack trace after
                // logging.
                throw;
            }
        }

        public async Task<UserSessionView> EndSession()
        {
            try
            {
                return await _helperMethods.EndSession();
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(EndSession), "ShiftsController", ex.Message, ex.InnerException);
                throw;
            }
        }
        public async Task<bool> CheckUserSessions()
        {

            await using var dbContext = await _pOSDbContext.CreateDbContextAsync();
            var (shiftId, userId) = await _helperMethods.GetShiftIdAndUserIdFromClaimsAsync();
            // Only a row with a null EndDate counts as open, so this turns true as soon as
            // StartSession saves.
            return await dbContext.UserSessions.AnyAsync(v => v.UserId == userId && v.ShiftId == shiftId && v.EndDate == null);
        }
    }
}
