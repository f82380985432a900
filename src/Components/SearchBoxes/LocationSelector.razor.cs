/*
 * Code-behind for a location dropdown. It loads the locations the current user may access, puts an
 * "all locations" entry with id 0 at the top and reports the chosen id to the parent through the
 * LocationId/LocationIdChanged pair. The list is fetched again from UserLocationAccessService on
 * every parameter set. A selection sets IsChangesHappend and sends the new id, with a null
 * selection sent as 0.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Blazor.Shared.Services;

namespace GaldaTra.Common.Components.SearchBoxes
{
    public partial class LocationSelector : ComponentBase
    {
        [Inject] public UserLocationAccessService UserLocationAccessService { get; set; }
        [Inject] public LanguageHelper _LanguageHelper { get; set; }
        public bool IsChangesHappend { get; set; } = false;



        private short? _value;

        [Parameter]
        public short? LocationId
        {
            // An unset value reads as 0. If _value is null and 0 is assigned, the comparison below
            // sees 0 == 0, so _value stays null.
            get => _value ?? 0;
            set
            {
                if (LocationId != value)
                {
                    _value = value;
                }
            }
        }

        [Parameter]
        public EventCallback<short?> LocationIdChanged { get; set; }

        [Parameter]
        public EventCallback<short?> Locationrefresh { get; set; }

        public List<UserLocationAccessView> UserLocations { get; set; } = new List<UserLocationAccessView>();

        protected override async Task OnParametersSetAsync()
        {
            // The list is rebuilt on every parameter set, so the service is called each time the
            // parent re-renders this component.
            UserLocations = (await UserLocationAccessService.GetUserLocations(true)).ToList();
            // Id 0 is reserved for the "all" entry, and its label follows the RTL setting.
            UserLocations.Insert(0, new UserLocationAccessView()
            {
                LocationId = 0,
                LocationName = _LanguageHelper.IsRTL ? "كل الموقع" : "All Location"
            });
            LocationId = LocationId ?? 0;
        }

        public async Task ChangesInLocation(ChangeEventArgs<short?, UserLocationAccessView> args)
        {
            IsChangesHappend = true;
            // A cleared selection reaches the parent as 0, which matches the "all" entry.
            await LocationIdChanged.InvokeAsync(args.Value ?? 0);
        }
    }
}
