/*
 * Backs the role detail page. On start it loads the viewable screens and reads the role Id from
 * the route that Body renders. It then loads that role and the screen dictionary and seeds the
 * edit request from the role. ToggleEditMode re-seeds the request from Role each time it switches.
 * HandleSave sends the request and replaces Role with the result.
 */
using Microsoft.AspNetCore.Components;
using EldeLin.Blazor.Shared.Services;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace EldeLin.Blazor.Shared.Pages
{
    public class RoleDetailsBase : LayoutComponentBase
    {
        [Inject] public DepartmentService departmentService { get; set; }
        [Inject] public RoleService roleService { get; set; }
        [Inject] public DictionaryService dictionaryService { get; set; }
        [Inject] public AuthService authService { get; set; }
        public Dictionary<string, string> Screens { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> langDict { get; set; } = new Dictionary<string, string>();
        public UpdateRoleDetailsDto updateRoleDetailsDto { get; set; } = new UpdateRoleDetailsDto();
        public string ErrorMessage { get; set; } = string.Empty;
        public bool isSaving { get; set; }
        public bool InEditMode { get; set; }
        public DetailedRoleDto? Role { get; set; }
        public int RoleId { get; set; }
        protected override async Task OnInitializedAsync()
        {
            try
            {
                Screens = await authService.GetViewableModuleScreen("USRM");
                object? id = null;
                // The Id comes from the RouteView that Body targets. If Body is not a RouteView or
                // has no Id, RoleId keeps its current value, which is 0 on the first load.
                if ((Body.Target as RouteView)?.RouteData.RouteValues?.TryGetValue("Id", out id) == true)
                {
                    // A non-numeric Id throws here; the outer catch then leaves Role null.
                    int CurRoleId = int.Parse(id?.ToString());
                    // If the route still points at the role already loaded, nothing is fetched
                    // again.
                    if (CurRoleId == RoleId)
                    {
                        return;
                    }
                    RoleId = CurRoleId;
                }
                Role = await roleService.GetRole(RoleId);
                langDict = await dictionaryService.GetScreenDictionaryAsync(8);
                updateRoleDetailsDto = new UpdateRoleDetailsDto { RoleId = RoleId, RoleName = Role.Name, DepartmentId = Role.DepartmentId };
            }
            catch (Exception ex)
            {
            }
        }
        public async Task ToggleEditMode()
        {
            // Re-seeding on every toggle throws away unsaved edits when edit mode is left.
            updateRoleDetailsDto.RoleId = RoleId;
            updateRoleDetailsDto.RoleName = Role.Name;
            updateRoleDetailsDto.DepartmentId = Role.DepartmentId;
            InEditMode = !InEditMode;
        }
        /// <summary>
        /// If UpdateRole throws, isSaving is reset and edit mode stays on. Only ErrorMessage is
        /// set.
        /// </summary>
        public async Task HandleSave()
        {
            try
            {
                isSaving = true;
                // Role becomes what the server returns, so the page shows the saved values.
                Role = await roleService.UpdateRole(updateRoleDetailsDto);
                isSaving = false;
                InEditMode = false;
            }
            catch (Exception ex)
            {
                isSaving = false;
                ErrorMessage = ex.Message;
            }
        }
    }
}
