/*
 * Reads company currency info, and reads, updates and adds loyalty program settings through
 * HttpClientHelper. Both the update and the add method send a LoyaltyPgrmSettingsView and return
 * the one deserialized from the response. The two differ only in the route they call.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosLoyaltyPgrmService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosLoyaltyPgrmService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<CompanyCurrencyView> GetCompanyCurrrency()
        {
            return await httpClientHelper.Get<CompanyCurrencyView>(
                                       $"api/PosDownloads/CompanyCurrencyInfo", true);
        }
        /// <summary>
        /// Settings come from a fixed route with no id, so a single settings object is read.
        /// </summary>
        public async Task<LoyaltyPgrmSettingsView> GetLoyaltyPgrmSettings()
        {
            return await httpClientHelper.Get<LoyaltyPgrmSettingsView>($"api/PosLoyaltyPgrm/Settings", true);
        }
        public async Task<LoyaltyPgrmSettingsView> UpdateLoyaltyPgrmSettings(LoyaltyPgrmSettingsView RoyaltyPgrm)
        {
            return await httpClientHelper.Update<LoyaltyPgrmSettingsView,LoyaltyPgrmSettingsView>($"api/PosLoyaltyPgrm", RoyaltyPgrm, true);
        }
        /// <summary>
        /// Goes through the helper's Update method, the same as UpdateLoyaltyPgrmSettings, but
        /// sends to the Add route.
        /// </summary>
        public async Task<LoyaltyPgrmSettingsView> AddLoyaltyPgrmSettings(LoyaltyPgrmSettingsView RoyaltyPgrm)
        {
            return await httpClientHelper.Update<LoyaltyPgrmSettingsView,LoyaltyPgrmSettingsView>("api/PosLoyaltyPgrm/Add", RoyaltyPgrm, true);
        }
    }
}
