/*
 * Fetches one ISO currency record by its code, putting the escaped code into the request path.
 */
using System;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class ISOCurrenciesService
    {
        private readonly HttpClientHelper httpClientHelper;

        public ISOCurrenciesService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<IsocurrencyView> GetISOCurrency(string CurrencyCode)
        {
            // Escaping keeps the code a single path segment; for example, a space becomes %20 and
            // a '/' becomes %2F instead of starting a new segment.
            var encodedCurrencyCode = Uri.EscapeDataString(CurrencyCode);
            return await httpClientHelper.Get<IsocurrencyView>("api/PosISOCurrency/GetISOCurrency/" + encodedCurrencyCode, true);
        }
    }
}
