/*
 * Shows shop locations limited to those the current user may access, and opens a location's
 * profile page when a row is double-clicked. On initialization it loads all shop locations, then
 * the user's location access entries, and keeps only the locations whose Id appears among those
 * entries. It then loads screen dictionary 29 into OPDictionary.
 */
#nullable disable
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/PosProfile")]
    public partial class PosLocations : ComponentBase
    {

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        public LocationsService LocationService { get; set; }
        public List<LocationViewModel> locationDtos { get; set; } = new();
        public Dictionary<string, string> OPDictionary { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        public List<UserLocationAccessView> UserLocations { get; set; } = new();
        public bool IsItOffice { get; set; }
        [Inject]
        public UserLocationAccessService UserLocationAccessService   { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }

        public SfGrid<LocationViewModel> LocationGrid { get; set; } = new SfGrid<LocationViewModel>();

        protected override async Task OnInitializedAsync()
        {
            locationDtos = (await LocationService.ReturnShopLocations()).ToList();
            UserLocations = (await UserLocationAccessService.GetUserLocations(true)).ToList();
            // A location stays if any access entry has the same Id, so duplicate entries do not
            // duplicate it; for example, locations 1, 2, 3 with access 2, 5 leave only location 2.
            locationDtos = locationDtos.Where(item => UserLocations.Any(v => v.LocationId == item.Id)).ToList();
            OPDictionary = await DictionaryService.GetScreenDictionaryAsync(29);
        }
        public bool Render { get; set; } = false;
        public bool IsShop { get; set; }
        public void OnDblClick(RecordDoubleClickEventArgs<LocationViewModel> args)
        {
            // Appends the row's Id to this page's route, so Id 7 gives /BO/PosProfile/7.
            NavigationManager.NavigateTo($"/BO/PosProfile/{args.RowData.Id}");
        }

    }
}
