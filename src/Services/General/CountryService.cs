/*
 * Thin client for the country endpoints of the web API. Each method builds a relative route and
 * passes it, with any payload, to the injected HttpClientHelper, then returns the object that
 * helper produces. The class holds only that helper, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Services.General
{
    public class CountryService
    {
        private readonly HttpClientHelper _httpClientHelper;

        public CountryService(HttpClientHelper httpClientHelper)
        {
            _httpClientHelper = httpClientHelper;
        }

        public async Task<IEnumerable<CountryView>> GetCountries()
        {
            return await _httpClientHelper.Get<IEnumerable<CountryView>>("api/Country/GetAllContries", true);
        }

        public async Task<CountryView> Add(CountryView CountryView)
        {
            return await _httpClientHelper.Add<CountryView, CountryView>("api/Country/Add", CountryView, true);
        }

        public async Task<object> Delete(byte id)
        {
            // The id is a byte written into the route, so it runs from 0 to 255. Update takes the
            // same id type and builds the same route shape.
            return await _httpClientHelper.Delete<object>($"api/Country/{id}", true);
        }

        public async Task<CountryView> Update(byte id, CountryView CountryView)
        {
            return await _httpClientHelper.Update<CountryView, CountryView>($"api/Country/{id}", CountryView, true);
        }
    }
}
