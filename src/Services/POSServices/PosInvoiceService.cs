/*
 * Asks the server to cancel a user's pending invoices. It makes an Update call with no payload on
 * a route that carries the user id, and returns nothing.
 */
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosInvoiceService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosInvoiceService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        public async Task CancelInvoice(int UserId)
        {
            await httpClientHelper.Update($"api/PosInvoices/CancelPendingInvoices/{UserId}", true);
        }
    }
}
