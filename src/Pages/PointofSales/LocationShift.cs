/*
 * Finds or starts a point-of-sale shift, then renders Shift for it. Initialization loads
 * translations, the user's default location access and the shop locations. A nonzero route Id
 * renders that shift at once. Without one, the page asks PosShiftService for the current shift,
 * and if none comes back it shows a confirmation dialog whose confirm action calls StartShift.
 * StartShift depends on ADD, which is written from the Perm permission dictionary during render,
 * and on the default location being one of the shop locations.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Services.POSServices;
using Blazored.Toast.Services;
using GaldaTra.Common.Services.Settings;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Route("/BO/Shifts/{Id:int}")]
    [Route("/BO/Shifts/LocationShift")]
    [Layout(typeof(MainLayout))]
    public class LocationShift : ComponentBase
    {
        /// <summary>
        /// Zero when the page is reached through "/BO/Shifts/LocationShift", which has no Id
        /// segment, and that zero triggers the shift lookup.
        /// </summary>
        [Parameter] public int Id { get; set; }

        [Inject] public PosShiftService PosShiftService { get; set; }

        [Inject] public NavigationManager Navigation { get; set; }

        public int ScreenCode { get; set; } = 267;
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public UserLocationAccessService UserLocationAccessService { get; set; } = null!;


        /// <summary>
        /// Set true before the shift lookup and bound two-way to the spinner dialog.
        /// </summary>
        public bool ShowSpinnerDialogBox { get; set; }
        /// <summary>
        /// Once true, Shift is rendered with Id, and the spinner branch's condition becomes false.
        /// </summary>
        public bool IsShiftRender { get; set; }
        /// <summary>
        /// Set only when the lookup returns null. It drives both the start dialog and the spinner.
        /// </summary>
        public bool ShowShiftStartdialogBox { get; set; }
        public bool ShowWarning { get; set; }
        public ShiftView posShift { get; set; } = new ShiftView();
        public UserLocationAccessView userLocationAccessView { get; set; } = new UserLocationAccessView();
        [Inject] public IToastService toastService { get; set; }
        [Inject] public LocationsService LocationService { get; set; }
        public List<LocationViewModel> locationDtos { get; set; } = new List<LocationViewModel>();

        /// <summary>
        /// Mirrors whether the permission dictionary has an "ADD" key. It is false until Perm has
        /// rendered its child content at least once.
        /// </summary>
        public bool ADD { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            var locationAccess = await UserLocationAccessService.GetUserLocations(false);
            // Takes the first location marked IsDefault. If none exists it falls back to a new
            // view, so StartShift's location check never reads null.
            userLocationAccessView = locationAccess.ToList().FirstOrDefault(v => v.IsDefault) ?? new();
            locationDtos = (await LocationService.ReturnShopLocations()).ToList();
            if (Id == 0)
            {
                ShowSpinnerDialogBox = true;
                posShift = await PosShiftService.GetShifts();
                // A null result means no active shift: the spinner is hidden, the dialog is shown,
                // and the method returns with IsShiftRender still false.
                if (posShift == null)
                {
                    ShowSpinnerDialogBox = false;
                    ShowShiftStartdialogBox = true;
                    return;
                }

                // Copies the found shift's Id so Shift receives it. For example, a lookup
                // returning shift 42 renders Shift with Id 42.
                Id = posShift.Id;
            }
            IsShiftRender = true;
        }
        public async Task StartShift()
        {
            // The permission check runs before the location check. These warnings look up their
            // keys without passing ScreenCode, unlike the render-time lookups.
            if (!ADD) { toastService.ShowWarning(dictionaryService.GetDictionaryValue("Not Enough Permission Found to Create a shift for Point of Sale")); return; }
            // For example, with default LocationId 5 and shop locations {3, 5}, a shift is
            // created; with only {3}, the warning is shown instead.
            if (locationDtos.Any(v => v.Id == userLocationAccessView.LocationId))
            {
                // Setting Id and IsShiftRender makes the next render show Shift.
                // ShowShiftStartdialogBox is left unchanged here.
                posShift = await PosShiftService.CreateShift();
                Id = posShift.Id;
                IsShiftRender = true;
            }
            else
            {
                toastService.ShowWarning(dictionaryService.GetDictionaryValue("Point of Sale Shift Can Only Be Opened In Sales Shop")); return;
            }
        }

        /// <summary>
        /// Navigates to the root without a full page reload.
        /// </summary>
        public void Cancel()
        {
            Navigation.NavigateTo("/", forceLoad: false);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "UNZIR");
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content =>
            {
                // Recomputed every time Perm renders this content, so StartShift sees the value
                // from the latest render.
                ADD = perms.ContainsKey("ADD");
                if (ShowShiftStartdialogBox)
                {
                    content.OpenComponent<PosDialogBox>(5);
                    content.AddComponentParameter(6, "HeaderText", dictionaryService.GetDictionaryValue("Confirmation", ScreenCode));
                    content.AddComponentParameter(7, "IconClass", "fa-solid fa-check-circle");
                    content.AddComponentParameter(8, "Message", dictionaryService.GetDictionaryValue("No active shift found! Would you like to start a new shift?", ScreenCode));
                    // Created with this component as receiver, so Blazor re-renders the page after
                    // StartShift or Cancel completes.
                    content.AddComponentParameter(9, "OnClickAction", EventCallback.Factory.Create(this, StartShift));
                    content.AddComponentParameter(10, "OnCancelAction", EventCallback.Factory.Create(this, Cancel));
                    content.AddComponentParameter(11, "IconColor", "green");
                    content.AddComponentParameter(12, "IsVisible", ShowShiftStartdialogBox);
                    // Two-way binding: when the dialog closes itself it writes false back into
                    // ShowShiftStartdialogBox.
                    content.AddComponentParameter(13, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowShiftStartdialogBox = value));
                    content.CloseComponent();
                }
                if (IsShiftRender)
                {
                    content.OpenComponent<Shift>(14);
                    content.AddComponentParameter(15, "Id", Id);
                    content.CloseComponent();
                }
                // The spinner shows only while no shift is rendered and the start dialog flag is
                // set. Its visibility is bound to ShowSpinnerDialogBox, which the failed lookup
                // path has already set to false.
                if (!IsShiftRender && ShowShiftStartdialogBox)
                {
                    content.OpenComponent<SpinnerDialogBox>(16);
                    content.AddComponentParameter(17, "Message", dictionaryService.GetDictionaryValue("Initiating And Retrieving The Shift Record", ScreenCode));
                    content.AddComponentParameter(18, "ShowSpinner", ShowSpinnerDialogBox);
                    content.AddComponentParameter(19, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => ShowSpinnerDialogBox = value));
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
