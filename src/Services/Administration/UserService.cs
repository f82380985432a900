/*
 * Manages user accounts through the API and keeps the signed-in user's details available offline.
 * Create, activate, deactivate, list, fetch, update and password change are each a single helper
 * call. The current user's details live in UserDataHelper. GetUserDetails returns that copy when
 * one is present; otherwise StoreUserDetails loads it through CacheService, refreshing the local
 * SQLite row from the API. If anything in that step fails, it reads the row for the id in the
 * stored JWT instead.
 */
using Microsoft.EntityFrameworkCore;
using System.Security.Claims;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.ResponseViewModel;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;


namespace GaldaTra.Common.Services.Administration
{
    public class UserService
    {
        private readonly HttpClientHelper httpClientHelper;
        private readonly UserDataHelper _UserDataHelper;
        private readonly CacheService _cacheService;
        private readonly SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface.ISqliteWasmDbContextFactory<SoldaRa.PointOfSale.Data.POSDbContext> _POSDbContext;
        private readonly IAppLocalStorageService localStorageService;

        public UserService(HttpClientHelper httpClientHelper, UserDataHelper _UserDataHelper,
            CacheService cacheService, SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface.ISqliteWasmDbContextFactory<SoldaRa.PointOfSale.Data.POSDbContext> POSDbContext,IAppLocalStorageService localStorageService)
        {
            this.httpClientHelper = httpClientHelper;
            this._UserDataHelper = _UserDataHelper;
            _cacheService = cacheService;
            _POSDbContext = POSDbContext;
            this.localStorageService = localStorageService;
        }
        /// <summary>
        /// Reads and writes go straight to UserDataHelper, so setting this changes what any other
        /// code sharing that helper instance sees.
        /// </summary>
        public SoldaRa.PointOfSale.ViewModels.UserDto CurrentUserDetails
        { get { return _UserDataHelper.CurrentUserDetails; } set { _UserDataHelper.CurrentUserDetails = value; } }
        public async Task<CreateUserResposneDto> AddUser(CreateUserRequestDto CreateUserRequestViewModel)
        {
            try
            {
                return await httpClientHelper.Add<GaldaTra.Common.ViewModels.ResponseDto.CreateUserResposneDto, GaldaTra.Common.ViewModels.RequestViewModel.CreateUserRequestDto>("api/User", CreateUserRequestViewModel, true);
            }
            catch (Exception)
            {
                throw;
            }


        }
        public async Task ActivateUser(UpdateUserActivityViewModel UpdateUserActivityViewModel)
        {
            try
            {
                // Activation and deactivation send the same view model to different routes and
                // return nothing to the caller.
                await httpClientHelper.Update<UpdateUserActivityViewModel>("api/User/ActivateUser", UpdateUserActivityViewModel, true);
            }
            catch (Exception)
            {
                throw;
            }
        }


        public async Task DeactivateUser(UpdateUserActivityViewModel UpdateUserActivityViewModel)
        {
            try
            {
                await httpClientHelper.Update<UpdateUserActivityViewModel>("api/User/DeactivateUser", UpdateUserActivityViewModel, true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<PagedList<SoldaRa.PointOfSale.ViewModels.UserDto>> GetUsers(PaginationParams userParams)
        {
            try
            {
                // A null SearchString becomes empty and the value is escaped, so "a b&c" is sent
                // as a%20b%26c and cannot split the query. Page number and size are inserted as
                // numbers.
                return await httpClientHelper.Get<PagedList<SoldaRa.PointOfSale.ViewModels.UserDto>>($"api/User?SearchString={Uri.EscapeDataString(userParams.SearchString ?? string.Empty)}&PageNumber={userParams.PageNumber}&PageSize={userParams.PageSize}", true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<UserExtraDetailsDto> GetUserDetails(int userId)
        {
            return await httpClientHelper.Get<UserExtraDetailsDto>($"api/User/{userId}/extraDetails", true);
        }

        public async Task<SoldaRa.PointOfSale.ViewModels.UserDto> GetUserById(int id)
        {
            try
            {
                return await httpClientHelper.Get<SoldaRa.PointOfSale.ViewModels.UserDto>($"api/User/{id}", true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<SoldaRa.PointOfSale.ViewModels.UserDto> UpdateUserDetails(UpdateUserDetailsRequestDto updateUserDetailsRequestDto)
        {
            return await httpClientHelper.Update<SoldaRa.PointOfSale.ViewModels.UserDto, UpdateUserDetailsRequestDto>("api/User/UpdateUserDetails", updateUserDetailsRequestDto, true);
        }
        public async Task ChangePassword(string Password, int UserId)
        {
            // Posts an anonymous object carrying Password and UserId; the reply is read as bool
            // but not returned.
            await httpClientHelper.Add<bool, object>("api/Auth/ChangePassword/V2", new { Password, UserId }, true);
        }
        public async Task<SoldaRa.PointOfSale.ViewModels.UserDto> GetUserDetails()
        {
            // The in-memory copy wins, so the API, cache and database are touched only when no
            // user is loaded yet.
            if (CurrentUserDetails is not null)
                return CurrentUserDetails;

            return await StoreUserDetails();
        }

        public async Task<SoldaRa.PointOfSale.ViewModels.UserDto> StoreUserDetails()
        {
            await using var dbContext = await _POSDbContext.CreateDbContextAsync();
            // EnsureCreated builds the local schema if it is missing, so both the refresh and the
            // offline fallback can query UserDetails on first run.
            dbContext.Database.EnsureCreated();

            var userCacheKey = "UserDetails";

            // The factory runs through CacheService under this key. Only the factory assigns
            // CurrentUserDetails, and only on the online path.
            var userDetails = await _cacheService.GetOrAddAsync(userCacheKey, async () =>
            {
                try
                {
                    CurrentUserDetails = await httpClientHelper.Get<SoldaRa.PointOfSale.ViewModels.UserDto>("api/User/UserDetails", true);

                    if (CurrentUserDetails != null)
                    {
                        // Rows with the same Id are removed before the add, so a repeated refresh
                        // replaces the user's row instead of adding a second one with that key.
                        var usersDetails = await dbContext.UserDetails.Where(u => u.Id == CurrentUserDetails.Id).ToListAsync();
                        dbContext.UserDetails.RemoveRange(usersDetails);
                        await dbContext.UserDetails.AddAsync(CurrentUserDetails);
                        await dbContext.SaveChangesAsync();
                    }

                    return CurrentUserDetails;
                }
                catch (Exception)
                {
                    // A missing token becomes an empty string. The id comes from the JWT's "id"
                    // claim: First throws if that claim is absent, and int.Parse throws on a
                    // non-numeric value, so either error escapes the fallback.
                    var token = await localStorageService.GetItemAsync<string>("token") ?? string.Empty;
                    var claims = JwtParser.ParseClaimsFromJwt(token);
                    var userId = int.Parse(claims.First(c => c.Type.Equals("id")).Value);
                    return await dbContext.UserDetails.FirstOrDefaultAsync(u => u.Id == userId);
                }
            });

            // A null from either path, such as no local row for the token's id, ends in
            // InvalidOperationException instead of a null result.
            return userDetails ?? throw new InvalidOperationException("user details could not be loaded.");
        }
    }
}
