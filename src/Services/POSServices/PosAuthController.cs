/*
 * Handles offline sign-in and shift handling for a point-of-sale client against a local SQLite
 * database. Each public entry point checks credentials, permissions, profile policies and shift
 * rows, then issues a JWT. The token is stored in browser storage, set as a default header on the
 * shared HttpClient, and passed to the authentication state provider. Every helper opens its own
 * short-lived database context from the factory, so rows read in one step are re-read by the next.
 * Validation failures are thrown as JsonException with flags for the caller; other errors are
 * logged and rethrown as plain Exception.
 */
using System.Security.Claims;
using System.Text;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.CustomException;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.BillingServices;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.EntityFrameworkCore;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using JsonException = SoldaRa.Shared.CustomException.JsonException;

namespace GaldaTra.Common.Services.POSServices;
/// <summary>
/// Methods share no per-call state; the only shared mutable state is the HttpClient header
/// collection and the two browser storages.
/// </summary>
public class PosAuthController
{
    private readonly AuthenticationStateProvider _authStateProvider;
    private readonly BillingHelperMethods _helperMethods;
    /// <summary>
    /// Session storage holds the shift-bound "billingToken"; it is written by OfflineLogin
    /// (non-first), CreateUserPosShift and OfflineReLogin.
    /// </summary>
    private readonly IAppSessionStorageService _sessionStorageService;
    /// <summary>
    /// Local storage holds the shift-less "token" written only on a first login.
    /// </summary>
    private readonly IAppLocalStorageService localStorageService;
    /// <summary>
    /// Default request headers set here apply to every later request sent through this client
    /// instance.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly DictionaryService _dictionaryService;
    /// <summary>
    /// Each method calls CreateDbContextAsync and disposes the context on exit, so entities are
    /// never tracked across methods.
    /// </summary>
    private readonly ISqliteWasmDbContextFactory<POSDbContext> _pOSDbContext;
    private readonly BillingCompanyService _companyService;
    private readonly BillingProfileService _posProfileService;

    /// <summary>
    /// Only stores the injected dependencies; no I/O happens until a method is called.
    /// </summary>
    public PosAuthController(AuthenticationStateProvider authStateProvider,
        BillingHelperMethods helperMethods,
        IAppSessionStorageService sessionStorageService,
        IAppLocalStorageService localStorageService,
        HttpClient httpClient,
        DictionaryService dictionaryService,
        ISqliteWasmDbContextFactory<POSDbContext> POSDbContext,
        BillingCompanyService companyService,
        BillingProfileService posProfileService)
    {
        _authStateProvider = authStateProvider;
        _helperMethods = helperMethods;
        _sessionStorageService = sessionStorageService;
        this.localStorageService = localStorageService;
        _httpClient = httpClient;
        _dictionaryService = dictionaryService;
        _pOSDbContext = POSDbContext;
        _companyService = companyService;
        _posProfileService = posProfileService;
    }

    /// <summary>
    /// Returns the helper's permission check for the given claim, or false when any exception
    /// occurs.
    /// </summary>
    public async Task<bool> CheckPerm(CheckPermView checkPermDto)
    {
        try
        {
            // The TryParse result is ignored, so a non-numeric Id such as "abc" leaves value at 0
            // and the check runs for user 0.
            int.TryParse(checkPermDto.Id, out int value);
            return await _helperMethods.CheckUserPerms(checkPermDto.Claim, value);
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("EndSession", "ShiftsController", ex.Message, ex.InnerException);
            return false;
        }
    }
    /// <summary>
    /// Succeeds only when the user is found and holds the "Change POS Device Name" permission;
    /// every failure surfaces as a JsonException.
    /// </summary>
    public async Task<PosNameChangeResponseDto> CheckNamePermission(userAuth userAuth)
    {
        try
        {
            // Only userAuth.Id is passed to ValidateUser here; the password field is not read by
            // this method.
            PosUser user = await _helperMethods.ValidateUser(userAuth.Id);
            if (user is null)
            {
                throw new JsonException(false, false, "Invalid Id or Password!");
            }
            if (await _helperMethods.CheckUserPerms("Change POS Device Name", user.UserId))
            {
                return new PosNameChangeResponseDto
                {
                    IsSuccessfull = true,
                    HasPermission = true,
                    IsSessionActive = false,
                    Message = string.Empty
                };
            }
            else
            {
                throw new JsonException(false, false, "You Do Not Have Permission to Change Device");
            }
        }
        catch (JsonException ex)
        {
            // Rebuilds the JsonException with the same fields so the flags reach the caller
            // unchanged instead of falling into the general catch below.
            throw new JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("CheckNamePermission", "PosAuthController", ex.Message, ex.InnerException);
            // Any non-validation error, such as a storage failure, is reported to the caller as a
            // permission problem.
            throw new JsonException(false, false, "Configuration Error - Not Enough Permission");
        }
    }
    /// <summary>
    /// Builds the opening-balance settings shown before a new shift starts: location, default
    /// balance, denomination list and main currency from the local profile and company data.
    /// </summary>
    public async Task<IEnumerable<UserProfileOpeningBalanceDto>> GetUserProfileOpeningBalance(userAuth credentials)
    {
        try
        {
            PosUser userExist = null!;
            int UserId = 0;

            // Both fields must be non-empty; unlike OfflineLogin, a non-numeric Id is rejected
            // outright rather than looked up as an email or user name.
            if (credentials.Id.IsNullOrEmpty() || credentials.Password.IsNullOrEmpty())
            {
                throw new JsonException(false, false, "All Fields Are Required!");
            }
            if (int.TryParse(credentials.Id, out UserId))
            {
                userExist = await GetUserIfExists(UserId);
            }
            else
            {
                throw new JsonException(false, false, "Invalid user Id");
            }
            if (userExist is null)
            {
                throw new JsonException(false, false, "Invalid Id or Password!");
            }

            PosProfileView Profile = await _helperMethods.GetPosProfile();
            CompanyView company = await _companyService.GetCompanyInfo();

            // Profile and company settings are read from local storage, so both must have been
            // synced before this screen can work offline.
            if (Profile is null || company is null)
            {
                throw new JsonException(false, false, "Missing Settings -- Please Connect to the Internet");
            }

            bool hasPermission = await _helperMethods.CheckUserPerms("Allow Opening Shift From POS", UserId);

            // Opening is allowed only when the user permission and an active profile policy with
            // PolicyId 36 are both present.
            bool allowOpeningShiftPermission = Profile?.PosProfilePolicies.Any(p => p.PolicyId == 36 && p.IsActive) ?? false;
            if (!hasPermission || !allowOpeningShiftPermission)
            {
                throw new JsonException(false, false, "You Do Not Have Permission to Open a New Shift");
            }
            // Denominations are loaded per profile Id, after the permission check has passed.
            List<PosOpeningBalanceByDenominationDto> denomenations = await _helperMethods.GetOBDenomintaions(Profile.Id);
            // Picks the currency whose Id equals the company's MainCurrencyId; PosCurrency stays
            // null if no currency matches.
            Currency? currency = (await _posProfileService.GetCurrencies()).FirstOrDefault(c => c.Id == company.MainCurrencyId);

            UserProfileOpeningBalanceDto dto = new()
            {
                ProfileId = Profile.Id,

                LocationId = Profile.LocationId,
                LocationName = Profile.LocationName,

                DefaultOpeningBalance = (double)Profile.DefaultOpeningBalance,
                OpeningBalanceByDenomaination = Profile.PosProfilePolicies.Any(v => v.PolicyId == 30 && v.IsActive),
                PosOpeningBalanceByDenomination = denomenations,

                CurrencyId = company.MainCurrencyId,
                CompanyId = (short)company.Id,
                PosCurrency = currency
            };

            // Always returns a one-element list wrapping the single profile result.
            return new List<UserProfileOpeningBalanceDto> { dto };
        }
        catch (JsonException ex)
        {
            throw new JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("GetUserProfileOpeningBalance", "PosAuthController", ex.Message, ex.InnerException);
            // Only the message is carried over; the original exception type and inner exception
            // are not passed on.
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Signs a user in to an existing active shift, or on FirstLogin issues a shift-less user
    /// token; throws JsonException when any check fails.
    /// </summary>
    public async Task OfflineLogin(userAuth credentials, bool FirstLogin = false)
    {
        try
        {
            await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();
            PosUser userExist = null!;
            int UserId = 0;

            if (credentials.Id.IsNullOrEmpty() || credentials.Password.IsNullOrEmpty())
            {
                throw new JsonException(false, false, "All Fields Are Required!");
            }
            // A numeric Id is looked up by UserId; only when the Id is not numeric and FirstLogin
            // is set is it matched against email or user name.
            if (int.TryParse(credentials.Id, out UserId))
            {
                userExist = await GetUserIfExists(UserId);
            }
            else if (FirstLogin)
            {
                // A numeric Id that finds no user does not fall through to this search; it reaches
                // the null check below.
                userExist = await GetUserIfExists(credentials.Id ?? string.Empty);
            }
            if (userExist is null)
            {
                throw new JsonException(false, false, "Invalid user Id/Email");
            }
            // Takes the numeric id from the found row so the email or user-name path also has a
            // UserId for the password and shift checks.
            UserId = userExist.UserId;
            if (await _helperMethods.WrongPassword(UserId.ToString(), credentials.Password ?? string.Empty))
            {
                throw new JsonException(false, false, "Invalid Id or Password!");
            }

            PosProfileView Profile = await _helperMethods.GetPosProfile();

            if (Profile is null)
            {
                throw new JsonException(false, false, "Missing Pos Profile Information, Please Connect to the Internet");
            }

            // Returns the newest Active shift-user row in a currently active shift, or null,
            // including when the lookup itself fails.
            PosShiftUserView shift = await GetActiveUserShiftWithChecks(UserId);

            if (shift is null)
            {
                bool hasPermission = await _helperMethods.CheckUserPerms("Allow Opening Shift From POS", UserId);
                bool allowOpeningShiftPermission = Profile?.PosProfilePolicies.Any(p => p.PolicyId == 36 && p.IsActive) ?? false;
                // CanOpenNewSession is set only when both the user permission and policy 36 allow
                // opening, so the caller can offer a new shift; otherwise the same message is sent
                // without that flag.
                if (hasPermission && allowOpeningShiftPermission)
                {
                    throw new JsonException(false, false, "User Has No Active Shift!", CanOpenNewSession: true);
                }
                else
                {
                    throw new JsonException(false, false, "User Has No Active Shift!");
                }
            }

            if (FirstLogin)
            {
                // First login still requires an active shift above, but the token carries only
                // user claims and is not written to the shift row or the auth state provider.
                string usertoken = await GenerateUserToken(userExist, 1);

                if (usertoken is not null)
                {
                    await localStorageService.SetItemAsync("token", usertoken);

                    // DefaultRequestHeaders.Add appends values, so the old header is removed first
                    // to keep exactly one token value.
                    _httpClient.DefaultRequestHeaders.Remove("token");
                    _httpClient.DefaultRequestHeaders.Add("token", usertoken);
                }
            }
            else
            {
                string token = await GenerateToken(userExist, shift, 1);

                // Must run after the shift is known to be Active, because UpdateUserShiftToken
                // throws for any other status.
                await UpdateUserShiftToken(shift, token);

                await _sessionStorageService.SetItemAsync("billingToken", token);

                _httpClient.DefaultRequestHeaders.Remove("billingToken");
                _httpClient.DefaultRequestHeaders.Add("billingToken", token);

                string curLang = _dictionaryService.IsEnglish ? "en" : "ar";

                // The language header is only added when absent, so a header set by an earlier
                // login keeps its first value even if the language has since changed.
                if (!_httpClient.DefaultRequestHeaders.Contains("langcode"))
                {
                    _httpClient.DefaultRequestHeaders.Add("langcode", curLang);
                }

                // The cast throws InvalidCastException if the registered provider is not
                // AuthStateProvider; that exception is logged and rethrown by the general catch.
                if (!string.IsNullOrEmpty(token))
                {
                    ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(token);
                }
            }
        }
        catch (JsonException ex)
        {
            throw new JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("OfflineLogin", "PosAuthController", ex.Message, ex.InnerException);
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Opens a shift session for a user on a named machine: it validates credentials, finds or
    /// creates the profile's active shift, blocks duplicate sessions and busy machines, then
    /// inserts, starts and tokenizes the session.
    /// </summary>
    public async Task CreateUserPosShift(NewUserShiftView credentials)
    {
        try
        {
            await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();
            PosUser userExist = null!;
            int UserId = 0;
            if (credentials.Id.IsNullOrEmpty() || credentials.Password.IsNullOrEmpty())
            {
                throw new JsonException(false, false, "All Fields Are Required!");
            }
            if (int.TryParse(credentials.Id, out UserId))
            {
                PosUser? user = await GetUserIfExists(UserId);
                userExist = user;
            }
            else
            {
                throw new JsonException(false, false, "Invalid user Id");
            }

            // Password is checked with the Id string as entered, after the user row is confirmed
            // to exist.
            if (userExist is null || await _helperMethods.WrongPassword(credentials.Id, credentials.Password ?? string.Empty))
            {
                throw new JsonException(false, false, "Invalid Id or Password!");
            }
            // Machine names are compared after trimming and upper-casing, so " till1 " matches
            // "TILL1".
            PosMachineView machine = await dbContext.Machines.FirstOrDefaultAsync(m => m.MachineName.Trim().ToUpper() == credentials.DeviceInfo.Trim().ToUpper())
                ?? throw new JsonException(false, false, "Machine does not exist in the records.");
            List<int> ActiveShifts = await _helperMethods.ActiveShifts();
            PosProfileView profile = await _helperMethods.GetPosProfile()
                ?? throw new JsonException(false, false, "Missing Pos Profile Information, Please Connect to the Internet");
            // SingleOrDefaultAsync throws if more than one active shift exists for the profile;
            // that error reaches the general catch.
            OfflineShift? LocationShift = await dbContext.Shifts.Where(s => ActiveShifts.Contains(s.Id) && s.PosProfileId == profile.Id)
                .SingleOrDefaultAsync();
            if (LocationShift is null)
            {
                // CreateShift rechecks for an active shift itself and throws if one appeared in
                // the meantime.
                LocationShift = await CreateShift(profile.Id);
            }
            if (LocationShift is null)
            {
                throw new Exception("Error Creating Shift");
            }
            ///validation first, check if user is already logged into a shift in a diffrent location
            PosShiftUserView? falseExistingShift =
                 await dbContext.ShiftUsers
                 .FirstOrDefaultAsync(v => v.UserId == userExist.UserId
                                      && v.ShiftId != LocationShift.Id
                                      && ActiveShifts.Contains(v.ShiftId));
            // A row in a different active shift with StatusId 1 or 2 blocks the user; rows with
            // other statuses there do not.
            if (falseExistingShift is not null
                && (falseExistingShift.StatusId == 1 || falseExistingShift.StatusId == 2))
            {
                throw new JsonException(false, false, "User already has a session in another location");
            }

            ////create session, user in location

            PosShiftUserView? ExistingShift =
                await dbContext.ShiftUsers
                .FirstOrDefaultAsync(v => v.UserId == userExist.UserId
                                     && v.ShiftId == LocationShift.Id
                                     && ActiveShifts.Contains(v.ShiftId));

            // The same StatusId 1 or 2 test applies within this location's shift, so a user cannot
            // hold two sessions in one shift.
            if (ExistingShift is not null && (ExistingShift.StatusId == 1 || ExistingShift.StatusId == 2))
            {
                throw new JsonException(false, false, "User already has a session in location: " + profile.LocationName + "!");
            }

            // The machine counts as busy when any row for it in this shift has a StatusId other
            // than 3 or 4.
            if (await dbContext.ShiftUsers
                    .FirstOrDefaultAsync(v => v.MachineId == machine.Id
                                    && v.ShiftId == LocationShift.Id && v.StatusId != 3 && v.StatusId != 4
                                    && ActiveShifts.Contains(v.ShiftId)) is not null)
            {
                throw new JsonException(false, false, "Machine is being used by another employee!");
            }

            // Id 0 lets the database assign the key on insert; StatusId is Pending because
            // StartUserShift only accepts Pending rows.
            PosShiftUserView ShiftUser = new()
            {
                Id = 0,
                ShiftId = LocationShift.Id,
                UserId = userExist.UserId,
                StatusId = (byte)OfflineShiftUserStatusViewList.Pending,
                MachineId = machine.Id,
                MachineName = machine.MachineName,
                OpeningBalance = (decimal)credentials.OpeningBalance,
                StartedOffline = true
            };

            // Order matters: insert gives the row its Id, StartUserShift finds it by that Id and
            // makes it Active, and UpdateUserShiftToken then needs Active.
            ShiftUser = await AddUserToShift(ShiftUser);
            ShiftUser = await StartUserShift(ShiftUser);

            // NoOfDays defaults to 1, so the token expires one day after it is issued.
            string token = await GenerateToken(userExist, ShiftUser);

            await UpdateUserShiftToken(ShiftUser, token);


            await _sessionStorageService.SetItemAsync("billingToken", token);

            _httpClient.DefaultRequestHeaders.Remove("billingToken");
            _httpClient.DefaultRequestHeaders.Add("billingToken", token);

            string curLang = _dictionaryService.IsEnglish ? "en" : "ar";

            if (!_httpClient.DefaultRequestHeaders.Contains("langcode"))
            {
                _httpClient.DefaultRequestHeaders.Add("langcode", curLang);
            }

            if (!string.IsNullOrEmpty(token))
            {
                ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(token);
            }


        }
        catch (JsonException ex)
        {
            throw new JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("CreateUserPosShift", "PosAuthController", ex.Message, ex.InnerException);
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Looks up a local user by numeric UserId, returning null both when no row matches and when
    /// the query fails.
    /// </summary>
    private async Task<PosUser?> GetUserIfExists(int userId)
    {
        try
        {
            await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();

            // EnsureCreated creates the local schema on first use; if the database already exists
            // it leaves it as is.
            _ = dbContext.Database.EnsureCreated();

            PosUser? User = await dbContext.PosUsers
                .FirstOrDefaultAsync(u => u.UserId == userId);

            if (User is null)
            {
                return null;
            }

            return User;
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("GetUserIfExists", "PosAuthController", ex.Message, ex.InnerException);
            return null;
        }
    }
    /// <summary>
    /// Looks up a local user whose Email or UserName equals the search text, ignoring case, and
    /// returns the first match or null.
    /// </summary>
    private async Task<PosUser?> GetUserIfExists(string SearchString)
    {
        try
        {
            await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();

            _ = dbContext.Database.EnsureCreated();

            PosUser? User = await dbContext.PosUsers
                .FirstOrDefaultAsync(v => (SearchString.ToLower().Equals(v.Email.ToLower())) || (SearchString.ToLower().Equals(v.UserName.ToLower())));

            if (User is null)
            {
                return null;
            }

            return User;
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("GetUserIfExists", "PosAuthController", ex.Message, ex.InnerException);
            return null;
        }
    }
    /// <summary>
    /// Builds a JWT for a shift session, with claims for user id, email, name, shift id, shift-user
    /// id, shift start date and machine name.
    /// </summary>
    private async Task<string> GenerateToken(PosUser User, PosShiftUserView shiftUser, int NoOfDays = 1)
    {
        await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();

        // FirstAsync throws if the shift or machine row is missing, and this method has no catch,
        // so the caller's handler sees it.
        OfflineShift shift = await dbContext.Shifts.FirstAsync(s => s.Id == shiftUser.ShiftId);
        PosMachineView machineView = await dbContext.Machines.FirstAsync(s => s.Id == shiftUser.MachineId);

        var stringKey = "YOUR_TOKEN_KEY";
        var keyBytes = Encoding.ASCII.GetBytes(stringKey);
        var tokenHandler = new JwtSecurityTokenHandler();
        var tokenDescription = new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity(new Claim[]
            {
                new("id", User.UserId.ToString()),
                new(ClaimTypes.Email, User.Email),
                new(ClaimTypes.Name, User.UserName),
                new ("shiftId",shift.Id.ToString()),
                new ("shiftUserId",shiftUser.Id.ToString()),
                new ("date",shift.StartingDate.ToShortDateString()),
                new("machine",machineView.MachineName)
            }),
            Expires = DateTime.UtcNow.AddDays(NoOfDays),
        };
        var token = tokenHandler.CreateToken(tokenDescription);
        // WriteToken turns the token object into the compact JWT string that is stored and sent as
        // a header.
        string? finalToken = tokenHandler.WriteToken(token);
        return finalToken;
    }
    /// <summary>
    /// Builds a JWT with only user claims plus "offlinetoken" set to "true"; it has no shift or
    /// machine claims.
    /// </summary>
    private async Task<string> GenerateUserToken(PosUser User, int NoOfDays = 1)
    {
        await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();
        var stringKey = "YOUR_TOKEN_KEY";
        var keyBytes = Encoding.ASCII.GetBytes(stringKey);
        var tokenHandler = new JwtSecurityTokenHandler();
        var tokenDescription = new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity(new Claim[]
            {
                new("id", User.UserId.ToString()),
                new(ClaimTypes.Email, User.Email),
                new(ClaimTypes.Name, User.UserName),
                new ("offlinetoken","true")
            }),
            Expires = DateTime.UtcNow.AddDays(NoOfDays),
        };
        var token = tokenHandler.CreateToken(tokenDescription);
        string? finalToken = tokenHandler.WriteToken(token);
        return finalToken;
    }
    /// <summary>
    /// Inserts a new open shift for the profile, refusing when an active shift for that profile
    /// already exists.
    /// </summary>
    private async Task<OfflineShift> CreateShift(short PosProfileId)
    {
        try
        {
            await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();
            List<int> ActiveShifts = await _helperMethods.ActiveShifts();

            if (await dbContext.Shifts.AnyAsync(s => ActiveShifts.Contains(s.Id) && s.PosProfileId == PosProfileId))
            {
                throw new Exception("Can't start a new shift with an old shift still open");
            }

            // StartingDate uses local time, and CreatedOffline marks the shift as made without a
            // server connection.
            var CreatedShift = await dbContext.Shifts.AddAsync(new OfflineShift
            {
                StartingDate = DateTime.Now,
                PosProfileId = PosProfileId,
                IsClosed = false,
                CreatedOffline = true
            });

            await dbContext.SaveChangesAsync();

            // The entity's Id is filled in by SaveChangesAsync, so the caller can use it at once.
            return CreatedShift.Entity;
        }
        catch (JsonException ex)
        {
            throw new JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("CreateUserPosShift", "PosAuthController", ex.Message, ex.InnerException);
            // A bare throw keeps the original exception and stack for the caller.
            throw;
        }
    }
    /// <summary>
    /// Inserts the session row as Pending with both dates cleared, whatever values the caller set,
    /// and returns it with its generated Id.
    /// </summary>
    private async Task<PosShiftUserView> AddUserToShift(PosShiftUserView shift)
    {
        await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();
        shift.StatusId = (byte)OfflineShiftUserStatusViewList.Pending;

        shift.StartingDate = null;
        shift.EndingDate = null;

        var result = await dbContext.ShiftUsers.AddAsync(shift);

        await dbContext.SaveChangesAsync();
        return result.Entity;
    }
    /// <summary>
    /// Reloads the session by user, shift and Id in a fresh context, then moves it from Pending to
    /// Active and stamps StartingDate as local-time text.
    /// </summary>
    private async Task<PosShiftUserView> StartUserShift(PosShiftUserView shift)
    {
        await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();

        PosShiftUserView session = await dbContext.ShiftUsers
            .Where(v => v.UserId == shift.UserId && v.ShiftId == shift.ShiftId && v.Id == shift.Id)
            .OrderByDescending(v => v.Id)
            .FirstOrDefaultAsync() ?? throw new Exception("User Session not available");

        // Any status other than Pending, including an already Active row, makes this throw instead
        // of restarting the session.
        if (session.StatusId != (byte)OfflineShiftUserStatusViewList.Pending)
        {
            throw new Exception("Session is not pending");
        }

        session.StatusId = (byte)OfflineShiftUserStatusViewList.Active;
        session.StartingDate = DateTime.Now.ToString();

        _ = await dbContext.SaveChangesAsync();

        return session;
    }
    /// <summary>
    /// Saves the token on the session row; the row must already be Active.
    /// </summary>
    private async Task<PosShiftUserView> UpdateUserShiftToken(PosShiftUserView shift, string token)
    {
        await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();

        PosShiftUserView session = await dbContext.ShiftUsers
            .Where(v => v.UserId == shift.UserId && v.ShiftId == shift.ShiftId && v.Id == shift.Id)
            .OrderByDescending(v => v.Id)
            .FirstOrDefaultAsync() ?? throw new Exception("User Session not available");

        if (session.StatusId != (byte)OfflineShiftUserStatusViewList.Active)
        {
            throw new Exception("Session is not Started");
        }

        session.OfflineLoginToken = token;

        _ = await dbContext.SaveChangesAsync();

        return session;
    }
    /// <summary>
    /// Returns true when profile policy 12 is active, whatever the device; otherwise the device
    /// name must equal the session's machine name, ignoring case.
    /// </summary>
    private async Task<bool> IsMachineAllocationMatching(int shiftuser, string deviceInfo, PosProfileView posProfile)
    {
        await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();

        PosShiftUserView? user2 = await dbContext.ShiftUsers.Where(u => u.Id == shiftuser).FirstOrDefaultAsync();

        // If no row matches, the comparison is against an empty string, so only an empty
        // deviceInfo passes; deviceInfo "till1" with MachineName "TILL1" passes.
        return posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 12 && policy.IsActive) ||
               deviceInfo.ToUpper() == (user2?.MachineName?.ToUpper() ?? string.Empty);
    }
    /// <summary>
    /// Finds the user's newest Active session in any currently active shift, returning null when
    /// none exists or the query fails.
    /// </summary>
    private async Task<PosShiftUserView> GetActiveUserShiftWithChecks(int userId)
    {
        try
        {
            await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();

            _ = dbContext.Database.EnsureCreated();

            List<int> ActiveShifts = await _helperMethods.ActiveShifts();
            return await dbContext.ShiftUsers.OrderByDescending(s => s.Id)
                .FirstOrDefaultAsync(s => s.UserId == userId && ActiveShifts.Contains(s.ShiftId) && s.StatusId == (int)OfflineShiftUserStatusViewList.Active);
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("GetActiveUserShiftWithChecks", "PosAuthController", ex.Message, ex.InnerException);
            return null!;
        }
    }
    /// <summary>
    /// Runs the same query as GetActiveUserShiftWithChecks and returns the newest Active session
    /// without changing its status.
    /// </summary>
    private async Task<PosShiftUserView> CloseShift(int userId)
    {
        try
        {
            await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();

            _ = dbContext.Database.EnsureCreated();

            List<int> ActiveShifts = await _helperMethods.ActiveShifts();

            return await dbContext.ShiftUsers.OrderByDescending(s => s.Id)
                .FirstOrDefaultAsync(s => s.UserId == userId && ActiveShifts.Contains(s.ShiftId) && s.StatusId == (int)OfflineShiftUserStatusViewList.Active);
        }
        catch (Exception ex)
        {
            WriteErrorInConsole.WriteToConsole("GetActiveUserShiftWithChecks", "PosAuthController", ex.Message, ex.InnerException);
            return null!;
        }
    }
    /// <summary>
    /// Signs a user back in to their current Active session after device and session checks, ending
    /// any open user session first and then issuing a fresh shift token.
    /// </summary>
    public async Task OfflineReLogin(userAuth credentials)
    {
        try
        {
            await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();
            PosUser userExist = null!;
            int UserId = 0;
            if (credentials.Id.IsNullOrEmpty() || credentials.Password.IsNullOrEmpty())
            {
                throw new JsonException(false, false, "All Fields Are Required!");
            }
            // Only numeric ids are accepted here; the email and user-name lookup is limited to
            // OfflineLogin's first login.
            if (int.TryParse(credentials.Id, out UserId))
            {
                userExist = await GetUserIfExists(UserId);
            }
            else
            {
                throw new JsonException(false, false, "Invalid user Id");
            }

            if (userExist is null || await _helperMethods.WrongPassword(credentials.Id, credentials.Password ?? string.Empty))
            {
                throw new JsonException(false, false, "Invalid Id or Password!");
            }

            PosShiftUserView shift = await GetActiveUserShiftWithChecks(UserId);
            if (shift is null)
            {
                throw new JsonException(false, false, "User Has No Active Shift!");
            }

            PosProfileView profile = await _helperMethods.GetPosProfile();

            if (profile is null)
            {
                throw new JsonException(false, false, "Missing Pos Profile Information, Please Connect to the Internet");
            }

            // Runs before any session is ended, so a device mismatch leaves the current session
            // untouched.
            if (!await IsMachineAllocationMatching(shift.Id, credentials.DeviceInfo, profile))
            {
                throw new JsonException(false, false, "Machine Allocation Does Not Match.");
            }

            // CheckActiveSession throws InvalidOperationException when no Active row exists; that
            // error is rethrown by the general catch below as a plain Exception.
            var activeSession = await CheckActiveSession(userExist.UserId);
            if (activeSession is not null)
            {
                try
                {
                    // Closes the open user session before a new token is issued for the same
                    // shift.
                    await _helperMethods.EndSession();
                }
                catch (Exception)
                {
                    throw;
                }
            }
            // Unlike OfflineLogin, the new token is not saved to the session row's
            // OfflineLoginToken.
            string token = await GenerateToken(userExist, shift, 1);



            await _sessionStorageService.SetItemAsync("billingToken", token);

            _httpClient.DefaultRequestHeaders.Remove("billingToken");
            _httpClient.DefaultRequestHeaders.Add("billingToken", token);

            string curLang = _dictionaryService.IsEnglish ? "en" : "ar";

            if (!_httpClient.DefaultRequestHeaders.Contains("langcode"))
            {
                _httpClient.DefaultRequestHeaders.Add("langcode", curLang);
            }

            if (!string.IsNullOrEmpty(token))
            {
                ((AuthStateProvider)_authStateProvider).NotifyUserAuthentication(token);
            }
        }
        catch (JsonException ex)
        {
            throw new JsonException(ex.IsSuccessfull, ex.IsSessionActive, ex.Message, ex.CanOpenNewSession);
        }
        catch (Exception ex)
        {
            // This handler rethrows without writing to the console, unlike the other public
            // methods.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns the open user session (EndDate null) in the shift of the user's Active session row,
    /// or null when there is none.
    /// </summary>
    public async Task<UserSessionView> CheckActiveSession(int userId)
    {
        await using POSDbContext dbContext = await _pOSDbContext.CreateDbContextAsync();
        // Takes the first Active row found, with no ordering and no check that its shift is still
        // active, unlike GetActiveUserShiftWithChecks.
        PosShiftUserView? activeShift = await dbContext.ShiftUsers
            .Where(su => su.UserId == userId && su.StatusId == (int)OfflineShiftUserStatusViewList.Active)
            .FirstOrDefaultAsync();

        if (activeShift is null)
        {
            throw new InvalidOperationException("Shift Status Pending Or Ended!");
        }

        return await dbContext.UserSessions
                .FirstOrDefaultAsync(pus
                                => pus.UserId == userId &&
                                pus.ShiftId == activeShift.ShiftId
                                && pus.EndDate == null);
    }
}
