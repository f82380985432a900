/*
 * Client for the customer endpoints: single and full-list reads, add, delete and update. Each call
 * is forwarded to the shared HttpClientHelper, with the customer id in the route where one is
 * needed. Add and delete return response types that differ from the CustomerDto sent, so callers
 * read the outcome from those objects.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Partners;

namespace GaldaTra.Common.Services.General
{
    public class CustomerService
    {
        private readonly HttpClientHelper _httpClientHelper;

        public CustomerService(HttpClientHelper httpClientHelper)
        {
            _httpClientHelper = httpClientHelper;
        }

        public async Task<CustomerDto> GetCustomer(int id)
        {
            return await _httpClientHelper.Get<CustomerDto>($"/api/Customer/{id}",true);
        }

        public async Task<IEnumerable<CustomerDto>> GetCustomers()
        {
            return await _httpClientHelper.Get<IEnumerable<CustomerDto>>("/api/Customer/GetAllCustomers",true);
        }

        public async Task<CustomerAddResponse> AddCustomer(CustomerDto customer)
        {
            // The payload is a CustomerDto, but the reply is deserialized as a
            // CustomerAddResponse.
            return await _httpClientHelper.Add<CustomerAddResponse, CustomerDto>("api/Customer", customer, true);
        }

        public async Task<CustomerActionResponseView> DeleteCustomer(int id)
        {
            return await _httpClientHelper.Delete<CustomerActionResponseView>($"/api/Customer/{id}",true);
        }

        public async Task<CustomerDto>? UpdateCustomer(CustomerDto customer)
        {
            // The route id comes from customer.Id, so the DTO must already hold the id of the
            // record to change.
            return await _httpClientHelper.Update<CustomerDto, CustomerDto>($"/api/Customer/{customer.Id}", customer, true);
        }
    }
}
