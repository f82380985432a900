/*
 * Checks whether a barcode is known and fetches the invoice for it, both through the PosA4Recipt
 * routes. The invoice comes back as a single string.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosInvoiceLookupService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosInvoiceLookupService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        /// <summary>
        /// The barcode is appended to the query unescaped, the same way GetInvoice below does it.
        /// </summary>
        public  async Task<bool> CheckBarcode(string Barcode)
        {
            return await httpClientHelper.Get<bool>($"api/PosA4Recipt/CheckBarcode?Barcode=" + Barcode, true);
        }
        public async Task<string> GetInvoice(string Barcode)
        {
            return await httpClientHelper.Get<string>($"api/PosA4Recipt/PosA4Recipt?Barcode=" + Barcode, true);
        }
    }
}
