/*
 * Pages, creates, updates and deletes POS roles through HttpClientHelper. Create and Update send
 * the whole PosRoleView to the same base route and differ only in which helper method they call.
 * Delete needs only the id.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosRoleService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosRoleService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        /// <summary>
        /// Uses the same query shape as PosPermissionService.GetPermissions: the escaped search
        /// string, PageNumber, and the page size under the key PagSize.
        /// </summary>
        public async Task<PagedList<PosRoleView>> GetRoles(PaginationParams paginationParams)
        {
            return await httpClientHelper.Get<PagedList<PosRoleView>>(
                $"api/PosRole?SearchString="+
                $"{Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&"+
                $"PageNumber={paginationParams.PageNumber}&"+
                $"PagSize={paginationParams.PageSize}", true);
        }
        public async Task<PosRoleView> UpdateRole(PosRoleView posRole)
        {
            return await httpClientHelper.Update<PosRoleView,PosRoleView>("api/PosRole", posRole, true);
        }
        public async Task<PosRoleView> CreateRole(PosRoleView posRole)
        {
            return await httpClientHelper.Add<PosRoleView,PosRoleView>("api/PosRole", posRole, true);
        }
        /// <summary>
        /// The id goes in the route, and the response is deserialized as a PosRoleView.
        /// </summary>
        public async Task<PosRoleView> DeleteRole(int Id)
        {
            return await httpClientHelper.Delete<PosRoleView>($"api/PosRole/{Id}", true);
        }
    }
}
