/*
 * Serves the back-office roles page at its route for authorized users only, and loads the
 * signed-in user's default location when the component first initializes.
 */
using EldeLin.Blazor.Shared.Pages.Role_Pages;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Role_Pages
{
    [Authorize]
    [Layout(typeof(Layouts.MainLayout))]
    [Route("/BO/Roles")]
    public partial class RolesPage
    {
        /// <summary>
        /// Starts as an empty view so it is never null before the awaited location lookup replaces
        /// it.
        /// </summary>
        public ViewModels.GeneralViewModels.UserLocationAccessView UserLocation { get; set; } = new();
        protected override async Task OnInitializedAsync()
        {
           UserLocation = await SharedAuthService.GetUserDefaultLocation();
        }
    }
}
