/*
 * Reads and saves a location's POS profile, its payment types, its currencies and its default
 * opening balance by denomination. Reads are GET calls on fixed routes or on routes ending in an
 * id. Saves send a whole object or list and return what the helper deserializes. Currencies come
 * as two lists: all POS currencies, and those for a specific location. UpdatePosCurrencies sends
 * the chosen CurrencyView list.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosProfileService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosProfileService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        /// <summary>
        /// The location id is concatenated onto the route, so 5 gives api/PosProfile/5.
        /// </summary>
        public async Task<PosProfileView> GetProfile(short LocationId)
        {
            return await httpClientHelper.Get<PosProfileView>(
                                       $"api/PosProfile/"+LocationId, true);
        }
        /// <summary>
        /// Takes no argument, unlike GetProfile; only the route selects which profile comes back.
        /// </summary>
        public async Task<PosProfileView> GetUserLocationProfile()
        {
            return await httpClientHelper.Get<PosProfileView>(
                                       $"api/PosProfile/UserLocation", true);
        }
        public async Task<IEnumerable<PaymentType>> GetPaymentType()
        {
            return await httpClientHelper.Get<IEnumerable<PaymentType>>(
                                       $"api/PosProfile/PaymentTypes", true);
        }
        public async Task<IEnumerable<CurrencyView>> GetAllPosCurrencies()
        {
            return await httpClientHelper.Get<IEnumerable<CurrencyView>>(
                                        $"api/PosCurrency/AllPosCurrencies", true);
        }
           /// <summary>
           /// Denominations are keyed by profile id, the same key that UpdateDefaultOpeningBalance
           /// puts in its route.
           /// </summary>
           public async Task<IEnumerable<PosOpeningBalanceByDenominationView>> GetDefaultOpeningBalance(int ProfileID)
        {
            return await httpClientHelper.Get<IEnumerable<PosOpeningBalanceByDenominationView>>(
                                        $"api/PosCurrency/Denominations/"+ ProfileID, true);
        }
        public async Task<IEnumerable<CurrencyView>> GetSelectedPosCurrencies()
        {
            return await httpClientHelper.Get<IEnumerable<CurrencyView>>(
                                       $"api/PosCurrency/PosCurrenciesOfSpecficLocation", true);
        }
        
        public async Task<PosProfileView> UpdateProfile(PosProfileView posProfileView)
        {
            return await httpClientHelper.Update<PosProfileView,PosProfileView>($"api/PosProfile", posProfileView, true);
        }
        /// <summary>
        /// Sends a List&lt;CurrencyView&gt; but gets back a List&lt;LocationPosCurrencyView&gt;. As
        /// the return types in this class show, the helper's first type argument is the response
        /// type and the second is the payload type.
        /// </summary>
        public async Task<List<LocationPosCurrencyView>> UpdatePosCurrencies(List<CurrencyView> SelectedCurrencies)
        {
            return await httpClientHelper.Update<List<LocationPosCurrencyView>,List<CurrencyView>>($"api/PosDownloads/AddSelectedPosCurrency", SelectedCurrencies, true);
        }
        /// <summary>
        /// The profile id goes in the route and the denomination list is the body. The response is
        /// deserialized as the same view type.
        /// </summary>
        public async Task<IEnumerable<PosOpeningBalanceByDenominationView>> UpdateDefaultOpeningBalance(int ProfileID,IEnumerable<PosOpeningBalanceByDenominationView> OpeningBalanceDenomination)
        {
            return await httpClientHelper.Update<IEnumerable<PosOpeningBalanceByDenominationView>,IEnumerable<PosOpeningBalanceByDenominationView>>
                ($"api/PosCurrency/AddOpeningBalanceDenomination/{ProfileID}",
                                                                                        OpeningBalanceDenomination,true);
        }
    }
}
