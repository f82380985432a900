/*
 * Code-behind for a user's permission editor, scoped by userId and the chosen ModuleCode. It shows
 * a claim-type summary and lets an admin grant or revoke permissions at four levels: all
 * permissions, by claim type, per screen or per claim. Local flags are set before each service
 * call so the view changes at once. After the bulk changes, the grid is searched again with the
 * saved search string to reload its rows. SetModule changes the scope and refetches the summary.
 * DataLink builds the grid's data URL from the same two values.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.UIComponents.Tables;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Users
{
    public class UserPermsBase : ComponentBase
    {
        [Parameter]
        public int userId { get; set; }
        public int ScreenCode { get; set; } = 8;
        [Inject]
        public ScreenService ScreenService { get; set; }
        [Inject]
        public PermissionService permissionService { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public NavigationManager navigationManager { get; set; }
        /// <summary>
        /// False limits ClaimTypes to the first four types; true returns them all.
        /// </summary>
        public bool ShowAllClaimTypes { get; set; }

        public PaginationParams PaginationParams { get; set; } = new();
        public ClaimsSummary ClaimsSummary { get; set; } = new();

        public TableLayout<ScreenDto> Grid { get; set; }

        /// <summary>
        /// For example, userId 12 with an empty ModuleCode gives
        /// "api/Permission/UserPerms?Id=12&amp;ModuleCode=".
        /// </summary>
        public string DataLink => $"api/Permission/UserPerms?Id={userId}&ModuleCode={ModuleCode}";
        public string ModuleCode { get; set; } = string.Empty;

        public IEnumerable<ClaimTypeDto> ClaimTypes
        {
            get
            {
                if (!ShowAllClaimTypes)
                {
                    // With six types, only the first four are returned while collapsed.
                    return ClaimsSummary.Types.Take(4);
                }
                IEnumerable<ClaimTypeDto> v = ClaimsSummary.Types;
                return v;
            }
        }
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);

            // At this point ModuleCode still holds its initial empty string, so the first summary
            // is requested with it until SetModule runs.
            ClaimsSummary = await permissionService.GetUserClaimsSummary(userId, ModuleCode);
        }

        public async Task SetModule(string SelModuleCode)
        {
            // ModuleCode is set before the fetch, so DataLink and later bulk calls use the new
            // module; the grid is not searched again here.
            ModuleCode = SelModuleCode;
            ClaimsSummary = await permissionService.GetUserClaimsSummary(userId, ModuleCode);
        }

        public async Task Enter(string v)
        {
            // The stored string is reused by AddAllClaims and RemoveAllClaims when they search the
            // grid again; null is sent as "".
            PaginationParams.SearchString = v;
            if (Grid != null)
            {
                await Grid.Search(PaginationParams.SearchString ?? string.Empty);
            }
        }
        public async Task HasAllPermsChanged(bool value)
        {
            // Every type's flag is updated locally, then one bulk call follows with no claim type
            // id, covering the whole module.
            ClaimsSummary.HasAllPerms = value;

            foreach (var type in ClaimsSummary.Types)
            {
                type.HasPerm = value;
            }

            if (value)
            {
                await AddAllClaims();
            }
            else
            {
                await RemoveAllClaims();
            }
        }
        public async Task ClaimTypePermChanged(bool value, ClaimTypeDto claimTypeDto)
        {
            claimTypeDto.HasPerm = value;

            if (value == true)
            {
                // Passing the type id limits the bulk add or remove to that claim type.
                await AddAllClaims(claimTypeDto.Id);
            }
            else
            {
                await RemoveAllClaims(claimTypeDto.Id);
            }
        }

        /// <summary>
        /// A null ClaimTypeId covers the whole module. The grid search is skipped while Grid is
        /// still null.
        /// </summary>
        public async Task AddAllClaims(byte? ClaimTypeId = null)
        {
            await permissionService.AddAllPermsToUser(userId, ModuleCode, ClaimTypeId);

            if (Grid != null)
            {
                await Grid.Search(PaginationParams.SearchString ?? "");
            }
        }

        public async Task RemoveAllClaims(byte? ClaimTypeId = null)
        {
            await permissionService.RemoveAllPermsFromUser(userId, ModuleCode, ClaimTypeId);

            if (Grid != null)
            {
                await Grid.Search(PaginationParams.SearchString ?? "");
            }
        }

        public async Task ClaimCheckClicked(ClaimDto claimDto)
        {
            // Flips the claim's flag and then grants or revokes that one claim; the flag is
            // already changed if the call throws.
            if (!claimDto.HasPerm)
            {

                claimDto.HasPerm = true;
                await permissionService.AddPermToUser(userId, claimDto.Id);
            }

            else
            {
                claimDto.HasPerm = false;
                await permissionService.RemovePermFromUser(userId, claimDto.Id);
            }


        }


        public async Task ScreenEnterClicked(ScreenDto screenDto)
        {
            // A screen that has all permissions is removed and its claims' flags cleared;
            // otherwise the screen is added and every claim's flag set.
            if (screenDto.HasAllPerms)
            {
                screenDto.HasAllPerms = false;
                screenDto.Claims.ForEach(v => v.HasPerm = false);
                RemoveScreenFromUserRequestDto requestDto = new RemoveScreenFromUserRequestDto()
                {
                    userId = userId,
                    ScreenCode = screenDto.ScreenCode
                };
                await ScreenService.RemoveScreenFromUser(requestDto);
            }
            else
            {
                screenDto.HasAllPerms = true;
                screenDto.Claims.ForEach(v => v.HasPerm = true);
                AddScreenToUserRequestDto requestDto = new AddScreenToUserRequestDto()
                {
                    UserId = userId,
                    ScreenCode = screenDto.ScreenCode
                };
                await ScreenService.AddScreenToUser(requestDto);
            }
        }
    }
}
