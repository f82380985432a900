/*
 * Builds Stimulsoft reports from XML templates under PosReports/ and exports them as PDF, either
 * as Base64 text or as raw bytes. Templates and six font files are fetched with HttpClient by
 * relative paths. The constructor starts font loading, which downloads each font once, caches it
 * in _fonts and adds it to StiFontCollection. A report request maps the language to a file name,
 * loads and reorients the template, binds data sources and variables, and renders.
 */
using Stimulsoft.Base;
using Stimulsoft.Report.Components;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GaldaTra.Common.Interfaces;

namespace PointOfSale.Client.Services
{
    public class ReportServiceV2 : IReportService
    {
        public HttpClient HttpClient;

        private static string ReportPath => "PosReports/";

        /// <summary>
        /// Keys name the cache entries in _fonts; values are paths relative to the HttpClient base
        /// address.
        /// </summary>
        private readonly Dictionary<string, string> fontPaths = new()
        {
            { "cour", "fonts/cour.ttf" },
            { "courbd", "fonts/courbd.ttf" },
            { "arial", "fonts/arial.ttf" },
            { "arialbd", "fonts/arialbd.ttf" },
            { "calibri", "fonts/calibri.ttf" },
            { "calibribd", "fonts/calibrib.ttf" }
        };

        private readonly Dictionary<string, byte[]> _fonts = new();
        readonly string[] PosReports = ["POSInvoice", "POSInvoice-ar", "XReport", "XReport-ar", "POSCreditNoteInvoice", "POSCreditNoteInvoice-ar", "POSHoldedInvoice", "POSHoldedInvoice-ar", "POSProformaInvoice", "POSProformaInvoice-ar", "A4InvoiceReport", "A4InvoiceReport-ar"];

        public ReportServiceV2(HttpClient httpClient)
        {
            HttpClient = httpClient;
            // Font downloads begin here and carry on after the constructor returns.
            PopulateReports();
        }

        /// <summary>
        /// Makes one pass over the components: "gap" always gets width 0 and "compnaylogo" gets top
        /// 4. In landscape the logo also moves to left 499.50, and tables that are not cells widen
        /// to 1151. Every page is then set to the wanted orientation.
        /// </summary>
        private static void ChangeOrientationReport(StiReport report, StiPageOrientation stiPageOrientation)
        {
            var componentsCollection = report.GetComponents();

            foreach (StiComponent? item in componentsCollection)
            {
                if (item.Name == "gap")
                    item.Width = 0;
                else if (item.Name == "compnaylogo")
                {
                    item.Top = 4;

                    if (stiPageOrientation == StiPageOrientation.Landscape)
                        item.Left = 499.50;
                }
                else if (item.Name.Contains("Table") && !item.Name.Contains("Cell"))
                {
                    if (stiPageOrientation == StiPageOrientation.Landscape)
                        item.Width = 1151;
                }
            }

            foreach (StiPage page in report.Pages)
            {
                if (page.Orientation != stiPageOrientation)
                    page.Orientation = stiPageOrientation;
            }
        }

        /// <summary>
        /// Nothing happens for null or blank text; otherwise each page shows the text as an enabled
        /// watermark.
        /// </summary>
        private static void SetWatermark(StiReport rpt, string? waterMarkText)
        {
            if (!string.IsNullOrWhiteSpace(waterMarkText))
            {
                for (int i = 0; i < rpt.Pages.Count; i++)
                {
                    rpt.Pages[i].Watermark.Text = waterMarkText;
                    rpt.Pages[i].Watermark.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Each data source is registered alongside the template's own dictionary items.
        /// </summary>
        private async Task<StiReport> GetStiReportFromJson(string reportFileName, Dictionary<string, object>? dataSources = null, Dictionary<string, object>? variables = null, bool isDraft = false, bool isLandscape = false)
        {
            StiLicense.Key = "YOUR_STIMULSOFT_LICENSE_KEY";
            // The license key is set before loading. The draft watermark is added after data and
            // variables, and before rendering.
            StiReport report = await LoadStiReport(reportFileName, isLandscape);

            if (dataSources != null)
            {
                foreach (KeyValuePair<string, object> keyValue in dataSources)
                {
                    report.RegData(keyValue.Key, keyValue.Value);
                    report.Dictionary.Synchronize();
                }
            }

            if (variables != null)
            {
                foreach (KeyValuePair<string, object> keyValue in variables)
                {
                    report[keyValue.Key] = keyValue.Value;
                }
            }

            if (isDraft)
                SetWatermark(report, "DRAFT");

            report.Render();
            return report;
        }

        /// <summary>
        /// Drops any folder part and the last extension: "POSInvoice-ar.xml" gives "POSInvoice-ar",
        /// and "a.b.xml" gives "a.b".
        /// </summary>
        private string RemoveMrtExtension(string fileName)
        {
            return Path.GetFileNameWithoutExtension(fileName) ?? fileName;
        }

        /// <summary>
        /// Each font key missing from _fonts is downloaded, cached and registered; cached keys are
        /// skipped and not registered again. If a download throws, the fonts fetched before it stay
        /// cached and the rest are tried on the next call.
        /// </summary>
        private async Task LoadFontsIfNeeded()
        {
            foreach (KeyValuePair<string, string> font in fontPaths)
            {
                if (!_fonts.ContainsKey(font.Key))
                {
                    byte[] fontBytes = await HttpClient.GetByteArrayAsync(font.Value);
                    _fonts[font.Key] = fontBytes;
                    StiFontCollection.AddFontBytes(fontBytes);
                }
            }
        }

        private async Task<StiReport> LoadStiReport(string reportFileName, bool isLandscape = false)
        {
            // For example, "XReport.xml" is requested as "PosReports/XReport.xml". The template is
            // fetched on every call, with no cache.
            string filePath = ReportPath + RemoveMrtExtension(reportFileName) + ".xml";
            byte[] reportData = await HttpClient.GetByteArrayAsync(filePath);

            StiReport report = new();
            report.Load(reportData);

            ChangeOrientationReport(report, isLandscape ? StiPageOrientation.Landscape : StiPageOrientation.Portrait);

            return report;
        }

        private async Task PopulateReports()
        {
            await LoadFontsIfNeeded();
        }

        public async Task<string> GetReportData(Dictionary<string, object> dataSource, string reportName, string langCode, Dictionary<string, object>? variables = null, bool isLandscape = false)
        {
            // Only the exact code "ar" picks the "-ar.xml" file. Draft is always off, and the PDF
            // comes back as Base64.
            var reportFileName = langCode == "ar" ? reportName + "-ar.xml" : reportName + ".xml";
            var report = await GetStiReportFromJson(reportFileName, dataSource, variables, false, isLandscape);

            using (var ms = new MemoryStream())
            {
                report.ExportDocument(StiExportFormat.Pdf, ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
        /// <summary>
        /// Same as GetReportData, but returns the PDF bytes unencoded.
        /// </summary>
        public async Task<byte[]> GetReportDataAsBytes(Dictionary<string, object> dataSource, string reportName, string langCode, Dictionary<string, object>? variables = null, bool isLandscape = false)
        {
            var reportFileName = langCode == "ar" ? reportName + "-ar.xml" : reportName + ".xml";
            var report = await GetStiReportFromJson(reportFileName, dataSource, variables, false, isLandscape);
            using (var ms = new MemoryStream())
            {
                report.ExportDocument(StiExportFormat.Pdf, ms);
                return ms.ToArray();
            }
        }

    }
}
