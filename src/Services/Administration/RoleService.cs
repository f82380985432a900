/*
 * Manages roles through the API's Role endpoints: creating, updating, deleting and reading roles,
 * paging through them, and adding or removing roles for a user. Each method makes one
 * HttpClientHelper call with a URL built from its arguments. The try/catch blocks rethrow with a
 * bare throw, so the original exception reaches the caller.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GaldaTra.Common.Services.Administration
{
    public class RoleService
    {
        private readonly HttpClient httpClient;
        private readonly HttpClientHelper httpClientHelper;

        public RoleService(HttpClient httpClient,
           HttpClientHelper httpClientHelper
            )
        {
            this.httpClient = httpClient;
            this.httpClientHelper = httpClientHelper;
        }
        /// <summary>
        /// Creates a role with Add on the base role path and returns the detailed view that the
        /// server sends back.
        /// </summary>
        public async Task<DetailedRoleDto> AddRole(CreateRoleRequestDto createRoleRequestDto)
        {
            try
            {
                return await httpClientHelper.Add<DetailedRoleDto, CreateRoleRequestDto>("api/Role", createRoleRequestDto,true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Sends the details DTO to the base role path with no id in the URL, unlike GetRole and
        /// DeleteRole.
        /// </summary>
        public async Task<DetailedRoleDto> UpdateRole(UpdateRoleDetailsDto updateRoleDetailsDto)
        {
            try
            {
                return await httpClientHelper.Update<DetailedRoleDto, UpdateRoleDetailsDto>("api/Role", updateRoleDetailsDto, true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Deletion returns a RoleDto from the server, not a bool.
        /// </summary>
        public async Task<RoleDto> DeleteRole(int RoleId)
        {
            try
            {
                return await httpClientHelper.Delete<RoleDto>($"api/Role/{RoleId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<DetailedRoleDto> GetRole(int id)
        {
            try
            {
                return await httpClientHelper.Get<DetailedRoleDto>($"api/Role/{id}", true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// DetailedRoles and the base role path take the same paging query, escaping SearchString
        /// and sending a null one as empty. With no search, PageNumber 1 and PageSize 20, the query
        /// is SearchString=&amp;PageNumber=1&amp;PageSize=20.
        /// </summary>
        public async Task<PagedList<DetailedRoleDto>> GetDetailedRoles(PaginationParams RoleParams)
        {
            try
            {
                return await httpClientHelper.Get<PagedList<DetailedRoleDto>>($"api/Role/DetailedRoles?SearchString={Uri.EscapeDataString(RoleParams.SearchString ?? string.Empty)}&PageNumber={RoleParams.PageNumber}&PageSize={RoleParams.PageSize}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<PagedList<RoleDto>> GetRoles(PaginationParams RoleParams)
        {
            try
            {
                return await httpClientHelper.Get<PagedList<RoleDto>>($"api/Role?SearchString={Uri.EscapeDataString(RoleParams.SearchString ?? string.Empty)}&PageNumber={RoleParams.PageNumber}&PageSize={RoleParams.PageSize}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// This method has no try/catch, unlike its neighbours, but it behaves the same because
        /// those blocks only rethrow.
        /// </summary>
        public async Task<List<RoleDto>> GetAllNonUserRoles(int UserId)
        {
            return await httpClientHelper.Get<List<RoleDto>>($"api/Role/GetAllNonUserRoles/{UserId}",true);
        }
        /// <summary>
        /// Passes UserId as a query parameter, while GetAllNonUserRoles puts it in the path.
        /// </summary>
        public async Task<List<RoleDto>> GetUserRoles(int UserId)
        {
            try
            {
                return await httpClientHelper.Get<List<RoleDto>>($"api/Role/GetUserRoles?UserId={UserId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Adding and removing a user role share the UpdateUserRoleDto and the Update call, and
        /// only the path decides which one happens.
        /// </summary>
        public async Task<RoleDto> RemoveRoleFromUser(UpdateUserRoleDto updateUserRoleDto)
        {
            try
            {
                return await httpClientHelper.Update<RoleDto, UpdateUserRoleDto>("api/Role/RemoveRoleFromUser", updateUserRoleDto,true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<RoleDto> AddRoleToUser(UpdateUserRoleDto updateUserRoleDto)
        {
            try
            {
                return await httpClientHelper.Update<RoleDto, UpdateUserRoleDto>("api/Role/AddRoleToUser", updateUserRoleDto, true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<IEnumerable<RoleDto>> GetDepartmentRoles(int deptId)
        {
            try
            {
                // The department id is sent under the lowercase query key deptid.
                return await httpClientHelper.Get<IEnumerable<RoleDto>>($"api/Role/GetDepartmentRoles?deptid={deptId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
