/*
 * Reads and changes permission claims for roles and users through the API's Permission endpoints.
 * Reads return claim lists or per-module summaries. Changes grant or revoke one claim, or all
 * claims filtered by module and claim type, and return nothing. Every URL is built from query
 * parameters and passed to a single HttpClientHelper call, and each try/catch rethrows with a bare
 * throw, keeping the original stack trace.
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
    public class PermissionService
    {
        private readonly HttpClient httpClient;
        private readonly HttpClientHelper httpClientHelper;

        public PermissionService(HttpClient httpClient,
           HttpClientHelper httpClientHelper
            )
        {
            this.httpClient = httpClient;
            this.httpClientHelper = httpClientHelper;
        }
        /// <summary>
        /// Paging parameters travel in the query, with SearchString escaped and a null one sent as
        /// empty. The result is still a plain List of screens rather than a PagedList.
        /// </summary>
        public async Task<List<ScreenDto>> GetRoleClaims(int RoleId, PaginationParams paginationParams)
        {
            try
            {
                return await httpClientHelper.Get<List<ScreenDto>>($"api/Permission/RolePerms?Id={RoleId}&SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<List<ClaimDto>> GetUserClaims(int userId)
        {
            try
            {
                return await httpClientHelper.Get<List<ClaimDto>>($"/api/Permission/UserPerms?UserId={userId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// ModuleCode is placed in the query as given. A null ModuleCode renders as an empty value,
        /// so the URL ends with ModuleCode=.
        /// </summary>
        public async Task<ClaimsSummary> GetUserClaimsSummary(int userId,string ModuleCode)
        {
            try
            {
                return await httpClientHelper.Get<ClaimsSummary>($"/api/Permission/UserPermSummary?UserId={userId}&ModuleCode={ModuleCode}", true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<ClaimsSummary> GetRoleClaimsSummary(int roleId,string ModuleCode)
        {
            try
            {
                return await httpClientHelper.Get<ClaimsSummary>($"/api/Permission/RolePermSummary?RoleId={roleId}&ModuleCode={ModuleCode}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Every change method in this class rethrows exceptions, so callers can tell if a
        /// change failed.
        /// </summary>
        public async Task AddPermToRole(int RoleId, int ClaimId)
        {
            try
            {
                // Granting uses the Update overload that sends no body, with both ids in the
                // query. The bool it returns is discarded here.
                await httpClientHelper.Update<bool>($"api/Permission/Role?RoleId={RoleId}&ClaimId={ClaimId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task RemovePermFromRole(int RoleId, int ClaimId)
        {
            try
            {
                // Revoking a single claim uses Delete on the same URL that AddPermToRole sends its
                // Update to.
                await httpClientHelper.Delete<bool>($"api/Permission/Role?RoleId={RoleId}&ClaimId={ClaimId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Omitted filters still appear in the query as empty values: AddAllPermToRole(5) requests
        /// api/Permission/Role/All?RoleId=5&amp;ModuleCode=&amp;ClaimTypeId=, and the server
        /// decides how empty filters are read.
        /// </summary>
        public async Task AddAllPermToRole(int RoleId, string ModuleCode = null, byte? ClaimTypeId = null)
        {
            try
            {
                await httpClientHelper.Update<bool>($"api/Permission/Role/All?RoleId={RoleId}&ModuleCode={ModuleCode}&ClaimTypeId={ClaimTypeId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Bulk removal goes through Update on an All/Remove path rather than through Delete,
        /// unlike the single-claim RemovePermFromRole.
        /// </summary>
        public async Task RemoveAllPermsFromRole(int RoleId, string ModuleCode = null, byte? ClaimTypeId = null)
        {
            try
            {
                await httpClientHelper.Update<bool>($"api/Permission/Role/All/Remove?RoleId={RoleId}&ModuleCode={ModuleCode}&ClaimTypeId={ClaimTypeId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task AddPermToUser(int UserId, int ClaimId)
        {
            try
            {
                await httpClientHelper.Update<bool>($"api/Permission/User?UserId={UserId}&ClaimId={ClaimId}", true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Works like AddAllPermToRole but for a user. With ModuleCode "ABC" and ClaimTypeId 2 the
        /// query ends ModuleCode=ABC&amp;ClaimTypeId=2.
        /// </summary>
        public async Task AddAllPermsToUser(int UserId, string ModuleCode = null, byte? ClaimTypeId = null)
        {
            try
            {
                await httpClientHelper.Update<bool>($"api/Permission/User/All?UserId={UserId}&ModuleCode={ModuleCode}&ClaimTypeId={ClaimTypeId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task RemoveAllPermsFromUser(int UserId, string ModuleCode = null, byte? ClaimTypeId = null)
        {
            try
            {
                await httpClientHelper.Update<bool>($"api/Permission/User/All/Remove?UserId={UserId}&ModuleCode={ModuleCode}&ClaimTypeId={ClaimTypeId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task RemovePermFromUser(int UserId, int ClaimId)
        {
            try
            {
                // Uses the same Delete pattern as RemovePermFromRole, keyed by UserId instead of
                // RoleId.
                await httpClientHelper.Delete<bool>($"api/Permission/User?UserId={UserId}&ClaimId={ClaimId}",true);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
