/*
 * Builds Stimulsoft reports from .mrt templates and exports them as PDF, either as Base64 text or
 * as raw bytes. The constructor starts PopulateReports, which stores three font files and the
 * templates named in PosReports through SQlitePopulatorHelper. LoadStiReport waits on that task
 * before reading one of those templates, and downloads any other template directly. GetReportData
 * and GetReportDataAsBytes pick the language file name, then GetStiReportFromJson loads the
 * template, sets orientation, registers fonts, binds data and variables and renders. PdfBytes and
 * the font arrays are fields shared by all calls on one instance.
 */
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Syncfusion.Blazor.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;

namespace PointOfSale.Client.Services
{
    public class ReportService : IReportService
    {
        public HttpClientHelper HttpClient;
        public SQlitePopulatorHelper _SQlitePopulatorHelper;
        private string FontPath => "api/Files/GetFontFile/cour.ttf";
        private string FontArialPath => "api/Files/GetFontFile/Arial.ttf";
        private string FontbdPath => "api/Files/GetFontFile/courbd.ttf";
        private string ReportPath => "api/Files/GetReportFile/";
        private byte[] ReportFont { get; set; } = Array.Empty<byte>();
        private byte[] ReportFontbd { get; set; } = Array.Empty<byte>();
        private byte[] ReportFontArial { get; set; } = Array.Empty<byte>();

        private byte[] PdfBytes { get; set; } = Array.Empty<byte>();
        /// <summary>
        /// Names of the preloaded templates; a name's position here is its index into
        /// PosReportsPdfBytes.
        /// </summary>
        string[] PosReports = ["POSInvoice","POSInvoice-ar", "XReport", "XReport-ar", "POSCreditNoteInvoice","POSCreditNoteInvoice-ar", "POSHoldedInvoice", "POSHoldedInvoice-ar", "POSProformaInvoice", "POSProformaInvoice-ar", "A4InvoiceReport", "A4InvoiceReport-ar"];
        /// <summary>
        /// Replaced as a whole by the array that PopulateReports gets back.
        /// </summary>
        byte[][] PosReportsPdfBytes = [Array.Empty<byte>(), Array.Empty<byte>(), Array.Empty<byte>(), Array.Empty<byte>(), Array.Empty<byte>(), Array.Empty<byte>(), Array.Empty<byte>(), Array.Empty<byte>(), Array.Empty<byte>(), Array.Empty<byte>()];

        private readonly Task _populateReportsTask;

        public ReportService(HttpClientHelper httpClient, SQlitePopulatorHelper _SQlitePopulatorHelper)
        {
            HttpClient = httpClient;
            this._SQlitePopulatorHelper = _SQlitePopulatorHelper;
            // Started here and awaited before a preloaded template is read. The cached arrays stay
            // empty until then.
            _populateReportsTask = PopulateReports();
        }
        private async Task PopulateReports()
        {
            // The three fonts are fetched one after another, before the templates; the third is
            // stored under the key "FontArialPath".
            ReportFont = await _SQlitePopulatorHelper.StorePosInvoiceFonts(FontPath, "ReportFont");
            ReportFontbd = await _SQlitePopulatorHelper.StorePosInvoiceFonts(FontbdPath, "ReportFontbd");
            ReportFontArial = await _SQlitePopulatorHelper.StorePosInvoiceFonts(FontArialPath, "FontArialPath");
            // The returned array is read by position, so its order must follow PosReports.
            PosReportsPdfBytes = await _SQlitePopulatorHelper.StorePosInvoiceTemplates(ReportPath,PosReports);
        }
        /// <summary>
        /// Always zeroes the width of "gap" and sets "compnaylogo" to top 4, then turns pages to
        /// the wanted orientation. It returns at the first page already in that orientation, so a
        /// portrait template asked for portrait gets no further changes. The resizing below runs
        /// only when no page matched.
        /// </summary>
        private static void ChangeOrentationReport(StiReport report, StiPageOrientation stiPageOrientation)
        {
            var ComponentsCollection = report.GetComponents();
            foreach (StiComponent item in ComponentsCollection)
            {
                if (item.Name == "gap")
                    item.Width = 0;
                if (item.Name == "compnaylogo")

                    item.Top = 4;
            }
            foreach (StiPage page in report.Pages)
            {



                if (page.Orientation == stiPageOrientation)

                    return;



                page.Orientation = stiPageOrientation;


            }
            foreach (StiComponent item in ComponentsCollection)
            {
                // In landscape, tables other than cells widen to 1151 and the logo moves to left
                // 499.50; in portrait this loop changes nothing.
                if (stiPageOrientation == StiPageOrientation.Landscape)
                {
                    if (item.Name.Contains("Table") && !item.Name.Contains("Cell"))
                        item.Width = 1151;
                    if (item.Name == "compnaylogo")

                        item.Left = 499.50;
                    if (item.Name == "gap")
                        item.Width = 0;
                    if (item.Name == "compnaylogo")

                        item.Top = 4;
                }
            }
        }
        private async Task<StiReport> LoadStiReport(string reportFileName, bool IsLandscape = false)
        {
            // For example, "POSInvoice-ar.mrt" becomes "POSInvoice-ar", which is in PosReports and
            // so comes from the preloaded store.
            var RemovedMrtExt = RemoveMrtExtension(reportFileName);
            // Templates in the list are read from the preloaded store once PopulateReports has
            // finished.
            if (PosReports.Contains(RemovedMrtExt))
            {
                await _populateReportsTask;
                PdfBytes = PosReportsPdfBytes[PosReports.IndexOf(RemovedMrtExt)];
            }
            else
            {
                // Templates outside the list are downloaded on each call, by their name without
                // the extension.
                PdfBytes = await HttpClient.GetReport(ReportPath + RemovedMrtExt, true);
            }
            StiReport report = new StiReport();
            // PdfBytes holds the last template loaded by any call on this instance.
            report.Load(PdfBytes);
            ChangeOrentationReport(report, IsLandscape ? StiPageOrientation.Landscape : StiPageOrientation.Portrait);
            return report;
        }
        private async Task LoadFonts()
        {
            await LoadFont("Arial.ttf");
        }
        /// <summary>
        /// Only ReportFont is checked. When it is null or empty, all three fonts are downloaded and
        /// cached; otherwise the cached bytes are used. Either way, the three fonts are added to
        /// StiFontCollection on every call.
        /// </summary>
        private async Task LoadFont(string FileName)
        {
            if (ReportFont == null || !ReportFont.Any())
            {
                var fotnBytes = await HttpClient.GetReport(FontPath, true);
                ReportFont = fotnBytes;
                StiFontCollection.AddFontBytes(fotnBytes);
                var fotnBytesbd = await HttpClient.GetReport(FontbdPath, true);
                ReportFontbd = fotnBytesbd;
                StiFontCollection.AddFontBytes(fotnBytesbd);
                var fotnBytesArial = await HttpClient.GetReport(FontArialPath, true);
                ReportFontArial = fotnBytesArial;
                StiFontCollection.AddFontBytes(fotnBytesArial);
            }
            else
            {
                StiFontCollection.AddFontBytes(ReportFont);
                StiFontCollection.AddFontBytes(ReportFontbd);
                StiFontCollection.AddFontBytes(ReportFontArial);
            }

        }
        public static void SetWatermark(StiReport rpt, string waterMarkText)
        {
            // Null, empty or whitespace text leaves the pages untouched; otherwise every page gets
            // the text as an enabled watermark.
            if (string.IsNullOrWhiteSpace(waterMarkText) == true)

                return;
            for (int i = 0; i < rpt.Pages.Count; i++)
            {
                rpt.Pages[i].Watermark.Text = waterMarkText;

                rpt.Pages[i].Watermark.Enabled = true;

            }
        }
        public async Task<StiReport> GetStiReportFromJson(string reportFileName, Dictionary<string, object>? dataSources = null, Dictionary<string, object>? variables = null, bool IsDraft = false, bool IsLandscape = false)
        {
            StiLicense.Key = "YOUR_STIMULSOFT_LICENSE_KEY";


            // The template is loaded first and fonts are registered next. Rendering comes last,
            // after data sources, variables and the draft watermark.
            StiReport report = await Task.Run(() => LoadStiReport(reportFileName, IsLandscape));
            await LoadFonts();

            if (dataSources != null)
                foreach (var keyValue in dataSources)
                {
                    // Each source is registered alongside the template's own dictionary items.
                    report.RegData(keyValue.Key, keyValue.Value);
                    report.Dictionary.Synchronize();
                }
            if (variables != null)
                foreach (var keyValue in variables)
                {
                    // Each entry sets the report variable of that name through the report's
                    // indexer.
                    report[keyValue.Key] = keyValue.Value;
                }
            if (IsDraft)
                SetWatermark(report, "DRAFT");
            report.Render();
            return report;
        }

        public async Task<string> GetReportData(Dictionary<string, object> dataSource, string ReportName, string langCode, Dictionary<string, object>? variables = null, bool IsLandscape = false)
        {
            // Only the exact code "ar" picks the Arabic file: "XReport" with "ar" gives
            // "XReport-ar.mrt", and any other code gives "XReport.mrt". Draft is always off here.
            var ReportFileName = langCode == "ar" ? ReportName + "-ar.mrt" : ReportName + ".mrt";
            var report = await GetStiReportFromJson(ReportFileName, dataSource, variables, false, IsLandscape);
            using (var ms = new MemoryStream())
            {
                report.ExportDocument(StiExportFormat.Pdf, ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Null or empty names come back unchanged. A trailing ".mrt" in any letter case is cut
        /// off, so "A4InvoiceReport.MRT" gives "A4InvoiceReport"; other names stay as they are.
        /// </summary>
        string RemoveMrtExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            if (fileName.EndsWith(".mrt", StringComparison.OrdinalIgnoreCase))
            {
                return fileName.Substring(0, fileName.Length - ".mrt".Length);
            }
            return fileName;
        }

        /// <summary>
        /// Same path as GetReportData, but returns the PDF bytes without Base64 encoding.
        /// </summary>
        public async Task<byte[]> GetReportDataAsBytes(Dictionary<string, object> dataSource, string reportName, string langCode, Dictionary<string, object>? variables = null, bool isLandscape = false)
        {
            var reportFileName = langCode == "ar" ? reportName + "-ar.mrt" : reportName + ".mrt";
            var report = await GetStiReportFromJson(reportFileName, dataSource, variables, false, isLandscape);
            using (var ms = new MemoryStream())
            {
                report.ExportDocument(StiExportFormat.Pdf, ms);
                return ms.ToArray();
            }
        }
    }
}
