/*
 * Holds the cashier's printer settings, print type, shift and profile for invoice printing, backed
 * by a local SQLite printer table. Settings are fetched from the API when possible and mirrored
 * into that table. The local copy serves as the fallback and is also read at construction. The
 * print type is derived from the printer's paperless flag, and createClientPrintJob wraps a base64
 * PDF into a print job for the browser print manager.
 */
using Microsoft.EntityFrameworkCore;
using Neodynamic.Blazor;
using Stimulsoft.Report;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.ViewModels.POS;
using PosProfileView = SoldaRa.PointOfSale.ViewModels.PosProfileView;

namespace GaldaTra.Common.Services.BillingServices
{
    public class PrintingService
    {
        private readonly HttpClientHelper httpClient;
        private readonly BillingProfileService posProfile;

       private readonly BillingHelperMethods helperMethods;
         private readonly ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext;
        public PrinterView PrinterSettings { get; set; }
        public PrintType InvoicePrintType {  get; set; }

        public PosShiftUserView ShiftDeatils { get; set; }

        public PosProfileView PosProfile { get; set; }
       

        public WhatsAppInvoiceDecisionType WhatsAppInvoice { get; set; } = new WhatsAppInvoiceDecisionType();

        private readonly JSPrintManager jSPrintManager;

        public PrintingService(HttpClientHelper httpClient, BillingProfileService posProfile, BillingHelperMethods helperMethods, ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext, JSPrintManager JSPrintManager)
        {
            this.httpClient = httpClient;
            this.posProfile = posProfile;
            this.helperMethods = helperMethods;
            this._POSDbContext = _POSDbContext;
            jSPrintManager = JSPrintManager;
            PrinterSettings = null;
            ShiftDeatils = null;
            PosProfile = null;
            WhatsAppInvoice = new WhatsAppInvoiceDecisionType();
            InvoicePrintType = new PrintType();
            // This call is not awaited, so PrinterSettings and InvoicePrintType may still hold
            // their defaults right after construction. They are filled in when the local read
            // completes.
            getOfflinePrinterSettings();
        }

        /// <summary>
        /// ExecuteWithFallback receives the online fetch, the local read as its fallback, and a
        /// label describing the operation.
        /// </summary>
        public async Task PopulatePrinterSettings()
        {
            await helperMethods.ExecuteWithFallback(
            async () =>
             {
                 POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
                 try
                 {
                     dbContext.Database.EnsureCreated();
                     PrinterView _response = await this.httpClient.Get<PrinterView>("api/Printers/GetCashierPrinter", true);
                     // A null response leaves both the local table and the current settings
                     // untouched, and the method returns whatever PrinterSettings already holds.
                     if (_response != null)
                     {
                         var allPrinters = dbContext.Printer.ToList();
                         var allPrinterLines = dbContext.PrinterLines.ToList();


                         // All stored printers and lines are removed before the fetched printer is
                         // added, so the table holds a single printer after SaveChanges.
                         dbContext.Printer.RemoveRange(allPrinters);
                         dbContext.PrinterLines.RemoveRange(allPrinterLines);

                         dbContext.Printer.Add(_response);
                         dbContext.SaveChanges();

                         PrinterSettings = _response;
                         // IsPrintPaperless true gives Paperless true and Print false, and false
                         // gives the reverse. This mapping never sets Both.
                         InvoicePrintType = new PrintType() { Paperless = _response.IsPrintPaperless, Print = !_response.IsPrintPaperless, Both = false };
                     }
                     return PrinterSettings;
                 }
                 finally { if (dbContext != null) { await dbContext.DisposeAsync(); } }
             },
             async () =>
             {
                 return await getOfflinePrinterSettings();
             },
            "Fetching Printer Settings");
        }



        /// <summary>
        /// Reads the first stored printer together with its lines. When no printer is stored,
        /// PrinterSettings is returned unchanged, and it can be null.
        /// </summary>
        private async Task<PrinterView> getOfflinePrinterSettings()
        {

            try
            {
                POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
                try
                {
                    dbContext.Database.EnsureCreated();
                    PrinterView _response = dbContext.Printer.Include(v => v.Lines).FirstOrDefault();
                    if (_response != null)
                    {
                        PrinterSettings = _response;
                        InvoicePrintType = new PrintType() { Paperless = _response.IsPrintPaperless, Print = !_response.IsPrintPaperless, Both = false };
                    }
                    return PrinterSettings;
                }
                finally { if (dbContext != null) { await dbContext.DisposeAsync(); } }
            }
            catch (Exception)
            {
                // On any error the print type is reset and an empty PrinterView is returned, while
                // PrinterSettings keeps its previous value.
                InvoicePrintType = new PrintType();
                return new PrinterView();
            }


        }



        public PrintFilePDF createClientPrintJob(int NumberofPrints, string base64StringInvoice = "", decimal? Margin = 0)
        {
            var cpj = new PrintFilePDF();

            
            cpj.FileContentType = FileSourceType.Content;
            cpj.FileContent = base64StringInvoice;
            cpj.FileName = "Invoice.pdf";
            cpj.Copies = NumberofPrints;
            // The print scale is 100 minus the margin, rounded with the to-even rule of decimal
            // Math.Round; a margin of 3.5 gives 96.5, which prints at 96. A null, zero or negative
            // margin leaves the default scale.
            if (Margin.HasValue && Margin.Value > 0) {
                cpj.PrintScale = (int)Math.Round(100 - Margin.Value);
            }
            return cpj;
        }





        /// <summary>
        /// Unlike the other loaders, this assigns PrinterSettings even when nothing is stored, so
        /// it can become null. It also refreshes the profile and the cashier's shift details.
        /// </summary>
        public async Task<PrinterView> GetPrinterSettings()
        {

            POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            try
            {
                var _response = await dbContext.Printer.Include(v => v.Lines).FirstOrDefaultAsync();
                PrinterView response = _response is not null ? _response : null;
                PrinterSettings = response;

                //ProfileModel
                PosProfile = await posProfile.GetProfile();
                //ShiftDeatils
                ShiftDeatils = await helperMethods.GetCashierInfo();
                return response;
            }
            finally { if (dbContext != null) { await dbContext.DisposeAsync(); } }
        }

    }

}
