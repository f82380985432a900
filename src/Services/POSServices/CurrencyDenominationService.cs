/*
 * Reads the company currency and the POS currencies with their denominations, and sends currency
 * changes back, each through one HttpClientHelper call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class CurrencyDenominationService
    {
        private readonly HttpClientHelper httpClientHelper;

        public CurrencyDenominationService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        /// <summary>
        /// Same endpoint and result type as ConcilReportService.GetCompanyCurrrency.
        /// </summary>
        public async Task<CompanyCurrencyView> GetCompanyCurrrency()
        {
            return await httpClientHelper.Get<CompanyCurrencyView>("api/PosDownloads/CompanyCurrencyInfo", true);
        }

        /// <summary>
        /// Sends an update with no body and returns the server's bool result.
        /// </summary>
        public async Task<bool> AddCurrency()
        {
            return await httpClientHelper.Update<bool>("api/PosDownloads/AddPosCurrency", true);
        }

        public async Task<IEnumerable<CurrencyView>> GetPosCurrencies()
        {
            return await httpClientHelper.Get<IEnumerable<CurrencyView>>("api/PosCurrency/AllPosCurrenciesWithDenomination", true);
        }

        /// <summary>
        /// The currency id goes in the query and the edited currency in the body. The server's
        /// version of the currency is returned.
        /// </summary>
        public async Task<CurrencyView> AddorUpdateDenominations(CurrencyView SelectedCurrency, int CurrencyId)
        {
            try
            {   
                return await httpClientHelper.Update<CurrencyView, CurrencyView>($"api/PosCurrency/AddPosCurrenciesWithDenomination?CurrencyId={CurrencyId}", SelectedCurrency, true);
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the original exception with its stack intact, so callers
                // see exactly what the helper raised.
                throw;
            }
        }
    }
}
