/*
 * Reads the barcode setups and requests print details for barcodes through HttpClientHelper. A
 * failed setup read is re-thrown as a plain Exception that keeps only the message. GetBarcodeZPL
 * sends the print request through the helper's Add method and returns the PrintDetailsDto reply.
 */
using System.Net.Http.Json;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.BarcodePrinting;

namespace EldeLin.Blazor.Shared.Services.InventoryServices
{
    public class BarcodeSetupService
    {
        private readonly HttpClientHelper _httpClientHelper;
        public BarcodeSetupService(HttpClientHelper httpClientHelper)
        {
            _httpClientHelper = httpClientHelper;
        }
        public async Task<IEnumerable<BarcodeSetupViewModel>> ReturnBarcodeSetups()
        {
            try
            {
                var result = await _httpClientHelper.Get<IEnumerable<BarcodeSetupViewModel>>($"api/BarcodeSetup/BarcodeSetups", true);
                return result;
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public async Task<PrintDetailsDto> GetBarcodeZPL(BarcodePrintVM printDetails)
        {
            // The print request travels in the body rather than in the route.
            return await _httpClientHelper.Add<PrintDetailsDto, BarcodePrintVM>("api/PrintBarcode/GetPrintDetails", printDetails, true);
        }
    }
}
