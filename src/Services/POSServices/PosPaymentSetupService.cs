/*
 * Manages payment setups per location: listing payment types, listing the setups for one location,
 * and adding, updating and deleting a setup. Add and Update send the whole PosPaymentSetupView to
 * the same base route. Delete sends only the two ids, carried in the route.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosPaymentSetupService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosPaymentSetupService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        public async Task<List<PaymentType>> GetPaymentTypes()
        {
            return await httpClientHelper.Get<List<PaymentType>>("api/PosPaymentType", true);
        }

        public async Task<PosPaymentSetupView> AddPayment(PosPaymentSetupView posPaymentSetupView)
        {
            return await httpClientHelper.Add<PosPaymentSetupView, PosPaymentSetupView>("api/PosPaymentType", posPaymentSetupView, true);
        }
        /// <summary>
        /// LocationId is a short placed as the last route segment, so 4 gives api/PosPaymentType/4.
        /// </summary>
        public async Task<IEnumerable<PosPaymentSetupView>> GetPaymentSetups(short LocationId)
        {
            return await httpClientHelper.Get<IEnumerable<PosPaymentSetupView>>($"api/PosPaymentType/{LocationId}", true);
        }
        public async Task<PosPaymentSetupView> UpdatePayment(PosPaymentSetupView posPaymentSetupView)
        {
            return await httpClientHelper.Update<PosPaymentSetupView,PosPaymentSetupView>("api/PosPaymentType", posPaymentSetupView, true);
        }
        /// <summary>
        /// Only PosPaymentTypeId and LocationId are read from the argument; the other fields are
        /// ignored. A type id of 7 and location 2 give api/PosPaymentType/DeleteV2/7/2.
        /// </summary>
        public async Task<PosPaymentSetupView> DeletePayment(PosPaymentSetupView posPaymentSetupView)
        {
            return await httpClientHelper.Delete<PosPaymentSetupView>($"api/PosPaymentType/DeleteV2/{posPaymentSetupView.PosPaymentTypeId}/{posPaymentSetupView.LocationId}", true);
        }
    }
}
