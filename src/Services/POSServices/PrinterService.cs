/*
 * Client for printer endpoints: lookup by id or name, a paged and searchable list, add, update,
 * delete and a test print. Each call is forwarded to the HttpClientHelper. Deletion goes through
 * the helper's Update on a Delete route rather than through its Delete method.
 */
using System;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Services.POSServices
{
    public class PrinterService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PrinterService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        public async Task<PrinterView> GetPrinter(int Id)
        {
            return await httpClientHelper.Get<PrinterView>($"api/Printers/{Id}",true);
        }
        public async Task<PrinterView> GetPrinterByName(string Name)
        {
            // The name becomes the final path segment of the route.
            return await httpClientHelper.Get<PrinterView>($"api/Printers/GetPrinterByName/" + Name,true);
        }

        public async Task<PagedList<PrinterView>> GetPrinters(PaginationParams paginationParams)
        {
            // A null search becomes an empty value, and the text is URL-encoded. For example, "HP
            // 1" is sent as "SearchString=HP%201".
            return await httpClientHelper.Get<PagedList<PrinterView>>($"api/Printers?SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}", true);
        }

        public async Task<PrinterView> AddPrinter(PrinterView printer)
        {
            return await httpClientHelper.Add<PrinterView, PrinterView>($"api/Printers", printer, true);
        }

        public async Task<PrinterView> DeletePrinter(int Id)
        {
            return await httpClientHelper.Update<PrinterView>($"api/Printers/Delete/{Id}", true);
        }

        public async Task<PrinterView> UpdatePrinter(PrinterView Printer)
        {
            // The printer id travels inside the body, not in the route.
            return await httpClientHelper.Update<PrinterView, PrinterView>($"api/Printers", Printer, true);
        }
        public async Task<string> PrinterTest(int PrinterId, PrinterTestView Printer)
        {
            // Sends the test view to the chosen printer's PrintReceipt route and returns the reply
            // as a string.
            return await httpClientHelper.Update<string, PrinterTestView>($"api/Printers/PrintReceipt/{PrinterId}", Printer, true);
        }
    }
}
