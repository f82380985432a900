/*
 * Code-behind for SystemPolicies: on initialization it awaits the injected SharedAuthService's
 * GetUserDefaultLocation and stores the result in UserLocation.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Pages.Administration.Settings
{
    public partial class SystemPolicies
    {
        [Inject]
        public Services.AuthproviderServices.SharedAuthService SharedAuthService { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        protected override async Task OnInitializedAsync()
        {
            UserLocation = await SharedAuthService.GetUserDefaultLocation();
        }
        /// <summary>
        /// Starts as a new empty instance so it is non-null until OnInitializedAsync assigns the
        /// awaited result.
        /// </summary>
        public UserLocationAccessView UserLocation { get; set; } = new UserLocationAccessView();
    }
}
