/*
 * Loads this report screen's translation table once on initialization and serves text lookups from
 * it, so markup can call Translate both before and after loading finishes.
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
    public partial class PosLiveSalesReport
    {
    

        public int ScreenCode { get; set; } = 3411;
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        /// <summary>
        /// Returns null for any key that is not present, including every key until
        /// OnInitializedAsync has filled the dictionary.
        /// </summary>
        public string Translate(string key) => PDictionary.GetValueOrDefault(key);
        protected override async Task OnInitializedAsync()
        {
            var result = await dictionaryService.GetScreenDictionaryAsync(ScreenCode);
            // Falls back to an empty dictionary so that Translate never sees null.
            PDictionary = result ?? new Dictionary<string, string>();
        }
    }
}
