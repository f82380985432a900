/*
 * Manages the modules assigned to the role whose Id is passed in. Data reloads only when Id
 * differs from the last loaded value, which lets later renders keep the list as edited here.
 * Adding modules posts the selected module codes, appends the returned records to the grid list,
 * then refreshes the list of unassigned modules. Toggling a module calls activate or deactivate
 * based on its Active flag. User messages come from the cascaded langDict.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace EldeLin.Blazor.Shared.Pages.Role_Pages
{
    public class RoleModulesbase : ComponentBase
    {
        [CascadingParameter(Name = "langDict")]
        public Dictionary<string, string> langDict { get; set; }
        [Inject]
        public ModuleService moduleService { get; set; }
        [Inject]
        public IToastService toastService { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Parameter]
        public int Id { get; set; }
        public List<RoleModuleDto> roleModules { get; set; }
        public bool AddModule { get; set; }
        public string AddModuleErrorMessage { get; set; } = string.Empty;
        public List<NonRoleModuleView> NonRoleModules { get; set; } = new List<NonRoleModuleView>();
        public List<NonRoleModuleView> SelectedNonRoleModules { get; set; } = new List<NonRoleModuleView>();
        public SfGrid<RoleModuleDto> Grid { get; set; } = new SfGrid<RoleModuleDto>();
        /// <summary>
        /// The last Id that was loaded; because it starts at 0, a first parameter set with Id 0
        /// matches it and nothing is loaded.
        /// </summary>
        public int PrevId { get; set; } = 0;
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // A parent re-render with the same Id returns here, so modules added in this page
                // are not replaced by a fresh fetch.
                if (PrevId == Id)
                {
                    return;
                }
                PrevId = Id;
                roleModules = await moduleService.GetRoleModules(Id);
                var nonroleModules = (await moduleService.GetAllNonRoleModules(Id)).ToList();
                NonRoleModules = nonroleModules;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task ConfirmAddition()
        {
            try
            {
                // An empty selection throws with a localized message; the outer catch puts it in
                // AddModuleErrorMessage, so no request is sent and the dialog can show the error.
                if (SelectedNonRoleModules == null || SelectedNonRoleModules.Count == 0)
                {
                    throw new Exception(langDict.GetValueOrDefault("No Module Has Been Selected"));
                }
                var SelectedModules = new UpdateRoleModuleRequestDto
                {
                    RoleId = Id,
                    ModuleCodes = SelectedNonRoleModules.Select(v => v.ModuleCode).ToList(),
                };
                var Addition = await moduleService.AddRoleModule(SelectedModules);
                // Only the records returned by the service are appended, instead of fetching the
                // whole role module list again.
                roleModules.AddRange(Addition);
                // A failing grid refresh is ignored, so the dialog still closes, the lists are
                // reset and the success toast is shown.
                try
                {
                    await Grid.Refresh();
                }
                catch (Exception ex)
                {

                }

                AddModule = false;
                // Fetched again so the modules just added no longer appear as choices.
                NonRoleModules = (await moduleService.GetAllNonRoleModules(Id)).ToList();
                SelectedNonRoleModules = new List<NonRoleModuleView>();
                toastService.ShowSuccess(langDict.GetValueOrDefault("Changes has been Saved Successfully"));
            }
            catch (Exception ex)
            {
                AddModuleErrorMessage = ex.Message;
            }

        }
        public void HandleAddModule()
        {
            // When there are no unassigned modules left, a warning is shown and the add dialog
            // stays closed.
            if (NonRoleModules == null || NonRoleModules.Count() == 0)
            {
                toastService.ShowWarning(langDict.GetValueOrDefault("All Modules have been Assigned"));
                return;
            }
            AddModuleErrorMessage = string.Empty;
            AddModule = true;
        }
        /// <summary>
        /// Reads Active as the state to apply: false calls deactivate and true calls activate; the
        /// record itself is not changed here.
        /// </summary>
        public async Task ToggleModule(RoleModuleDto roleModuleDto)
        {
            var request = new UpdateRoleModuleRequestDto()
            {
                RoleId = roleModuleDto.RoleId,
                ModuleCode = roleModuleDto.ModuleCode
            };
            if (!roleModuleDto.Active)
            {
                await moduleService.DeactivateRoleModule(request);
            }
            else
            {
                await moduleService.ActivateRoleModule(request);
            }
            toastService.ShowSuccess(langDict.GetValueOrDefault("Changes has been Saved Successfully"));
        }
    }
}
