/*
 * Fetches the translation table for the purchase report screen during component initialization and
 * answers key lookups through Translate.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Authorization;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Reports;
using GaldaTra.Common.Services;
using GaldaTra.Common.Layouts;

namespace GaldaTra.Common.Pages.Reports
{
   

    [Authorize]
    public partial class PurchaseReport
    {
        
        public int ScreenCode { get; set; } = 3409;
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        /// <summary>
        /// Looks up one text, and a missing key yields null rather than an exception.
        /// </summary>
        public string Translate(string key) => PDictionary.GetValueOrDefault(key);   
        protected override async Task OnInitializedAsync()
        {
            // The service result is assigned as it is, replacing the empty dictionary set at
            // construction.
            PDictionary = await dictionaryService.GetScreenDictionaryAsync(ScreenCode);
        }
    }
}
