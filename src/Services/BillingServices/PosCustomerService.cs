/*
 * Wraps the server's customer endpoints for billing: name uniqueness, lookup, adding points,
 * adding and updating customers. The three write calls share one pattern: send the view, and when
 * the server returns a customer, pass it to BillingHelperMethods.UpdateCustomers before returning
 * it. A null response skips that step and is returned unchanged to the caller.
 */
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;

namespace GaldaTra.Common.Services.BillingServices
{
    public class PosCustomerService(HttpClientHelper httpClientHelper, BillingHelperMethods billingHelper)
    {
        private readonly HttpClientHelper httpClientHelper = httpClientHelper;
        private readonly BillingHelperMethods _billingHelper = billingHelper;

        /// <summary>
        /// Both arguments travel in the URL path; the server's bool answer is returned as is.
        /// </summary>
        public async Task<bool> UniqueCustomerName(int Id, string CustomerName)
        {
            return await httpClientHelper.Get<bool>($"api/PosCustomer/UniqueCustomerName/{Id}/{CustomerName}");
        }

        public async Task<PosCustomerView?> CustomerDetails(string Information)
        {
            return await httpClientHelper.Get<PosCustomerView?>("api/PosCustomer/Customer/" + Information);
        }

        public async Task<PosCustomerView?> AddCustomerPoints(PosCustomerPtsView PosCustomerPts)
        {
            // Unlike the other writes, this sends a PosCustomerPtsView but still receives a full
            // PosCustomerView to hand to UpdateCustomers.
            var response = await httpClientHelper.Add<PosCustomerView?, PosCustomerPtsView>("api/PosCustomer/AddCustomerPoints", PosCustomerPts);
            if (response != null)
            {
                await _billingHelper.UpdateCustomers(response);
            }
            return response;
        }

        public async Task<PosCustomerView?> AddCustomer(PosCustomerView PosCustomer)
        {
            var response = await httpClientHelper.Add<PosCustomerView?, PosCustomerView>("api/PosCustomer/AddCustomer", PosCustomer);
            if (response != null)
            {
                await _billingHelper.UpdateCustomers(response);
            }
            return response;
        }

        public async Task<PosCustomerView?> UpdateCustomerDetails(PosCustomerView PosCustomer)
        {
            var response = await httpClientHelper.Add<PosCustomerView?, PosCustomerView>("api/PosCustomer/UpdateCustomerDetails", PosCustomer);
            if (response != null)
            {
                await _billingHelper.UpdateCustomers(response);
            }
            return response;
        }
    }
}
