/*
 * Wraps the user-machine endpoints of the API: a searchable paged list plus add, update and
 * delete. Each is a single HttpClientHelper call, and the service holds no local state. Add and
 * update send the same UserMachineView to one route and read a UserMachineView back.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;
namespace GaldaTra.Common.Services.Administration
{
    public class UsersMachineService
    {
        private readonly HttpClientHelper httpClientHelper;

        public UsersMachineService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<PagedList<UserMachineView>> GetUsersMachines(PaginationParams paginationParams)
        {
            // Same query shape as the user list: a null search becomes empty and is escaped, and
            // page number and size are inserted as numbers.
            return await httpClientHelper.Get<PagedList<UserMachineView>>($"api/UserMachine?SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}", true);
        }

        public async Task<UserMachineView> AddMachine(UserMachineView userMachineView)
        {
            return await httpClientHelper.Add<UserMachineView, UserMachineView>("api/UserMachine", userMachineView, true);
        }

        public async Task<UserMachineView> UpdateMachine(UserMachineView userMachineView)
        {
            return await httpClientHelper.Update<UserMachineView, UserMachineView>("api/UserMachine", userMachineView, true);
        }
        public async Task<object> DeleteMachine(int UserId)
        {
            // The id goes in the route, and the reply is returned untyped as object.
            return await httpClientHelper.Delete<object>($"api/UserMachine/{UserId}", true);
        }
    }
}
