/*
 * Backs a Blazor page for the users of the role given by Id. On initialization it loads screen
 * dictionary 7 into langDict, which Translate reads for toast text. Adding sends one role
 * assignment per selected user and appends each to Grid's items. Deleting removes one assignment
 * and then drops the matching row. GetUsers hands paging straight to the user service.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents.Tables;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.ViewModels.ResponseDto;
using GaldaTra.Common.Extensions;

namespace EldeLin.Blazor.Shared.Pages.Role_Pages
{
    public class RoleUsersBase: LayoutComponentBase
    {

        [Inject] public DictionaryService DictionaryService { get; set; }

        [Inject]
        public RoleService RoleService { get; set; }

        [Inject]
        public UserService UserService { get; set; }

        [Inject]
        public IToastService toastService { get; set; }

        [Parameter]
        public int Id { get; set; }

        public TableLayout<UserDto> Grid { get; set; }
        public bool AddUser { get; set; }

        [Parameter]
        public bool AllowAdding { get; set; } = true;

        [Parameter]
        public bool AllowDeleting { get; set; } = true;

        public bool IsRender { get; set; }

        public Dictionary<string, string> langDict { get; set; } = new Dictionary<string, string>();

        public string Translate(string key)
        {
            // A key missing from the dictionary yields null, so the toast text is then null.
            return langDict.GetValueOrDefault(key);
        }
        protected async override Task OnInitializedAsync()
        {
            langDict = await DictionaryService.GetScreenDictionaryAsync(7);
            // IsRender turns true only after the dictionary has arrived; if the load throws, it
            // stays false.
            IsRender = true;
        }

        public string AddUserErrorMessage { get; set; } = "";

        public async Task HandleAddConfirmed(List<UserDto> users)
        {
            try
            {
                // Each selected user's id is sent in turn; a failure is turned by the catch
                // below into AddUserErrorMessage.
                foreach (var user in users)
                {
                    UpdateUserRoleDto updateUserRole = new UpdateUserRoleDto
                    {
                        RoleId = Id,
                        UserId = user.Id
                    };
                    await RoleService.AddRoleToUser(updateUserRole);
                    if (Grid != null)
                    {
                        // The grid is extended only after the service call returns, so a failed
                        // add leaves that user out of the list.
                        Grid.Items.Add(user);
                    }
                }
                // Shown only when every user was added; after a failure, earlier users stay
                // assigned and listed, and later ones are not tried.
                toastService.ShowSuccess(Translate("Changes have been Saved Successfully"));
            }
            catch (Exception ex)
            {
                AddUserErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Returns the service's page unchanged, with no filtering by role.
        /// </summary>
        public async Task<PagedList<UserDto>> GetUsers(PaginationParams paginationParams)
        {
            var users = await UserService.GetUsers(paginationParams);
            return users;
        }

        public async Task HandleDeleteConfirmed(int UserId)
        {
            UpdateUserRoleDto UserRoleToRemove = new UpdateUserRoleDto
            {
                UserId = UserId,
                RoleId = Id
            };
            await RoleService.RemoveRoleFromUser(UserRoleToRemove);
            // The row is looked up only after the service call succeeds, since an exception there
            // is not caught and leaves the grid as it was; a missing id changes nothing.
            var userDb = Grid.Items.FirstOrDefault(u => u.Id == UserRoleToRemove.UserId);
            if (userDb != null)
            {
                Grid.Items.Remove(userDb);
            }
            UserRoleToRemove = null;
            toastService.ShowSuccess(Translate("Changes have been Saved Successfully"));
        }
    }
}
