/*
 * Wraps the currency endpoints of the web API. It reads company, master and partner currencies and
 * adds, updates and deletes currency records. Every shown call goes through the injected
 * HttpClientHelper, which returns the deserialized result. Methods keep no state between calls, so
 * they can be used in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Services.General
{
    public class CurrencyService
    {
        private readonly HttpClient _httpClient;
        private readonly HttpClientHelper _httpClientHelper;

        public CurrencyService(HttpClient httpClient, HttpClientHelper httpClientHelper)
        {
            _httpClient = httpClient;
            _httpClientHelper = httpClientHelper;
        }
        public async Task<System.Collections.ObjectModel.ObservableCollection<Currencies>> GetCurrencies()
        {
            // The result is an ObservableCollection, which raises change notifications when items
            // are later added to or removed from it.
            return await _httpClientHelper.Get<System.Collections.ObjectModel.ObservableCollection<Currencies>>("api/Currency",true);
        }
        public async Task<List<MasterCurrency>> GetMasterCurrencies()
        {
            return await _httpClientHelper.Get<List<MasterCurrency>>("api/Currency/Master", true);
        }

        public async Task<IEnumerable<CurrencyMasterView>> GetAllMasterCurrencies()
        {
            return await _httpClientHelper.Get<IEnumerable<CurrencyMasterView>>("api/Currency/AllMasterCurrencies", true);
        }

        public async Task<Currencies> GetCurrency(int id)
        {
            return await _httpClientHelper.Get<Currencies>($"api/Currency/{id}", true);

        }
        public async Task<Currencies> AddCurrency(Currencies currencies)
        {
            return await _httpClientHelper.Add<Currencies, Currencies>("/api/Currency", currencies, true);
        }


        public async Task<Currencies> UpdateCurrency(Currencies currencies)
        {
            // The route id is read from currencies.Id, so the object must already carry the id of
            // the record being changed. A null argument throws before any request is built.
            return await _httpClientHelper.Update<Currencies, Currencies>("/api/Currency/" + currencies.Id.ToString(), currencies, true);

        }

        public async Task<bool> DeleteCurrency(int id)
        {
            return await _httpClientHelper.Delete<bool>($"api/Currency/{id}", true);

        }

        public async Task<IEnumerable<Currencies>> GetAllCurrencies(byte? CompanyId)
        {
            // When CompanyId is null, interpolation writes nothing, so the query ends in
            // "CompanyId=" with an empty value. With CompanyId 2 it reads "CompanyId=2".
            return await _httpClientHelper.Get<IEnumerable<Currencies>>($"api/Currency/GetAllCurrenciesBasedOnCompany?CompanyId={CompanyId}", true);
        }

        public async Task<Currencies> AddCurrencyWOCompany(Currencies currencies)
        {

            return await _httpClientHelper.Add<Currencies, Currencies>("api/Currency/AddCurrencyWOCompany", currencies, true);
        }

        public async Task<bool> CurrencyHasTransactions(byte Id)
        {
            // The id here is a byte, while GetCurrency and DeleteCurrency take an int.
            return await _httpClientHelper.Get<bool>($"api/Currency/CurrencyHasTransactions/{Id}", true);
        }


        public async Task<List<Currencies>> GetPartnerCurrencies(int? PartnerId)
        {
            // A null PartnerId likewise leaves the PartnerId query value empty.
            return await _httpClientHelper.Get<List<Currencies>>($"api/Currency/AllPartnerCurrencies?PartnerId={PartnerId}", true);
        }


    }
}
