/*
 * Loads and saves the invoice design profile through HttpClientHelper. GetDesign takes no key, so
 * a single design is read. UpdateDesignProfile sends the edited design to the UpdateDesign route
 * and returns the helper's deserialized response.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosInvoicedesignerService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosInvoicedesignerService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<PosInvoiceDesignerView> GetDesign()
        {
            return await httpClientHelper.Get<PosInvoiceDesignerView>($"api/PosInvoiceDesigner", true);
        }
        public async Task<PosInvoiceDesignerView> UpdateDesignProfile(PosInvoiceDesignerView NewDesign)
        {
            return await httpClientHelper.Update<PosInvoiceDesignerView,PosInvoiceDesignerView>($"api/PosInvoiceDesigner/UpdateDesign", NewDesign, true);
        }
    }
}
