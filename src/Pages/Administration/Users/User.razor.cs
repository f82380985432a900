/*
 * Lists users a page at a time in a Blazor page, with search, multi-select activation and
 * deactivation, and a modal for adding users. On initialization it prepares the screen's
 * translation dictionary, loads the current user's permissions for "USR", sets a page size of 20
 * and fetches the first page. GetUsers is the one fetch path used by search and paging.
 * SelectedUserIds outlives page changes, so Next and Back resync the table's select-all state
 * against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.ResponseDto;
using SoldaRa.Shared.ResponseViewModel;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using Blazored.Toast.Services;
using GaldaTra.Common.Services.Dictionary;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.Layouts;

namespace GaldaTra.Common.Pages.Administration.Users;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class User : ComponentBase
{
    [Inject]
    public UserService userService { get; set; }

    [Inject]
    public AuthService authService { get; set; }

    [Inject]
    NavigationManager navMan { get; set; }

    [Inject]
    public NavigationManager NavManager { get; set; }

    [Inject]
    public ModuleDictionaryService moduleDictionaryService { get; set; }

    [Inject]
    public DictionaryService dictionaryService { get; set; }

    [Inject]
    public IToastService toastService { get; set; }
    public List<int> SelectedUserIds { get; set; } = new();
    public MetaData metaData { get; set; } = new();
    public IEnumerable<UserDto> usersList { get; set; }
    public PaginationParams userParams { get; set; } = new();
    public string SearchString { get; set; } = string.Empty;
    public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
    /// <summary>
    /// Used both to prepare the dictionary and in every Translate lookup, so both read the same
    /// screen's entries.
    /// </summary>
    public int ScreenCode { get; set; } = 7;

    public bool ShowUserModal { get; set; } = false;
    public string Translate(string Txt)
    {
        return dictionaryService.GetDictionaryValue(Txt, ScreenCode);
    }
    protected override async Task OnInitializedAsync()
    {
        // Any exception from the dictionary, permission or user loads is swallowed, which leaves
        // IsRender false.
        try
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            Perms = await authService.GetUserScreenPerms("USR");
            userParams.PageSize = 20;
            await GetUsers();
            IsRender = true;
        }
        catch (Exception)
        {
        }

    }

    public bool IsRender { get; set; } = false;

    public async Task GetUsers(bool IsRefresh = false)
    {
        // Fetches the page described by userParams, then replaces metaData and usersList with what
        // the service returns.
        var pagedResult = await userService.GetUsers(userParams);
        metaData = pagedResult.MetaData;
        if (this.usersList is null | IsRefresh)
        {
            this.usersList = new List<UserDto>();
        }
        this.usersList = pagedResult.List;
    }

    public async Task HandleSearch(KeyboardEventArgs e)
    {
        // Only Enter or numpad Enter triggers a search. Resetting to page 1 keeps a narrower
        // result from being requested past its last page.
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            userParams.PageNumber = 1;
            await GetUsers(false);
        }
    }

    public void ResetSelection()
    {
        // Only rows on the current page have their Selected flag cleared, but ids picked on other
        // pages are dropped from the selection too.
        foreach (var item in usersList.Where(v => SelectedUserIds.Contains(v.Id)))
        {
            item.Selected = false;
        }
        SelectedUserIds = new List<int>();
    }

    public async Task HandleMultiActivate()
    {
        // An empty selection shows a warning without calling the service.
        if (SelectedUserIds != null && SelectedUserIds.Count() > 0)
        {
            await userService.ActivateUser(new UpdateUserActivityViewModel
            {
                UserId = SelectedUserIds
            });
            // Rows on the current page are updated in place rather than refetched, then the
            // selection is cleared.
            foreach (var item in usersList.Where(v => SelectedUserIds.Contains(v.Id)))
            {
                item.Active = true;
            }
            this.ResetSelection();
            this.toastService.ShowSuccess(Translate("Changes has been Saved successfully"));
            return;
        }
        toastService.ShowWarning(Translate("No Selection has been made"));
    }

    public async Task HandleMultiDeatcivate()
    {
        // Mirrors HandleMultiActivate, with Active set to false instead.
        if (SelectedUserIds != null && SelectedUserIds.Count() > 0)
        {
            await userService.DeactivateUser(new UpdateUserActivityViewModel
            {
                UserId = SelectedUserIds
            });
            foreach (var item in usersList.Where(v => SelectedUserIds.Contains(v.Id)))
            {
                item.Active = false;
            }
            this.ResetSelection();
            this.toastService.ShowSuccess(Translate("Changes has been Saved successfully"));
            return;
        }
        toastService.ShowWarning(Translate("No Selection has been made"));
    }

    public UsersTable UsersTable { get; set; }

    public async Task Next()
    {
        userParams.PageNumber++;
        await GetUsers();
        // Set SelectAll based on if all users on the new page are selected
        if (UsersTable != null)
        {
            // If page ids are 1, 2 and 3 and the selection is {1, 2, 3, 9}, select-all is checked;
            // with {1, 2} it is not. An empty page yields true, because All returns true on an
            // empty sequence.
            UsersTable.SetSelectAll(usersList.All(u => SelectedUserIds.Contains(u.Id)));
        }
    }

    public async Task Back()
    {
        userParams.PageNumber--;
        await GetUsers();
        // Set SelectAll based on if all users on the new page are selected
        if (UsersTable != null)
        {
            UsersTable.SetSelectAll(usersList.All(u => SelectedUserIds.Contains(u.Id)));
        }
    }

    public void HandleAddUserClicked()
    {
        ShowUserModal = true;
    }

    public void OnUserCreatedHandler(UserDto user)
    {
        try
        {
            // Opens the new user's detail route by id; any exception from navigation is ignored.
            NavManager.NavigateTo($"/BO/User/{user.Id}");
        }
        catch (Exception)
        {
        }
    }
}
