/*
 * Holds the signed-in user's session data and refreshes its tokens. The user's modules, menus,
 * companies, active company, locations and details live on the injected UserDataHelper and are
 * exposed here as pass-through properties, so other code holding that same instance sees the same
 * values. GetUserMenus, GetUserModules and GetActiveUserCompany fetch from the API on first use,
 * then serve the stored copy until a clear method or a forced reset replaces it. Refresh trades
 * the stored token pair for a new one, saves it in local storage and sets it as the default token
 * header.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.ViewModels.DictionaryViewModels;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.ResponseDto;
using SoldaRa.Shared.ViewModels;
using Newtonsoft.Json;
using System.Net.Http.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace GaldaTra.Common.Services.AuthproviderServices
{

    public class SharedAuthService
    {
        public bool Firstload { get; set; } = true;
        private readonly HttpClient httpClient;
        private readonly IAppLocalStorageService localStorageService;
        private readonly HttpClientHelper httpClientHelper;
        private readonly UserDataHelper _UserDataHelper;
        public Dictionary<string, ModuleViewModel> UserModules { get => _UserDataHelper.UserModules; set => _UserDataHelper.UserModules = value; }
        public List<UserMenuViewModel> UserMenus { get => _UserDataHelper.UserMenus; set => _UserDataHelper.UserMenus = value; }
        public List<CompaniesViewModel> UserCompanies { get => _UserDataHelper.UserCompanies; set => _UserDataHelper.UserCompanies = value; }
        public CompaniesViewModel ActiveCompany { get => _UserDataHelper.ActiveCompany; set => _UserDataHelper.ActiveCompany = value; }
        public IEnumerable<UserLocationAccessView> UserLocations { get => _UserDataHelper.UserLocations; set => _UserDataHelper.UserLocations = value; }
        public UserDto CurrentUserDetails { get => _UserDataHelper.CurrentUserDetails; set => _UserDataHelper.CurrentUserDetails = value; }
        public SharedAuthService(HttpClient httpClient,
            IAppLocalStorageService localStorageService,
           HttpClientHelper httpClientHelper, UserDataHelper _UserDataHelper
            )
        {
            this.httpClient = httpClient;
            this.localStorageService = localStorageService;
            this.httpClientHelper = httpClientHelper;
            this._UserDataHelper = _UserDataHelper;
        }
        /// <summary>
        /// Sets only modules and menus to null, so the next GetUserModules or GetUserMenus call
        /// fetches them again. Companies, locations and user details are kept.
        /// </summary>
        public void ClearModuleMenus()
        {
            UserModules = null;
            UserMenus = null;
        }
        public void ClearAllUserData()
        {
            UserModules = null;
            UserMenus = null;
            UserCompanies = null;
            ActiveCompany = null;
            UserLocations = null;
            CurrentUserDetails = null;
        }
        public void Logout()
        {
            ClearAllUserData();
        }
        /// <summary>
        /// Returns the stored active company unless ForecReset is true. Otherwise it reloads the
        /// company list and picks the company whose Id matches the CompanyId in local storage. It
        /// falls back to the first company when that id is absent, zero or not in the list: with
        /// stored id 3 and companies 1 and 2, company 1 becomes active.
        /// </summary>
        public async Task<CompaniesViewModel> GetActiveUserCompany(bool ForecReset =false)
        {
            try
            {
                if(ActiveCompany != null && !ForecReset)
                { 
                    return ActiveCompany;
                }
                byte? SelectedCompany = await localStorageService.GetItemAsync<byte?>("CompanyId");
                UserCompanies = await httpClientHelper.Get<List<CompaniesViewModel>>("api/Company/UserCompanies", true);
                if (SelectedCompany != null && SelectedCompany != 0)
                    ActiveCompany = UserCompanies.FirstOrDefault(v => v.Id == SelectedCompany.Value) ?? UserCompanies.First();
                else
                    ActiveCompany = UserCompanies.First();
                return ActiveCompany;
            }
            catch (Exception ex)
            {
                // Any failure ends here, such as First on an empty list or a null company list,
                // and the method returns a new empty CompaniesViewModel. ActiveCompany is not
                // reassigned, so it keeps its earlier value.
                try
                {
                    return new CompaniesViewModel();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public async Task<CompanySettingsViewModel> GetActiveCompanySettings()
        {
            return await httpClientHelper.Get<CompanySettingsViewModel>("api/Company/ActiveCompany", true);
        }
        public async Task<UserLocationAccessView> GetUserDefaultLocation()
        {
            return await httpClientHelper.Get<UserLocationAccessView>("api/UserLocationAccess/GetDefaultLocation", true);
        }
        public List<UserMenuViewModel> ReturnUserMenus()
        {
            return UserMenus;
        }
        public async Task<List<UserMenuViewModel>> GetUserMenus()
        {
            try
            {
                // Menus are fetched once and cached. If the API returns null, the cache stays
                // null, the caller gets an empty list, and the next call fetches again.
                if (UserMenus != null)
                    return UserMenus;
                UserMenus = await httpClientHelper.Get<List<UserMenuViewModel>>("api/Auth/GetUserMenus", true);
                return UserMenus ?? new List<UserMenuViewModel>();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Never reads or writes the menu cache, so every call goes to the API.
        /// </summary>
        public async Task<List<UserMenuViewModel>> GetUserMenusRandom()
        {
            try
            {
                return await httpClientHelper.Get<List<UserMenuViewModel>>("api/Auth/GetUserMenusRandom", true); 
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<Dictionary<string, ModuleViewModel>> GetUserModules()
        {
            try
            {
                // Cached like the menus, but a null from the API is returned as is rather than
                // replaced with an empty dictionary.
                if (UserModules != null)
                    return UserModules;
                UserModules = await httpClientHelper.Get<Dictionary<string, ModuleViewModel>>("api/Auth/GetUserModules", true);
                return UserModules;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<String> Refresh()
        {
            try
            {
                var token = await localStorageService.GetItemAsync<string>("token");
                var refreshToken = await localStorageService.GetItemAsync<string>("refreshToken");

                var refreshRequest = new RefreshTokenRequestDto
                {
                    Token = token,
                    RefreshToken = refreshToken
                };

                var r = JsonConvert.SerializeObject(refreshRequest);
                var bodyContent = new StringContent(r, Encoding.UTF8, "application/json");

                // The refresh is posted with the raw HttpClient and Newtonsoft serialization
                // rather than through HttpClientHelper. It carries the current token and refresh
                // token read from local storage.
                var response = await httpClient.PostAsync("api/Auth/Refresh", bodyContent);
                // A non-success status throws with the status code and the response body, and the
                // stored tokens stay as they were.
                if (!response.IsSuccessStatusCode)
                {
                    var msg = await response.Content.ReadAsStringAsync();
                    throw new Exception($"Http status code: {response.StatusCode} message: {msg}");
                }
                var content = await response.Content.ReadFromJsonAsync<AuthResponseDto>();

                // The new tokens come from response headers, not from the body. GetValues throws
                // InvalidOperationException if either header is missing, and this happens before
                // anything is saved.
                token = response.Headers.GetValues("token").FirstOrDefault();
                refreshToken = response.Headers.GetValues("refreshToken").FirstOrDefault();

                await localStorageService.SetItemAsync("token", token);
                await localStorageService.SetItemAsync("refreshToken", refreshToken);


                // Remove comes before Add because Add appends a second value to an existing header
                // instead of replacing it. After this, later requests on this HttpClient carry the
                // new token by default.
                httpClient.DefaultRequestHeaders.Remove("token");
                httpClient.DefaultRequestHeaders.Add("token", token);

                return token;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
