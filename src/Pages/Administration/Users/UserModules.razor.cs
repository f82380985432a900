/*
 * Code-behind for a user's module panel, which lists assigned modules, toggles a module's active
 * state and assigns new modules. OnInitializedAsync loads translations and the panel permissions
 * for "USRM". OnParametersSetAsync loads both the assigned modules and the unassigned candidates,
 * but only when userId changes. HandleAddClicked opens the add state from the cached candidates.
 * HandleAddConfirmed sends all selected codes in one request, appends the returned rows, refreshes
 * the grid and refetches candidates.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.UIComponents.Tables;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Users
{
    public class UserModulesBase : ComponentBase
    {
        [Parameter]
        public int userId { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public ModuleService moduleService { get; set; }
        [Inject]
        public AuthService authService { get; set; }
        [Inject]
        public IToastService toastService { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        public int ScreenCode { get; set; } = 8;
        public List<UserModuleDto> userModuleDtos { get; set; }

        /// <summary>
        /// Fetched once at initialization; it is not refetched when userId changes.
        /// </summary>
        public Dictionary<string, string> Perms { get; set; } = new();
        public bool AddModule { get; set; }

        /// <summary>
        /// Starts at 0, so a userId of 0 never loads. If userId goes 5, 5, 7, the second 5 is
        /// skipped and 7 reloads.
        /// </summary>
        public int PrevId { get; set; }

        public List<NonUserModuleView> NonUserRoleModules { get; set; } = new();
        public List<NonUserModuleView> SelectedNonUserRoleModules { get; set; } = new();

        public SfGrid<UserModuleDto> Grid { get; set; } = new();
        public string AddModuleErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Looks up a key in this panel's dictionary, keyed by ScreenCode.
        /// </summary>
        public string Translate(string key) => dictionaryService.GetDictionaryValue(key, ScreenCode);

        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);

            Perms = await authService.GetUserScreenPerms("USRM");
        }
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                if (userId == PrevId)
                {
                    return;
                }

                PrevId = userId;

                userModuleDtos = await moduleService.GetUserModules(userId);

                var modules = await moduleService.GetAllNonUserModules(userId);

                NonUserRoleModules = modules;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task HandleToggleSwitch(UserModuleDto userModuleDto)
        {
            UpdateUserModulesRequestDto userModulesRequestDto = new UpdateUserModulesRequestDto()
            {
                userId = userId,
                moduleCode = userModuleDto.ModuleCode

            };
            // The branch follows the row's current Active value: false deactivates and true
            // activates. The success toast shows only if that call returns without throwing.
            if (!userModuleDto.Active)
            {


                await moduleService.DeactivateUserModule(userModulesRequestDto);
            }

            else
            {

                await moduleService.ActivateUserModule(userModulesRequestDto);
            }

            toastService.ShowSuccess(Translate("Changes has been Saved Successfully"));
        }
        public void HandleAddClicked()
        {
            // Uses the candidate list cached at parameter set or after the last confirm instead of
            // refetching. The selection is not reset here, so an earlier choice stays until a
            // confirm succeeds.
            if (NonUserRoleModules == null || NonUserRoleModules.Count == 0)
            {
                toastService.ShowWarning(Translate("All Modules has been Assigned"));
                return;
            }


            AddModuleErrorMessage = string.Empty;

            AddModule = true;
        }

        public async Task HandleAddConfirmed()
        {
            try
            {
                if (SelectedNonUserRoleModules == null || SelectedNonUserRoleModules.Count == 0)
                {
                    throw new Exception(Translate("No Module Has Been Selected"));
                }

                // One request carries every selected code, e.g. selecting modules A and B gives
                // moduleCodes ["A", "B"].
                UpdateUserModulesRequestDto userModulesRequestDto = new UpdateUserModulesRequestDto()
                {
                    userId = userId,
                    moduleCodes = SelectedNonUserRoleModules.Select(v => v.ModuleCode).ToList()
                };
                var modules = await moduleService.AddModuleToUser(userModulesRequestDto);

                // Appends the returned rows instead of reloading, which needs userModuleDtos to
                // have been loaded by OnParametersSetAsync.
                userModuleDtos.AddRange(modules);
                // Any exception from Grid.Refresh is discarded, so the candidate refetch, reset
                // and success toast still run.
                try
                {
                    await Grid.Refresh();
                }
                catch (Exception)
                {

                }


                // Refetching makes the modules just added drop out of the next add.
                NonUserRoleModules = await moduleService.GetAllNonUserModules(userId);

                SelectedNonUserRoleModules = new List<NonUserModuleView>();

                AddModule = false;
                toastService.ShowSuccess(Translate("Changes has been Saved Successfully"));
            }
            catch (Exception ex)
            {
                AddModuleErrorMessage = ex.Message;
            }
        }
    }
}
