/*
 * Shows the roles assigned to one user on a Blazor page and lets the operator add or remove roles.
 * On initialization it loads the screen's translation dictionary and the current user's
 * permissions. Whenever the route's userId changes, it reloads the assigned and unassigned role
 * lists. Add and delete call the role service, update the local Roles list, re-fetch the
 * unassigned roles, refresh the grid and show a translated toast.
 */
namespace GaldaTra.Common.Pages.Administration.Users;

using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.Services;

[Authorize]
[Layout(typeof(UserDetails))]
[Route("/BO/User/{userId:int}")]
public partial class UserRoles : ComponentBase
{
    /// <summary>
    /// Screen code passed to both dictionary calls, so all Translate lookups read this screen's
    /// entries.
    /// </summary>
    public int ScreenCode { get; set; } = 8;

    [Parameter]
    public int userId { get; set; }

    [Inject]
    public RoleService? roleService { get; set; }

    [Inject]
    public AuthService? authService { get; set; }

    [Inject]
    public IToastService? toastService { get; set; }

    [Inject]
    public DictionaryService? dictionaryService { get; set; }

    public List<RoleDto> Roles { get; set; } = new();
    public List<RoleDto> NonUserRoles { get; set; } = new();
    public List<RoleDto> NewNonUserRoles { get; set; } = new();
    public Dictionary<string, string> Perms { get; set; } = new();
    public SfGrid<RoleDto> Grid { get; set; } = new();
    public bool AddRole { get; set; }

    public string AddRoleErrorMessage { get; set; } = string.Empty;

    public int PrevId { get; set; }

    public string Translate(string key)
    => dictionaryService!.GetDictionaryValue(key, ScreenCode);

    protected override async Task OnInitializedAsync()
    {
        await dictionaryService!.PrepareScreenDictionaryAsync(ScreenCode);
        // Permissions load once here and are not reloaded when userId later changes.
        Perms = await authService!.GetUserScreenPerms("USRR");
    }

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // Skips reloading when the parameter set carries the same user as the last load.
            if (userId == PrevId)
            {
                return;
            }

            // PrevId is updated before the service calls, so if a load throws, the empty catch
            // hides it and the same userId is not retried.
            PrevId = userId;
            Roles = await roleService!.GetUserRoles(userId);
            NonUserRoles = await roleService!.GetAllNonUserRoles(userId);
        }
        catch (Exception)
        {
        }
    }

    public async Task HandleDeleteConfirmed(RoleDto RoleToDelete)
    {
        if (RoleToDelete == null)
        {
            return;
        }

        // Refuses to remove the only remaining role; with one role, only a warning shows and no
        // service call is made.
        if (Roles.Count == 1)
        {
            toastService!.ShowWarning(Translate("The user must have at least one role"));
            return;
        }

        UpdateUserRoleDto RoleDto = new()
        {
            UserId = userId,
            RoleId = RoleToDelete.Id
        };

        await roleService!.RemoveRoleFromUser(RoleDto);
        // Roles is trimmed locally, but unassigned roles are re-fetched because the removed role
        // becomes assignable again.
        Roles.RemoveAll(R => R.Id == RoleToDelete.Id);
        NonUserRoles = await roleService!.GetAllNonUserRoles(userId);
        AddRoleErrorMessage = "";
        try
        {
            // Grid refresh errors are ignored so the success toast still shows.
            await Grid.Refresh();
        }
        catch (Exception)
        {
        }

        toastService!.ShowSuccess(Translate("Role has been Deleted Successfully"));
    }

    public void HandleAddClicked()
    {
        // With nothing left to assign, a warning shows instead of opening the add form.
        if (NonUserRoles == null || NonUserRoles.Count == 0)
        {
            toastService!.ShowWarning(Translate("All Role has been Assigned"));
            return;
        }

        AddRoleErrorMessage = string.Empty;
        AddRole = true;
    }

    public async Task HandleAddConfirmed()
    {
        try
        {
            if (NewNonUserRoles == null || NewNonUserRoles.Count == 0)
            {
                // Thrown so the outer catch puts the translated text into AddRoleErrorMessage.
                throw new Exception(Translate("No Role Has Been Selected"));
            }

            foreach (RoleDto Role in NewNonUserRoles)
            {
                UpdateUserRoleDto RoleDto = new()
                {
                    UserId = userId,
                    RoleId = Role.Id
                };

                // Each role is assigned in turn. If one call fails, roles added earlier stay in
                // Roles, the error message is set and the form stays open.
                var AddedRoleToUser = await roleService!.AddRoleToUser(RoleDto);
                Roles.Add(AddedRoleToUser);
            }

            NonUserRoles = await roleService!.GetAllNonUserRoles(userId);

            // Clears the selection and closes the add form only after every assignment succeeded.
            NewNonUserRoles = new List<RoleDto>();
            AddRoleErrorMessage = string.Empty;
            AddRole = false;
            try
            {
                await Grid.Refresh();
            }
            catch (Exception)
            {
            }
            toastService!.ShowSuccess(Translate("Role(s) has been Added Successfully"));
        }
        catch (Exception e)
        {
            AddRoleErrorMessage = e.Message;
        }
    }
}
