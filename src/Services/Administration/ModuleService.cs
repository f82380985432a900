/*
 * Wraps the module endpoints of the API: listing modules, finding which modules a user or role
 * lacks, and adding, activating and deactivating modules for users and roles. Every method builds
 * a relative URL, hands it to one HttpClientHelper call (Get, Add or Update) and returns the
 * deserialized result. The try/catch blocks rethrow with a bare throw, so callers get the original
 * exception and stack trace. The methods without such a block behave the same way.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;
using SoldaRa.Shared.ResponseDto;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Module = GaldaTra.Common.ViewModels.ResponseDto.Module;

namespace GaldaTra.Common.Services.Administration
{
    public class ModuleService
    {
        private readonly HttpClient httpClient;
        private readonly HttpClientHelper httpClientHelper;

        public ModuleService(HttpClient httpClient,
           HttpClientHelper httpClientHelper
            )
        {
            this.httpClient = httpClient;
            this.httpClientHelper = httpClientHelper;
        }
        /// <summary>
        /// Sends the request DTO as an update to the activation endpoint and returns the single
        /// changed user module. DeactivateUserModule sends the same DTO type to the
        /// DisableUserModule path instead.
        /// </summary>
        public async Task<UserModuleDto> ActivateUserModule(UpdateUserModulesRequestDto updateUserModulesRequestDto)
        {
            try
            {
                return await httpClientHelper.Update<UserModuleDto, UpdateUserModulesRequestDto>("api/Module/ActivateUserModule", updateUserModulesRequestDto,true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Adds modules with the Add call on the base module path and returns the resulting list of
        /// user modules rather than a single one.
        /// </summary>
        public async Task<List<UserModuleDto>> AddModuleToUser(UpdateUserModulesRequestDto updateUserModulesRequestDto)
        {
            try
            {
                return await httpClientHelper.Add<List<UserModuleDto>, UpdateUserModulesRequestDto>("api/Module", updateUserModulesRequestDto, true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<UserModuleDto> DeactivateUserModule(UpdateUserModulesRequestDto updateUserModulesRequestDto)
        {
            try
            {
                return await httpClientHelper.Update<UserModuleDto, UpdateUserModulesRequestDto>("api/Module/DisableUserModule", updateUserModulesRequestDto, true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// SearchString is escaped, and a null one is sent as empty. For SearchString "a b&amp;c",
        /// PageNumber 2 and PageSize 10 the URL is
        /// api/Module?SearchString=a%20b%26c&amp;PageNumber=2&amp;PageSize=10, so the ampersand
        /// cannot split the query.
        /// </summary>
        public async Task<PagedList<Module>> GetModules(PaginationParams paginationParams)
        {
            try
            {
                return await httpClientHelper.Get<PagedList<Module>>($"api/Module?SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}",true);
            
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// The id goes into the path, so any int value, including zero or a negative one, is sent
        /// as is and left to the server.
        /// </summary>
        public async Task<List<NonUserModuleView>> GetAllNonUserModules(int UserId)
        {
            return await httpClientHelper.Get<List<NonUserModuleView>>($"api/Module/GetAllNonUserModules/{UserId}",  true);
        }
        public async Task<List<NonRoleModuleView>> GetAllNonRoleModules(int RoleId)
        {
            return await httpClientHelper.Get<List<NonRoleModuleView>>($"api/Module/GetAllNonRoleModules/{RoleId}",  true);
        }
        /// <summary>
        /// Unlike the other calls here, this path starts with a slash. The user id sits in the
        /// path, while GetRoleModules passes its id in the query.
        /// </summary>
        public async Task<List<UserModuleDto>> GetUserModules(int userId)
        {
            try
            {
                return await httpClientHelper.Get<List<UserModuleDto>>($"/api/Module/{userId}", true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<List<RoleModuleDto>> GetRoleModules(int RoleId)
        {
            try
            {
                return await httpClientHelper.Get<List<RoleModuleDto>>($"api/Module/GetRoleModules?RoleId={RoleId}",  true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<RoleModuleDto> ActivateRoleModule(UpdateRoleModuleRequestDto updateRoleModuleRequestDto)
        {
            try
            {

                return await httpClientHelper.Update<RoleModuleDto, UpdateRoleModuleRequestDto>("api/Module/ActivateRoleModule", updateRoleModuleRequestDto, true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<RoleModuleDto> DeactivateRoleModule(UpdateRoleModuleRequestDto updateRoleModuleRequestDto)
        {
            try
            {
                return await httpClientHelper.Update<RoleModuleDto, UpdateRoleModuleRequestDto>("api/Module/DeactivateRoleModule", updateRoleModuleRequestDto, true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Adds modules to a role through an Update call, not Add as AddModuleToUser does, and
        /// returns the resulting list of role modules.
        /// </summary>
        public async Task<List<RoleModuleDto>> AddRoleModule(UpdateRoleModuleRequestDto updateRoleModuleRequestDto)
        {
            try
            {
                return await httpClientHelper.Update<List<RoleModuleDto>, UpdateRoleModuleRequestDto>("api/Module/AddModuleToRole", updateRoleModuleRequestDto, true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
