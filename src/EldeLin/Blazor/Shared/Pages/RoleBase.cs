/*
 * Backs the role list page. On start it loads the screen dictionary and this user's permissions,
 * sets the page size to 20 and loads the first page of roles. Later pages are appended to Roles as
 * they are requested. A search or a delete starts again from page 1. Creating a role uses a modal
 * with a fresh request object, then opens the new role's detail page. Deleting is refused while
 * the role still has users.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace EldeLin.Blazor.Shared.Pages
{
    public class RoleBase : ComponentBase
    {
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AuthService authService { get; set; }
        [Inject] RoleService roleService { get; set; }
        [Inject] public DictionaryService dictionaryService { get; set; }
        [Inject] public IToastService toastService { get; set; }
        /// <summary>
        /// Texts are looked up by their English phrase used as the key, as the toast calls below
        /// do.
        /// </summary>
        public Dictionary<string, string> langDict { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Paging info from the last fetch; its HasNext decides whether GetNextSet asks for another
        /// page.
        /// </summary>
        public MetaData metaData { get; set; } = new MetaData();
        public List<DetailedRoleDto> Roles { get; set; } = new List<DetailedRoleDto>();
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        public CreateRoleRequestDto? createRoleRequestDto { get; set; }
        /// <summary>
        /// Shared request parameters for every fetch. GetNextSet raises PageNumber, while a search
        /// or a delete resets it to 1.
        /// </summary>
        public PaginationParams pagination { get; set; } = new();
        public bool isModalVisible { get; set; } = false;
        public bool ShowUsersDialog { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        public bool IsRender { get; set; }
        /// <summary>
        /// Starts as an instance, not null, so GetRoles can call Refresh on it before the page
        /// binds a grid.
        /// </summary>
        public SfGrid<DetailedRoleDto> Grid { get; set; } = new SfGrid<DetailedRoleDto>();
        public int SelectedRole { get; set; }

        protected override async Task OnInitializedAsync()
        {
            langDict = await dictionaryService.GetScreenDictionaryAsync(6);
            Perms = await authService.GetUserScreenPerms("RLE");
            // The size must be set before the first GetRoles, because the same pagination object
            // is sent with each request.
            pagination.PageSize = 20;
            await GetRoles();
            IsRender = true;
        }

        public void RoleClicked(RecordDoubleClickEventArgs<DetailedRoleDto> args)
        {
            navigationManager.NavigateTo($"BO/Role/{args.RowData.Id}");
        }
        /// <summary>
        /// Appends the requested page to Roles unless IsRefresh clears it first. Example: page 1
        /// with 20 rows, then GetNextSet for page 2, leaves 40 rows.
        /// </summary>
        public async Task GetRoles(bool IsRefresh = false)
        {
            PagedList<DetailedRoleDto>? roles = await roleService.GetDetailedRoles(pagination);

            metaData = roles.MetaData;
            // Needed because HandleSearch sets Roles to null to force a fresh list.
            Roles ??= new List<DetailedRoleDto>();
            if (IsRefresh)
            {
                Roles.Clear();
            }

            Roles.AddRange(roles.List);
            try
            {
                // An exception thrown by Refresh is caught and ignored, so the loaded data stays
                // in Roles.
                await Grid.Refresh();
            }
            catch (Exception ex)
            {

            }
        }
        public async Task GetNextSet()
        {
            // With no further page, nothing is requested and PageNumber stays unchanged.
            if (!metaData.HasNext)
            {
                return;
            }

            // The number is raised before the fetch so the request asks for the next page.
            pagination.PageNumber++;
            await GetRoles();
        }
        public async Task HandleSearch()
        {
            pagination.PageNumber = 1;
            // Dropping the list makes GetRoles build a new one holding only page 1.
            Roles = null;
            await GetRoles();
        }
        public void CreateRole()
        {
            OpenModal();
            createRoleRequestDto = new CreateRoleRequestDto();
        }
        public async Task ConfirmRoleCreation()
        {
            try
            {
                // After CancelRoleCreation the request is null, so confirming does nothing.
                if (createRoleRequestDto != null)
                {
                    DetailedRoleDto addedRole = await roleService.AddRole(createRoleRequestDto);
                    toastService.ShowSuccess(langDict.GetValueOrDefault("Record is added successfully"));
                    navigationManager.NavigateTo($"BO/Role/{addedRole.Id}");
                }
            }
            catch (ApplicationException ex)
            {
                // On either failure the modal stays as it is and no navigation happens; only
                // ErrorMessage is set.
                ErrorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }
        }
        public void OpenModal()
        {
            isModalVisible = true;
        }
        public void CloseModal()
        {
            // Unlike CancelRoleCreation, this leaves a fresh request object rather than null and
            // also hides the modal.
            createRoleRequestDto = new CreateRoleRequestDto();
            isModalVisible = false;
        }
        // Cancel Role Addition
        public void CancelRoleCreation()
        {
            createRoleRequestDto = null;
            StateHasChanged();
        }
        public async Task ConfirmDeletion(DetailedRoleDto selectedRole)
        {
            if (selectedRole != null)
            {
                // A role with one or more users is never sent for deletion.
                if (selectedRole.UsersCount > 0)
                {
                    toastService.ShowWarning(langDict.GetValueOrDefault("The Roles Still has Users Attached to it"));
                    return;
                }
                await roleService.DeleteRole(selectedRole.Id);
                // After a delete the list reloads with IsRefresh from page 1, so scrolling
                // loads the later pages again.
                pagination.PageNumber = 1;
                await GetRoles(true);
                // The toast appears only after the reload; if DeleteRole throws, the exception
                // propagates and no toast is shown.
                toastService.ShowSuccess(langDict.GetValueOrDefault("Record is deleted successfully"));
            }
        }
        public void HandleUserCountClicked(int RoleId)
        {
            // The users dialog reads SelectedRole, so the id is stored before the flag is set.
            SelectedRole = RoleId;
            ShowUsersDialog = true;
        }
    }
}
