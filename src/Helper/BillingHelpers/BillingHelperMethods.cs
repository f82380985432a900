/*
 * Supports the point-of-sale billing screens. It reads claims from a JWT kept in session storage,
 * runs queries and upserts against a local database context made by a factory, and rounds and
 * formats numbers. Nearly every database method creates its own context, does one query or save,
 * and disposes it, so calls share no tracked entities. The only in-memory state is the Invoices
 * list. Methods that read claims need a "billingToken" value in session storage carrying the right
 * claims. ExecuteWithFallback uses the connectivity helper to choose between an online and an
 * offline delegate.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.Extensions;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.ViewModels.POS;
using PosProfileView = SoldaRa.PointOfSale.ViewModels.PosProfileView;
using PosCustomerView = SoldaRa.PointOfSale.ViewModels.PosCustomerView;
using PosCustomerPtsView = SoldaRa.PointOfSale.ViewModels.PosCustomerPtsView;

namespace GaldaTra.Common.Helper.BillingHelpers
{
    public class BillingHelperMethods
    {
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext;
        private readonly HttpClientHelper httpClientHelper;
        private readonly IAppSessionStorageService sessionStorageService;
        private readonly IJSRuntime jsRuntime;
        private readonly IAppLocalStorageService localStorageService;
        private readonly POSConnectivityHelper _connectivityHelper;
        private readonly IOptions<ApplicationSettings> _appSettings;
        /// <summary>
        /// Builds and sorts a fresh list on every read, so changing the returned list never changes
        /// Invoices, and each access costs a sort.
        /// </summary>
        public List<InvoiceHeaderViewModel> OrderedInvoices { get { return Invoices.OrderBy(v => v.Id).ToList(); } }
        public List<InvoiceHeaderViewModel> Invoices { get; set; } = new List<InvoiceHeaderViewModel>();

        public BillingHelperMethods(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext, HttpClientHelper httpClientHelper, IAppSessionStorageService sessionStorageService, IJSRuntime jsRuntime, IAppLocalStorageService localStorageService, POSConnectivityHelper connectivityHelper, IOptions<ApplicationSettings> appSettings)
        {
            this._POSDbContext = _POSDbContext;
            this.httpClientHelper = httpClientHelper;
            this.sessionStorageService = sessionStorageService;
            this.jsRuntime = jsRuntime;
            this.localStorageService = localStorageService;
            this._connectivityHelper = connectivityHelper;
            this._appSettings = appSettings;
        }
        public async Task<bool> IsConnectedToInternetAsync()
        {
            // Asks the browser through JS interop for its "getOnlineStatus" result. This is
            // separate from _connectivityHelper.IsOnline, which ExecuteWithFallback uses.
            var res = await jsRuntime.InvokeAsync<bool>("getOnlineStatus");
            return res;
        }
        public bool IsClient()
        {
            // Uses an exact, case-sensitive match against "Client". Any other value, including
            // null, gives false.
            return _appSettings.Value.UIFramework == "Client";
        }
        public async Task<PosProfileView> GetPosProfile()
        {
            using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Takes the first profile row with no filter or ordering, or null when the table is
            // empty. Policies are loaded eagerly so they stay readable after the context is
            // disposed.
            return await dbContext.PosProfile
                .Include(v => v.PosProfilePolicies)
                .FirstOrDefaultAsync();
        }
        public async Task<List<PosOpeningBalanceByDenominationDto>> GetOBDenomintaions(short PosProfileId)
        {
            using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Returns an empty list when no denomination rows belong to the profile.
            return await dbContext.OpeningBalanceDenominations.Where(p => p.PosProfileId == PosProfileId).ToListAsync();
        }
        public async Task<string> GetUserToken()
        {
            try
            {
                // Any storage exception is logged and turned into an empty string, so callers
                // cannot tell a storage failure from an empty token by the return value alone.
                return await sessionStorageService.GetItemAsync<string>("billingToken");
            }
            catch (Exception ex)
            {
                Console.WriteLine("GetUserToken : Type " + ex.GetType().FullName + " : error msg " + ex.Message);
                return string.Empty;
            }
        }
        public async Task<IEnumerable<Claim>> GetUserClaimsAsync()
        {

            // Unlike GetUserToken, this has no try/catch, so storage or parsing errors reach the
            // caller.
            var res = await sessionStorageService.GetItemAsync<string>("billingToken");
            var claims = JwtParser.ParseClaimsFromJwt(res);
            return claims;


        }
        public async Task<(int shiftId, int userId)> GetShiftIdAndUserIdFromClaimsAsync()
        {
            var res = await sessionStorageService.GetItemAsync<string>("billingToken");
            var claims = JwtParser.ParseClaimsFromJwt(res);
            // First throws InvalidOperationException when the claim is absent, and int.Parse
            // throws when the value is not an integer. The token must therefore carry both a
            // "shiftId" and an "id" claim.
            int shiftId = int.Parse(claims.First(c => c.Type.Equals("shiftId")).Value);
            int userId = int.Parse(claims.First(c => c.Type.Equals("id")).Value);
            return (shiftId, userId);
        }
        public async Task<(int shiftUserId, int userId)> GetShiftUserIdFromClaimsAsync()
        {

            var res = await sessionStorageService.GetItemAsync<string>("billingToken");
            var claims = JwtParser.ParseClaimsFromJwt(res);
            // Same rules as GetShiftIdAndUserIdFromClaimsAsync, but it needs a "shiftUserId" claim
            // in place of "shiftId".
            int shiftUserId = int.Parse(claims.First(c => c.Type.Equals("shiftUserId")).Value);
            int userId = int.Parse(claims.First(c => c.Type.Equals("id")).Value);
            return (shiftUserId, userId);


        }
        public async Task<bool> CheckUserPerms(string claim, int? userId = null)
        {
            try
            {


                await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
                // With no explicit user, the user id comes from the token. A token without
                // "shiftId" then throws and ends up in the catch below.
                if (!userId.HasValue)
                {
                    var res = await GetShiftIdAndUserIdFromClaimsAsync();
                    userId = res.userId;
                }
                // True when any permission row for the user has exactly this PermName.
                return await dbContext.UserPermissins
                        .Where(v => v.UserId == userId)
                        .AnyAsync(x => x.PermName == claim);
            
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing claim or a database error, returns false, so
                // callers see an error the same way as a missing permission.
                WriteErrorInConsole.WriteToConsole("CheckUserPerms", "HelperMethods", ex.Message, ex.InnerException);
                return false;
            }

        }
        public bool CheckCashierPermission(Dictionary<string, string> perms, string permissionName)
        {
            // A null or empty dictionary is rejected before the lookup, so it never grants a
            // permission.
            if (perms == null || !perms.Any())
            {
                return false;
            }
            // Searches the values, not the keys. For example, {"k1":"Refund"} with "Refund" gives
            // true, and with "k1" gives false.
            return perms.Values.Contains(permissionName);
        }
        public async Task<List<int>> ActiveShifts()
        {
            using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Returns the ids of every shift whose IsClosed is false, or an empty list when none
            // are open.
            return await dbContext.Shifts.Where(s => s.IsClosed == false).Select(s => s.Id).ToListAsync() ?? [];
        }
        public async Task<PosShiftUserView> GetActiveShiftUser(int UserId)
        {
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Matches rows with StatusId 2 for the user but sets no ordering. When several rows
            // match, the database decides which one is returned; null when none match.
            return await dbContext.ShiftUsers
                .Where(v => v.UserId == UserId && v.StatusId == 2)
                .FirstOrDefaultAsync();
        }
        public async Task<PosShiftUserView> GetCashierInfo()
        {
            var res = await GetShiftIdAndUserIdFromClaimsAsync();

            int shiftId = res.shiftId;
            int userId = res.userId;
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Picks the newest row (highest Id) for the token's user and shift.
            var userInfo = await dbContext.ShiftUsers
                .OrderByDescending(v => v.Id)
                .FirstOrDefaultAsync(v => v.UserId == userId && v.ShiftId == shiftId);
            // Returns an empty view instead of null when nothing matches, so callers must check
            // its fields rather than test for null.
            return userInfo ?? new PosShiftUserView();
        }
        public async Task<UserSessionView> EndSession()
        {
            try
            {
                using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
                var res = await GetShiftIdAndUserIdFromClaimsAsync();
                int userId = res.userId;
                // Skips rows with StatusId 3 and takes the one with the highest ShiftId as the
                // user's current shift.
                var currShift = await dbContext.ShiftUsers
                                    .Where(v => v.UserId == userId && v.StatusId != 3)
                                    .OrderByDescending(x => x.ShiftId)
                                    .FirstOrDefaultAsync();
                // Without a current shift this skips the query and gives null. Otherwise it takes
                // the open session (EndDate null) with the highest Id that matches the user, shift
                // and shift-user.
                var existingSession =
                    currShift == null
                    ? null
                    : await dbContext.UserSessions
                      .Where(s => s.EndDate == null)
                      .OrderBy(s => s.Id)
                      .LastOrDefaultAsync(v => v.UserId == userId && v.ShiftId ==
                       currShift.ShiftId && v.ShiftUserId == currShift.Id);
                // Only when that session exists does it go on to close every open session of the
                // user, across all shifts. Nothing is saved otherwise.
                if (existingSession != null)
                {
                    existingSession.EndDate = DateTime.Now;
                    existingSession.UpdatedOffline = true;
                    // This runs on the same context, so existingSession is the same tracked
                    // instance if it appears here, and it is simply stamped again. Each
                    // DateTime.Now call is read separately, so the end times can differ slightly.
                    var activeSessions = await dbContext.UserSessions
                                        .Where(v => v.UserId == userId && v.EndDate == null)
                                        .ToListAsync();
                    if (activeSessions.Count > 0)
                    {
                        activeSessions.ForEach(session =>
                        {
                            session.EndDate = DateTime.Now;
                            session.UpdatedOffline = true;
                        });
                    }
                    await dbContext.SaveChangesAsync();
                }
                // Returns the closed session, or null when no open session matched.
                return existingSession;
            }
            catch (Exception ex)
            {

                WriteErrorInConsole.WriteToConsole("EndSession", "ShiftsController", ex.Message, ex.InnerException);
                // The error is logged and then rethrown, so callers still see the original
                // exception.
                throw;
            }


        }
        public async Task<MachineDeviceView> GetUserMachineDisplayInfo()
        {
            var (shiftId, userId) = await GetShiftIdAndUserIdFromClaimsAsync();
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            var userInfo = await dbContext.ShiftUsers
                .Where(v => v.UserId == userId && v.ShiftId == shiftId)
                .OrderByDescending(v => v.Id)
                .FirstOrDefaultAsync();
            // Falls back to an empty machine when there is no shift-user row or no machine with
            // that id. The device lookup below then yields null instead of throwing.
            var cashierMachineInfo = userInfo != null
                ? await dbContext.Machines
                    .Include(v => v.MachineDevices)
                    .FirstOrDefaultAsync(v => v.Id == userInfo.MachineId) ?? new PosMachineView()
                : new PosMachineView();
            // Returns the first device with DeviceTypeId 2, IsExtended set and a non-empty name,
            // or null when there is none.
            var customerDisplay = cashierMachineInfo?.MachineDevices?.FirstOrDefault(d => d.DeviceTypeId == 2 &&
                                                                                            d.IsExtended &&
                                                                                            !string.IsNullOrEmpty(d.DeviceName));
            return customerDisplay;
        }
        public async Task<string> GetDeviceInfo()
        {

            string DeviceInfo = "GalneZa POS";
            string machineKey = "Machine";
            // Returns the stored "Machine" value if the key exists. Otherwise it stores the
            // default label first, so after this call the key is always present. SetDeviceInfo is
            // what overwrites it with the token's value.
            if(await localStorageService.ContainKeyAsync(machineKey))
            {
                return await localStorageService.GetItemAsync<string>(machineKey);
            }
            else
            {
                await localStorageService.SetItemAsync(machineKey, DeviceInfo);
                return DeviceInfo;
            }

        }
        public async Task<string> SetDeviceInfo()
        {
            try
            {
                string DeviceInfo = "GalneZa POS";
                // A missing or unparseable token makes this throw. The catch below logs it and
                // rethrows.
                var claims = await GetUserClaimsAsync();
                if (claims != null)
                {

                    var machineClaim = claims.FirstOrDefault(c => c.Type.Equals("machine"));
                    if (machineClaim != null)
                    {
                        // Keeps the default label when the "machine" claim is absent or its value
                        // is empty.
                        DeviceInfo = machineClaim.Value.IsNullOrEmpty() ? DeviceInfo : machineClaim.Value;
                    }

                }

                // Always overwrites "Machine", unlike GetDeviceInfo, which writes only when the
                // key is missing.
                await localStorageService.SetItemAsync("Machine", DeviceInfo);
                return DeviceInfo;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole("SetDeviceInfo", "Helpermethods", ex.Message, ex.InnerException);
                throw;
            }
        }
        public string BuildQueryParams(userAuth userAuth, string perms)
        {
            // Returns the joined pairs without a leading "?", and returns an empty string when
            // nothing applies.
            List<string> queryString = [];



            // Credentials are added only as a pair: a null userAuth, or an empty username or
            // password, leaves both out.
            if (userAuth != null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
            {
                queryString.Add("UserName=" + Uri.EscapeDataString(userAuth.Username));
                queryString.Add("Password=" + Uri.EscapeDataString(userAuth.Password));
            }

            if (!string.IsNullOrEmpty(perms))
            {
                // Each value is percent-encoded by Uri.EscapeDataString. For example, user "a b",
                // password "p&q" and perms "x" give "UserName=a%20b&Password=p%26q&perms=x".
                queryString.Add("perms=" + Uri.EscapeDataString(perms));
            }


            return string.Join("&", queryString);
        }
        public double RoundValue(double value, int decimalPlaces)
        {
            double factor = Math.Pow(10, decimalPlaces);
            // Math.Round defaults to round-half-to-even, and the scaled double may not be exact.
            // For example, 2.5 at 0 places gives 2, and 0.125 at 2 places scales to 12.5, rounds
            // to 12 and returns 0.12.
            return Math.Round(value * factor) / factor;
        }
        public decimal RoundValue(decimal value, int decimalPlaces)
        {
            return DecimalRoundingCalculation(value, decimalPlaces);
        }
        public string RoundValueString(decimal value, int decimalPlaces)
        {
            // The format keeps trailing zeros at the requested precision. For example, 12.3m at 2
            // places rounds to 12.30 and is formatted with "0.00" as "12.30".
            return DecimalRoundingCalculation(value, decimalPlaces).ToString("0." + new string('0', decimalPlaces));
        }
        private decimal DecimalRoundingCalculation(decimal value, int decimalPlaces)
        {
            // The power of ten is computed as a double and cast to decimal. A decimalPlaces large
            // enough that 10^n exceeds decimal's range, or a large value times the factor, throws
            // OverflowException.
            decimal factor = (decimal)Math.Pow(10, decimalPlaces);
            // Rounding is half-to-even here too. For example, 1.005m at 2 places scales to 100.5,
            // rounds to 100 and returns 1.00, while 1.015m gives 1.02.
            return Math.Round(value * factor) / factor;
        }
        public string GenerateRandomNumericString(int length)
        {
            const string chars = "0123456789";
            var result = new char[length];

            for (int i = 0; i < length; i++)
            {
                // Each digit is drawn from 0 to 9 by the cryptographic
                // RandomNumberGenerator.GetInt32. A length of 0 returns an empty string, and a
                // negative length throws when the array is allocated.
                result[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            }

            return new string(result);
        }
        public string TakeDigitsFromEnd(string input, int n)
        {
            // For example, "123456" with n = 4 starts at index 2 and returns "3456". Input shorter
            // than n is returned unchanged, and a null input throws.
            if (input.Length >= n)
            {
                int startIndex = input.Length - n;
                return input.Substring(startIndex, n);
            }
            return input;
        }
        public async Task<T> ExecuteWithFallback<T>(
                   Func<Task<T>> onlineAction,
                   Func<Task<T>> offlineAction,
                   string operationDescription,
                   Action<T>? syncAction = null)
        {
            try
            {
                // Tries the online delegate only when IsOnline reports true. A false result, a
                // thrown check or a failed online call all fall through to the offline delegate.
                if (await _connectivityHelper.IsOnline())
                {
                    try
                    {
                        // Any exception from onlineAction is logged by the catches below and not
                        // rethrown, so the offline path always gets its turn.
                        T onlineResult = await onlineAction();
                        // syncAction runs only after an online success. If it throws, the catches
                        // treat that like an online failure: the online result is dropped and
                        // offlineAction runs as well.
                        syncAction?.Invoke(onlineResult);  // Call sync if online succeeds
                        return onlineResult;
                    }
                    catch (HttpRequestException httpEx)
                    {
                        Console.WriteLine($"Network error during {operationDescription}: {httpEx.Message}. Falling back to offline.");
                        // Fallback to offline below
                    }
                    catch (TaskCanceledException taskEx)  // Timeout/cancellation
                    {
                        Console.WriteLine($"Timeout during {operationDescription}: {taskEx.Message}. Falling back to offline.");
                    }
                    catch (Exception onlineEx)
                    {
                        Console.WriteLine($"Unexpected online error during {operationDescription}: {onlineEx.Message}. Falling back to offline.");
                    }
                }
            }
            catch (Exception connEx)  // E.g., IsOnline() fails
            {
                // When the connectivity check itself throws, it counts as offline and the offline
                // delegate runs.
                Console.WriteLine($"Connectivity check failed: {connEx.Message}. Proceeding with offline operation.");
            }

            // Offline execution (runs if offline or online failed)
            try
            {
                T offlineResult = await offlineAction();
                // Only the offline path rejects null: a null online result is returned as-is. For
                // non-nullable value types this check is never true.
                if (offlineResult == null)
                {
                    throw new InvalidOperationException($"{operationDescription} failed offline with a null result.");
                }
                return offlineResult;
            }
            catch (Exception offlineEx)
            {
                Console.WriteLine($"Unexpected offline error during {operationDescription}: {offlineEx.Message}");
                // Offline errors, including the null-result one above, are logged and rethrown
                // with their stack trace, so the caller sees a failure only when both paths fail
                // or only offline was tried.
                throw;
            }
        }
        public async Task<bool> UserHasPendingInvoice(int UserId, int ShiftUserId, byte? InvoiceStatus = 1)
        {
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Defaults to StatusId 1 and matches on the user and shift-user pair.
            return await dbContext.Invoices.AnyAsync(v => v.UserId == UserId && v.ShiftUserId == ShiftUserId && v.StatusId == InvoiceStatus);
        }


        public async Task<bool> IsInvoicePaid(int? InvoiceId = null, string InvoiceGuid = null)
        {
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // A given InvoiceId wins over InvoiceGuid. Either one checks for StatusId 2, and
            // passing neither throws.
            if (InvoiceId != null)
            {
                return await dbContext.Invoices.AnyAsync(v => v.Id == InvoiceId && v.StatusId == 2);
            }
            else if (InvoiceGuid != null)
            {
                return await dbContext.Invoices.AnyAsync(v => v.InvoiceGuid == InvoiceGuid && v.StatusId == 2);
            }
            else
            {
                throw new Exception("Invalid Invoice Information");
            }
        }
        public async Task<int> GetUserInvoiceNo(int UserId)
        {
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            var lastInvoice = await dbContext.Invoices
                                        .OrderByDescending(v => v.Id)
                                        .FirstOrDefaultAsync(v => v.UserId == UserId);
            // The next number is the InvoiceNo of the user's row with the highest Id, plus one,
            // not the largest InvoiceNo. For example, a last row with InvoiceNo 41 gives 42, and
            // no rows gives 1. A null InvoiceNo on that row throws InvalidOperationException.
            return lastInvoice == null ? 1 : lastInvoice.InvoiceNo.Value + 1;
        }
        public async Task RemoveInvoiceTemplatesAndFonts()
        {
            // The context is created without using, so the finally block disposes it even when the
            // deletes or the save throw.
            POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            try
            {
                // Creates the database schema if it is missing, so the queries below have tables
                // to read.
                dbContext.Database.EnsureCreated();
                // Loads every template and font, then marks all of them for removal. Both removals
                // are written by the single save below.
                var templates = await dbContext.PosInvoiceTemplates.ToListAsync();
                dbContext.PosInvoiceTemplates.RemoveRange(templates);
                var fonts = await dbContext.PosInvoiceFonts.ToListAsync();
                dbContext.PosInvoiceFonts.RemoveRange(fonts);


                // Save the changes to persist the data in the database
                await dbContext.SaveChangesAsync();
            }
            finally
            {
                if (dbContext != null)
                {
                    // Dispose the context to ensure it is properly disposed
                    await dbContext.DisposeAsync();
                }
            }
        }

        public async Task<List<SyncLog>> GetAllSyncLogs()
        {
            try
            {
                // Any error while creating the context or reading gives an empty list, so an empty
                // result does not prove there are no logs.
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {
                    // Get all logs as a list
                    return await dbContext.SyncLogs.ToListAsync();
                }
            }
            catch (Exception)
            {
                return new List<SyncLog>(); // Return an empty list in case of error
            }
        }
        public async Task AddSyncLog()
        {
            using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Each call inserts a new row stamped with the local time and IsSynced false. Nothing
            // here deduplicates repeated disconnections.
            var log = new SyncLog()
            {
                DisconnectionTime = DateTime.Now,
                IsSynced = false
            };
            await dbContext.SyncLogs.AddAsync(log);
            await dbContext.SaveChangesAsync();
        }
        public async Task UpdateLoginLogId()
        {
            var (shiftUserId, userId) = await GetShiftUserIdFromClaimsAsync();
            // Needs a "shiftUserId" claim in the token. If the request or claim lookup throws, the
            // stored LoginLogId is left unchanged because removal happens only afterwards.
            int logId = await httpClientHelper.Get<int>($"api/OfflineSync/PosLoginLogId?UserShiftId={shiftUserId}&UserId={userId}", true);
            await sessionStorageService.RemoveItemAsync("LoginLogId");
            await sessionStorageService.SetItemAsync("LoginLogId", logId);
        }
        public async Task<int?> GetLoginLogId()
        {
            return await sessionStorageService.GetItemAsync<int?>("LoginLogId");
        }
        public async Task<bool> WrongPassword(string UserId, string password)
        {
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Fails when the user has never been saved through SavePassword.
            var requiredUser = await dbContext.OfflinePasswords.FirstOrDefaultAsync(p => p.PosUserId == UserId);
            if (requiredUser == null)
            {
                throw new Exception("You must login at least Once Online to be able to work Offline Mode");
            }
            // Compares with exact string equality against the stored value, which SavePassword
            // writes exactly as it receives it. A match returns false, any difference returns
            // true.
            if (password == requiredUser.PasswordHash)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public async Task SavePassword(string UserId, string password)
        {
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            // Does an upsert keyed by PosUserId: it adds a row when none exists, otherwise
            // overwrites the stored value. Both cases are written by the single save.
            var requiredUser = await dbContext.OfflinePasswords.FirstOrDefaultAsync(p => p.PosUserId == UserId);
            if (requiredUser == null)
            {
                await dbContext.OfflinePasswords.AddAsync(new OfflinePassword()
                {
                    PosUserId = UserId,
                    PasswordHash = password,
                });
            }
            else
            {
                requiredUser.PasswordHash = password;
            }
            await dbContext.SaveChangesAsync();
        }
        public async Task<string> GetPassword(string UserId)
        {
            await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            var requiredUser = await dbContext.OfflinePasswords.FirstOrDefaultAsync(p => p.PosUserId == UserId);
            // Returns an empty string when the user has no stored entry.
            return requiredUser?.PasswordHash ?? string.Empty;
        }
        public async Task<List<PosUser>> GetAllPOSUsers()
        {
            using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            return await dbContext.PosUsers.ToListAsync();
        }
        public async Task<PosUser> ValidateUser(string Id)
        {
            // A null Id returns null before any database read.
            if (Id == null) return null;
            // Loads every user and compares UserId.ToString() with Id in memory. The match is
            // exact text, so an Id like "07" does not find user 7.
            var users = await GetAllPOSUsers();
            return users.FirstOrDefault(u => u.UserId.ToString() == Id);
        }
        public async Task UpdateInvoicesLists(InvoiceHeaderViewModel invoice)
        {
            try
            {
                await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();

                // Check if the entity already exists
                var existingEntity = await dbContext.Invoices
                                                     .AsNoTracking()
                                                     .FirstOrDefaultAsync(p => p.Id == invoice.Id);

                // Update marks the passed invoice and its reachable graph as modified. The row is
                // chosen by Id only.
                if (existingEntity != null)
                {
                    // Update the existing entity
                    dbContext.Invoices.Update(invoice);
                }
                else
                {
                    // Add a new entity
                    invoice.PosCustomer = null;
                    // PosCustomer is cleared on the caller's own object before adding, so
                    // inserting the invoice does not also insert its customer. The caller sees
                    // that navigation as null afterwards.
                    await dbContext.Invoices.AddAsync(invoice);
                }

                // Save changes
                await dbContext.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // Also logs the stack trace, then rethrows so the caller knows the save failed.
                WriteErrorInConsole.WriteToConsole("UpdateInvoicesLists", "HelperMethods", ex.Message, ex.InnerException, ex.StackTrace);
                throw;
            }
        }
        public async Task UpdateInvoiceDetails(InvoiceDetailViewModel invoicedetail)
        {
            try
            {
                await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();

                // Check if the entity already exists
                var existingEntity = await dbContext.InvoiceDetails
                                                     .AsNoTracking()
                                                     .FirstOrDefaultAsync(p => p.Id == invoicedetail.Id);

                // Uses the same Id-keyed upsert as UpdateInvoicesLists, but the detail's
                // navigations are not cleared before AddAsync.
                if (existingEntity != null)
                {
                    // Update the existing entity
                    dbContext.InvoiceDetails.Update(invoicedetail);
                }
                else
                {
                    // Add a new entity
                    await dbContext.InvoiceDetails.AddAsync(invoicedetail);
                }

                // Save changes
                await dbContext.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole("UpdateInvoiceDetails", "HelperMethods", ex.Message, ex.InnerException);
                throw;
            }
        }
        public async Task UpdateInvoicePayments(InvoicePaymentView payment)
        {
            try
            {
                await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();

                // Check if the entity already exists
                var existingEntity = await dbContext.InvoicePayments
                                                     .AsNoTracking()
                                                     .FirstOrDefaultAsync(p => p.Id == payment.Id);

                // Uses the same Id-keyed upsert for a payment. Whatever the object graph holds is
                // saved with it.
                if (existingEntity != null)
                {
                    // Update the existing entity
                    dbContext.InvoicePayments.Update(payment);
                }
                else
                {
                    // Add a new entity
                    await dbContext.InvoicePayments.AddAsync(payment);
                }

                // Save changes
                await dbContext.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole("UpdateInvoicePayments", "HelperMethods", ex.Message, ex.InnerException);
                throw;
            }
        }
        public async Task UpdateCustomers(PosCustomerView customer)
        {
            try
            {
                await using POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();

                // Check if the entity already exists
                var existingEntity = await dbContext.PosCustomers
                                                     .AsNoTracking()
                                                     .FirstOrDefaultAsync(p => p.Id == customer.Id);
                // Replaces the caller's points collection with an empty list before saving, so no
                // customer points rows are inserted or updated through this graph.
                customer.PosCustomersPts = new List<PosCustomerPtsView>();
                if (existingEntity != null)
                {
                    // Update the existing entity
                    dbContext.PosCustomers.Update(customer);
                }
                else
                {
                    // Add a new entity
                    await dbContext.PosCustomers.AddAsync(customer);
                }

                // Save changes
                await dbContext.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so a failed customer save is not silently ignored.
                WriteErrorInConsole.WriteToConsole("UpdateCustomers", "HelperMethods", ex.Message, ex.InnerException);
                throw;
            }
        }
    }
}
