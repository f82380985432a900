/*
 * Wraps the server's screen endpoints so callers can read screens and their claims, attach screens
 * to roles and users, detach them, and change per-screen permissions. Seven of the nine calls go
 * through HttpClientHelper, which builds the request and returns the reply as the requested type.
 * The two removals instead send a JSON PUT through the raw HttpClient and only check the status.
 * The service keeps no state beyond the two injected clients, so its methods can be called in any
 * order.
 */
using System.Net.Http.Json;
using Syncfusion.Blazor.TreeGrid;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.DictionaryViewModels;
using GaldaTra.Common.ViewModels.RequestViewModel;
namespace GaldaTra.Common.Services.Administration
{
    public class ScreenService
    {

        /// <summary>
        /// Used only by the two removal methods, neither of which reads a response body.
        /// </summary>
        private readonly HttpClient httpClient;
        /// <summary>
        /// Carries every call that returns data, and true is passed as the final argument on each
        /// of those calls.
        /// </summary>
        private readonly HttpClientHelper httpClientHelper;
        public ScreenService(HttpClient httpClient, HttpClientHelper httpClientHelper)
        {
            this.httpClient = httpClient;
            this.httpClientHelper = httpClientHelper;
        }

        /// <summary>
        /// The id is interpolated into the route. This method has no catch block, but the others'
        /// catch blocks only rethrow, so errors reach the caller the same way.
        /// </summary>
        public async Task<ScreenViewModel> GetScreenbyid(int Id)
        {
            return await httpClientHelper.Get<ScreenViewModel>($"api/Screen/GetScreenbyid/{Id}", true);
        }
        public async Task<IEnumerable<GaldaTra.Common.ViewModels.ResponseDto.ClaimDto>> AddScreenToRole(GaldaTra.Common.ViewModels.ResponseDto.UpdateRoleScreenDto updateRoleScreenDto)
        {
            // A bare throw rethrows with the original stack trace, so helper failures reach the
            // caller unchanged; the same pattern repeats in the methods below.
            try
            {
                // Sent as an update through the helper, and the reply is read as a list of
                // ClaimDto.
                return await httpClientHelper.Update<IEnumerable<GaldaTra.Common.ViewModels.ResponseDto.ClaimDto>, GaldaTra.Common.ViewModels.ResponseDto.UpdateRoleScreenDto>("api/Screen/AddScreenToRole", updateRoleScreenDto, true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task RemoveScreenFromRole(GaldaTra.Common.ViewModels.ResponseDto.UpdateRoleScreenDto updateRoleScreenDto)
        {
            try
            {
                // This call goes straight through HttpClient, not the helper, so the status code
                // is checked here and a non-success status throws to the caller; the response body
                // is discarded.
                (await httpClient.PutAsJsonAsync("api/Screen/REmoveScreenFromRole", updateRoleScreenDto)).EnsureSuccessStatusCode();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<IEnumerable<GaldaTra.Common.ViewModels.ResponseDto.ClaimDto>> UpdateRoleScreenClaims(GaldaTra.Common.ViewModels.RequestViewModel.UpdateRoleScreenPerms updateUserScreenClaimsRequestDto)
        {
            try
            {
                // Role permissions go to the UpdateRoleScreenPerms route even though the method is
                // named for claims; the reply is the claim list.
                return await httpClientHelper.Update<IEnumerable<GaldaTra.Common.ViewModels.ResponseDto.ClaimDto>, GaldaTra.Common.ViewModels.RequestViewModel.UpdateRoleScreenPerms>("api/Screen/UpdateRoleScreenPerms", updateUserScreenClaimsRequestDto, true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<IEnumerable<GaldaTra.Common.ViewModels.ResponseDto.ClaimDto>> AddScreenToUser(GaldaTra.Common.ViewModels.RequestViewModel.AddScreenToUserRequestDto addScreenToUserRequestDto)
        {
            try
            {
                // Adding a screen to a user goes to the bare api/Screen route through the helper's
                // Add, while the role operations use named sub-routes.
                return await httpClientHelper.Add<IEnumerable<GaldaTra.Common.ViewModels.ResponseDto.ClaimDto>, GaldaTra.Common.ViewModels.RequestViewModel.AddScreenToUserRequestDto>("api/Screen", addScreenToUserRequestDto, true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task RemoveScreenFromUser(GaldaTra.Common.ViewModels.RequestViewModel.RemoveScreenFromUserRequestDto updateUserScreenCodeRequestDto)
        {
            try
            {
                // Like the role removal, this uses HttpClient directly, so an error status from
                // the server is checked here and thrown; nothing is returned.
                (await httpClient.PutAsJsonAsync("/api/Screen/RemoveScreenFromUser", updateUserScreenCodeRequestDto)).EnsureSuccessStatusCode();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<IEnumerable<SoldaRa.Shared.ResponseDto.ScreenClaimDto>> GetScreenClaims(string ScreenCode)
        {
            try
            {
                // The screen code is sent as the ScreenCode query parameter. The result is typed
                // with ScreenClaimDto from the shared response namespace rather than ClaimDto.
                return await httpClientHelper.Get<IEnumerable<SoldaRa.Shared.ResponseDto.ScreenClaimDto>>($"/api/Screen/Claims?ScreenCode={ScreenCode}", true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<GaldaTra.Common.ViewModels.ResponseDto.PagedList<GaldaTra.Common.ViewModels.ResponseDto.Screen>> GetScreens(GaldaTra.Common.ViewModels.RequestViewModel.PaginationParams ScreenParams)
        {
            try
            {
                // Of the pagination parameters, only SearchString is appended to the query;
                // PageNumber and PageSize are not sent.
                return await httpClientHelper.Get<GaldaTra.Common.ViewModels.ResponseDto.PagedList<GaldaTra.Common.ViewModels.ResponseDto.Screen>>("api/Screen?SearchString=" + ScreenParams.SearchString, true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<IEnumerable<GaldaTra.Common.ViewModels.ResponseDto.ClaimDto>> UpdateUserScreenClaims(GaldaTra.Common.ViewModels.RequestViewModel.UpdateUserScreenClaimsRequestDto updateUserScreenClaimsRequestDto)
        {
            try
            {
                // Mirrors the role permission update but targets UpdateUserScreenPerms with a user
                // request DTO, and returns the resulting claim list.
                return await httpClientHelper.Update<IEnumerable<GaldaTra.Common.ViewModels.ResponseDto.ClaimDto>, GaldaTra.Common.ViewModels.RequestViewModel.UpdateUserScreenClaimsRequestDto>("api/Screen/UpdateUserScreenPerms", updateUserScreenClaimsRequestDto, true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
