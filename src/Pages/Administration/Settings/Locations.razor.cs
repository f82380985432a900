/*
 * Gives the Locations component an injected HttpClient and marks it as requiring authorization.
 */
using System.Net.Http;

namespace GaldaTra.Common.Pages.Administration.Settings
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public partial class Locations
    {
        /// <summary>
        /// Set by the component's dependency injection, not by this code.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        HttpClient Http { get; set; }
    }
}
