/*
 * Loads the sales summary screen's translation table once on initialization and serves text
 * lookups from it through Translate.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Authorization;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Layouts;

namespace GaldaTra.Common.Pages.Reports
{

    [Authorize]
    public partial class SalesSummaryReport
    {
     

        public int ScreenCode { get; set; } = 3411;
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        /// <summary>
        /// Yields null for keys that are absent, and until loading completes the dictionary is
        /// empty, so every lookup returns null.
        /// </summary>
        public string Translate(string key) => PDictionary.GetValueOrDefault(key);   
        protected override async Task OnInitializedAsync()
        {
            var result = await dictionaryService.GetScreenDictionaryAsync(ScreenCode);
            // A null service result becomes an empty dictionary, so Translate stays usable.
            PDictionary = result ?? new Dictionary<string, string>();
        }
    }
}
