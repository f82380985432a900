/*
 * Code-behind for a user's location-access panel. It lists the user's assigned locations in the
 * active company, lets an admin add unassigned locations, and lets them remove an assigned one.
 * OnInitializedAsync loads the screen's translations, and OnParametersSetAsync loads the list.
 * HandleAddClicked fetches candidates and opens the add state. HandleAddConfirmed saves the
 * selection and reloads the list, and HandleDeleteClicked deletes one row.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Users
{
    public class UserLocationsBase : ComponentBase
    {
        [Parameter]
        public int userId { get; set; }

        [Inject]
        public UserLocationAccessService locService { get; set; }

        [Inject]
        public SharedAuthService sharedAuthService { get; set; }

        [Inject]
        public LocationsService locationsService { get; set; }

        [Inject]
        public DictionaryService dictionaryService { get; set; }

        [Inject]
        public IToastService _ToastService { get; set; }

        /// <summary>
        /// Screen code 8 is the key for every dictionary lookup on this panel; the module and
        /// permission panels use the same code.
        /// </summary>
        public int ScreenCode { get; set; } = 8;

        public List<UserLocationAccessView> Locations { get; set; } = new List<UserLocationAccessView>();


        public List<LocationsView> NonUserLocations { get; set; } = new List<LocationsView>();
        public List<LocationsView> SelectedNonUserLocations { get; set; } = new List<LocationsView>();

        /// <summary>
        /// Set true by HandleAddClicked and set false only after HandleAddConfirmed succeeds, so a
        /// failed save leaves the add state open with AddModuleErrorMessage filled.
        /// </summary>
        public bool Addlocation { get; set; }
        public string AddModuleErrorMessage { get; set; } = string.Empty;


        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {

                // Runs on every parameter set, so a new userId reloads the list.
                var locs = await locService.GetLocationsByUserId(userId);
                // Keeps only rows whose CompanyId matches the active company, then sorts on the
                // bool IsDefault descending so default rows come first; e.g. [B(false), A(true)]
                // becomes [A, B], and the stable sort keeps service order among equals.
                Locations = locs.Where(l => l.CompanyId == sharedAuthService.ActiveCompany.Id).OrderByDescending(l => l.IsDefault).ToList();

            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task HandleAddClicked()
        {
            NonUserLocations = (await locService.GetNonUserLocations(userId)).ToList();
            // With no candidates a warning is shown and the method returns before the add state
            // opens or the previous selection is reset.
            if (NonUserLocations == null || !NonUserLocations.Any())
            {
                _ToastService.ShowWarning(dictionaryService.GetDictionaryValue("All Locations have been Assigned", ScreenCode));
                return;
            }


            AddModuleErrorMessage = string.Empty;
            // A fresh selection list keeps choices from a previous open from carrying over.
            SelectedNonUserLocations = new List<LocationsView>();

            Addlocation = true;
        }
        public async Task HandleAddConfirmed()
        {
            try
            {
                if (SelectedNonUserLocations == null || !SelectedNonUserLocations.Any())
                {
                    // Throwing sends the translated message to the catch below, which shows it
                    // through AddModuleErrorMessage rather than a toast.
                    throw new Exception(dictionaryService.GetDictionaryValue("No location has been selected.", ScreenCode));
                }


                // Locations are added one awaited call at a time; if one fails, the earlier ones
                // are already saved, the list is not reloaded and the add state stays open.
                foreach (var loc in SelectedNonUserLocations)
                {
                    UserLocationAccessView user = new UserLocationAccessView()
                    {
                        UserId = userId,
                        LocationId = loc.Id,
                        LocationName = loc.LocationName
                    };
                    await locService.AddUserLocatioin(user);
                }

                // Reloads from the service instead of appending, so new rows get CompanyId and
                // IsDefault and go through the same filter and order.
                var locs = await locService.GetLocationsByUserId(userId);
                Locations = locs.Where(l => l.CompanyId == sharedAuthService.ActiveCompany.Id).OrderByDescending(l => l.IsDefault).ToList();

                Addlocation = false;

                _ToastService.ShowSuccess("Changes have been saved successfully");

            }
            catch (Exception ex)
            {
                AddModuleErrorMessage = ex.Message;
            }
        }


        public async Task HandleDeleteClicked(UserLocationAccessView LocationToDelete)
        {
            await locService.DeleteUserLocatioin(LocationToDelete);

            // Runs only after the delete call returns, so the row leaves the local list without a
            // reload; if the delete throws, the row stays.
            Locations.Remove(LocationToDelete);
        }
    }
}
