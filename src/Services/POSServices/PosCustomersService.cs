/*
 * Wraps the POS customer endpoints: creating customers, reading and saving a reduced customer view
 * by id or partner id, checking whether contact details are already taken, and listing customers.
 * Each method builds a route, passes it to the injected HttpClientHelper with the flag set to
 * true, and returns whatever the helper deserializes. No state is kept between calls.
 */
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosCustomersService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosCustomersService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<PosCustomerView> AddCustomers(PosCustomerView PosCustomer)
        {
            return await httpClientHelper.Add<PosCustomerView, PosCustomerView>(
                            $"api/PosCustomer/AddCustomer", PosCustomer, true);
        }
        /// <summary>
        /// Goes through the helper's Add method, like AddCustomers, but targets the
        /// UpdateCustomerDetailsMinimal route.
        /// </summary>
        public async Task<PosCustomerMinimalView> UpdateMinimalCustomerDetails(PosCustomerMinimalView PosCustomer)
        {
            return await httpClientHelper.Add<PosCustomerMinimalView, PosCustomerMinimalView>(
                            $"api/PosCustomer/UpdateCustomerDetailsMinimal", PosCustomer, true);
        }
        public async Task<PosCustomerMinimalView> GetMinimalCustomerDetails(int Id)
        {
            return await httpClientHelper.Get<PosCustomerMinimalView>($"api/PosCustomer/GetCustomerDetailsMinimal/{Id}", true);
        }
        public async Task<PosCustomerMinimalView> GetCustomerWithPartnerId(int PartnerId)
        {
            return await httpClientHelper.Get<PosCustomerMinimalView>($"api/PosCustomer/GetCustomerWithPartnerId/{PartnerId}", true);
        }
        /// <summary>
        /// ContactInfo and Email are URL-escaped after a null is turned into empty, so "a b+c" is
        /// sent as "a%20b%2Bc". A null Id interpolates as nothing, which leaves a bare "Id=" at the
        /// end of the query.
        /// </summary>
        public async Task<ResponseDto> CheckIfCustomerExsists(string ContactInfo,string Email = "",int ?Id = null)
        {
            return await httpClientHelper.Get<ResponseDto>($"api/PosCustomer/CheckCustomer?ContactInfo={Uri.EscapeDataString(ContactInfo ?? "")}&Email={Uri.EscapeDataString(Email ?? "")}&Id={Id}", true);
        }
        /// <summary>
        /// Id and CustomerName are placed as route segments without escaping, so the name is sent
        /// exactly as written.
        /// </summary>
        public async Task<bool> UniqueCustomerName(int Id, string CustomerName)
        {
            return await httpClientHelper.Get<bool>($"api/PosCustomer/UniqueCustomerName/{Id}/{CustomerName}", true);
        }
        
        public async Task<IEnumerable<PosCustomerView>> GetCustomers()
        {
            return await httpClientHelper.Get<IEnumerable<PosCustomerView>>(
                            $"api/PosCustomer/Customers", true);
        }
    }
}
