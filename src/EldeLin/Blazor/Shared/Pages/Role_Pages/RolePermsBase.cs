/*
 * Shows and edits the permissions of the role with the given Id inside the module in ModuleCode. A
 * claims summary gives per-type flags, and a table loads screen rows from DataLink. Each change
 * first sets the flags on the shown objects, then calls the permission or screen service, then
 * shows a success toast. Bulk changes run the grid search again with the stored search text so the
 * rows reload from the server. ModuleCode is empty until SetModule is called, and both the summary
 * request and DataLink use it.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.UIComponents.Tables;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace EldeLin.Blazor.Shared.Pages.Role_Pages
{
    public class RolePermsBase : ComponentBase
    {
        [Parameter]
        public int Id { get; set; }

        [CascadingParameter(Name = "langDict")]
        public Dictionary<string, string> langDict { get; set; } = new Dictionary<string, string>();
        [Inject]
        public ScreenService ScreenService { get; set; }
        [Inject]
        public PermissionService permissionService { get; set; }

        [Inject]
        public ModuleService moduleService { get; set; }
        [Inject]
        public IToastService toastService { get; set; }
        public ClaimsSummary ClaimsSummary { get; set; } = new ClaimsSummary();
        public PaginationParams PaginationParams { get; set; } = new PaginationParams();
        public string ModuleCode { get; set; } = string.Empty;
        public bool ShowAllClaimTypes { get; set; } = false;
        public bool AddScreen { get; set; } = false;
        /// <summary>
        /// Fully qualified type from another namespace.
        /// </summary>
        public IEnumerable<SoldaRa.Shared.ResponseDto.ScreenClaimDto> SelectedScreenClaims { get; set; }

        public TableLayout<ScreenDto>? Grid { get; set; }
        protected override async Task OnInitializedAsync()
        {
            ClaimsSummary = await permissionService.GetRoleClaimsSummary(Id, ModuleCode);
        }
        /// <summary>
        /// Builds the table's data URL from Id and ModuleCode; for example, Id 7 and ModuleCode
        /// "ADM" give api/Permission/RolePerms?Id=7&amp;ModuleCode=ADM.
        /// </summary>
        public string DataLink
        {
            get
            {
                return $"api/Permission/RolePerms?Id={Id}&ModuleCode={ModuleCode}";
            }
        }

        public IEnumerable<ClaimTypeDto> ClaimTypes
        {
            get
            {
                // Only the first four claim types are listed unless ShowAllClaimTypes is set, and
                // fewer if the summary has fewer.
                if (ShowAllClaimTypes == false)
                {
                    return ClaimsSummary.Types.Take(4);
                }
                IEnumerable<ClaimTypeDto> ClaimTypes = ClaimsSummary.Types;
                return ClaimTypes;
            }
        }
        public async Task SetModule(string SelModuleCode)
        {
            // The summary is fetched before ModuleCode is set, so if the call throws, ModuleCode
            // keeps its old value.
            ClaimsSummary = await permissionService.GetRoleClaimsSummary(Id, SelModuleCode);
            ModuleCode = SelModuleCode;
        }
        public async Task Enter(string v)
        {
            // The search text is stored so that later bulk changes search the grid again with the
            // same filter.
            PaginationParams.SearchString = v;
            if(Grid is not null)
                await Grid.Search(PaginationParams.SearchString ?? "");
        }
        /// <summary>
        /// Sets every claim type flag locally, then makes one add-all or remove-all call with a
        /// null claim type id.
        /// </summary>
        public async Task HasAllPermsChanged(bool value)
        {
            ClaimsSummary.HasAllPerms = value;
            foreach (var t in ClaimsSummary.Types)
            {
                t.HasPerm = value;
            }
            if (value)
            {
                await AddAllClaims();
            }
            else
            {

                await RemoveAllClaims();
            }
            toastService.ShowSuccess(langDict.GetValueOrDefault("Changes has been Saved Successfully"));
        }
        /// <summary>
        /// Same as HasAllPermsChanged, but limited to the given claim type's Id.
        /// </summary>
        public async Task ClaimTypePermChanged(bool value, ClaimTypeDto claimTypeDto)
        {
            claimTypeDto.HasPerm = value;
            if (value)
            {
                await AddAllClaims(claimTypeDto.Id);
            }
            else
            {
                await RemoveAllClaims(claimTypeDto.Id);
            }
            toastService.ShowSuccess(langDict.GetValueOrDefault("Changes has been Saved Successfully"));
        }
        public async Task AddAllClaims(byte? ClaimTypeId = null)
        {
            await permissionService.AddAllPermToRole(Id, ModuleCode, ClaimTypeId);
            // The grid search runs again, with an empty string when no search was entered, so rows
            // show the changed permissions.
            if(Grid is not null)
                await Grid.Search(PaginationParams.SearchString ?? "");
        }

        public async Task RemoveAllClaims(byte? ClaimTypeId = null)
        {
            await permissionService.RemoveAllPermsFromRole(Id, ModuleCode, ClaimTypeId);
            if(Grid is not null)
                await Grid.Search(PaginationParams.SearchString ?? "");
        }
        /// <summary>
        /// The current HasPerm decides the call: true revokes and false grants. The flag flips
        /// before the service call, so if that call throws, the flag has already changed.
        /// </summary>
        public async Task ClaimCheckClicked(ClaimDto claimDto)
        {
            if (claimDto.HasPerm)
            {
                claimDto.HasPerm = false;
                await permissionService.RemovePermFromRole(Id, claimDto.Id);
            }
            else
            {
                claimDto.HasPerm = true;
                await permissionService.AddPermToRole(Id, claimDto.Id);
            }
            toastService.ShowSuccess(langDict.GetValueOrDefault("Changes has been Saved Successfully"));
        }
        public async Task ScreenEnterClicked(ScreenDto screenDto)
        {
            // HasAllPerms decides whether the whole screen is removed from the role or added to
            // it; every claim flag in the row is set to match before the request is sent.
            if (screenDto.HasAllPerms)
            {
                screenDto.HasAllPerms = false;
                screenDto.Claims.ForEach(v => v.HasPerm = false);
                var request = new UpdateRoleScreenDto
                {
                    RoleId = Id,
                    ScreenCode = screenDto.ScreenCode,

                };
                await ScreenService.RemoveScreenFromRole(request);
            }
            else
            {
                screenDto.HasAllPerms = true;
                screenDto.Claims.ForEach(v => v.HasPerm = true);
                var request = new UpdateRoleScreenDto
                {
                    RoleId = Id,
                    ScreenCode = screenDto.ScreenCode,
                   
                };
                await ScreenService.AddScreenToRole(request);
            }
            toastService.ShowSuccess(langDict.GetValueOrDefault("Changes has been Saved Successfully"));
        }

    }
}
