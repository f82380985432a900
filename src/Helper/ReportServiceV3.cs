/*
 * Renders Stimulsoft report templates to a PDF and returns it as Base64. At construction it starts
 * filling the font and POS template caches through SQlitePopulatorHelper without waiting for them.
 * Later loads use a cached template when one is present and otherwise download it; fonts are
 * downloaded only while the font cache is still empty. Each render loads the template, adjusts its
 * layout for portrait or landscape, registers the fonts, and binds data sources and variables. It
 * may then add a draft watermark, and it renders before the export.
 */
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SoldaRa.Shared.Helper;
using GaldaTra.Common.Interfaces;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasm.Entities;
using SoldaRa.PointOfSale.Helper;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.PointOfSale.Shared.Helper;
using Microsoft.EntityFrameworkCore;

namespace GaldaTra.Common.Helper
{
    public class ReportServiceV3 : IReportService
    {
        public HttpClientHelper HttpClient;
        public SQlitePopulatorHelper _SQlitePopulatorHelper;
        /// <summary>
        /// Font bytes keyed by the FontPaths names; filled by PopulateReports or, if still empty,
        /// by LoadFonts.
        /// </summary>
        private Dictionary<string, byte[]> ReportFonts { get; set; } = new();
        /// <summary>
        /// Holds the bytes of the template that LoadStiReport loaded last.
        /// </summary>
        private byte[] PdfBytes { get; set; } = Array.Empty<byte>();
        private string ReportPath { get { return "api/Files/GetReportFile/"; } }
        /// <summary>
        /// Relative font endpoints; the same names are the keys of ReportFonts.
        /// </summary>
        private readonly Dictionary<string, string> FontPaths = new Dictionary<string, string>
        {
            { "cour", "api/Files/GetFontFile/cour.ttf" },
                    { "courbd", "api/Files/GetFontFile/courbd.ttf" },
            { "Arial", "api/Files/GetFontFile/Arial.ttf" },
            { "arialbd", "api/Files/GetFontFile/arialbd.ttf" },
            { "arialbi", "api/Files/GetFontFile/arialbi.ttf" },
            { "ariali", "api/Files/GetFontFile/ariali.ttf" },
            { "ariblk", "api/Files/GetFontFile/ariblk.ttf" }
        };
        #region [for local sqlite POS Invoices]
        /// <summary>
        /// Template names whose bytes may come from the local cache; a name's position here is the
        /// slot LoadStiReport reads in PosReportsPdfBytes.
        /// </summary>
        private string[] PosReports = new string[]
        {
            "POSInvoice",
            "POSInvoice-ar",
            "XReport",
            "XReport-ar",
            "POSCreditNoteInvoice",
            "POSCreditNoteInvoice-ar",
            "POSHoldedInvoice",
            "POSHoldedInvoice-ar",
            "POSProformaInvoice",
            "POSProformaInvoice-ar",
            "A4InvoiceReport",
            "A4InvoiceReport-ar"
        };
        /// <summary>
        /// Replaced by PopulateReports with the cached templates; until then every slot is null.
        /// </summary>
        private byte[][] PosReportsPdfBytes = new byte[10][]; // Array to store the PDFs
        #endregion
        public ReportServiceV3(HttpClientHelper httpClient,SQlitePopulatorHelper _SQlitePopulatorHelper)
        {
            HttpClient = httpClient;
            this._SQlitePopulatorHelper = _SQlitePopulatorHelper;
            // Started without being awaited, so reports requested before it finishes fetch their
            // templates and fonts over HTTP.
            PopulateReports();
        }
        /// <summary>
        /// fetching report files
        /// FontFiles
        /// PreloaadedFiles
        /// </summary>
        /// <returns></returns>
        private async Task PopulateReports()
        {
            foreach (var (reportFontName, reportFontPath) in FontPaths)
                ReportFonts[reportFontName] = await _SQlitePopulatorHelper.StorePosInvoiceFonts(reportFontPath,reportFontName);
            PosReportsPdfBytes = await _SQlitePopulatorHelper.StorePosInvoiceTemplates(ReportPath,PosReports);
        }
        /// <summary>
        /// Applies fixed layout changes on every load. Components named gap get zero width and
        /// compnaylogo gets a top of 4. In landscape, components whose names contain Table but not
        /// Cell are widened to 1151 and the logo is moved to 499.5. Every page then takes the
        /// requested orientation.
        /// </summary>
        private static void ChangeOrientationReport(StiReport report,StiPageOrientation stiPageOrientation)
        {
            foreach (StiComponent componet in report.GetComponents())
            {
                if (componet.Name == "gap")
                {
                    componet.Width = 0;
                }
                if (componet.Name == "compnaylogo")
                {
                    componet.Top = 4;
                }
                if(stiPageOrientation == StiPageOrientation.Landscape)
                {
                    if (componet.Name.Contains("Table") && ! componet.Name.Contains("Cell"))
                        componet.Width = 1151;

                    if (componet.Name == "compnaylogo")
                    {
                        componet.Left = 499.5;
                    }   
                }

                
            }
            // If the report has pages, you can change the orientation of each page
            foreach (StiPage page in report.Pages)
            {
                if(page.Orientation != stiPageOrientation)
                    page.Orientation = stiPageOrientation;
            }
        }
        private async Task<StiReport> LoadStiReport(string reportFileName, bool isLandscape = false)
        {
            string originalFileName = RemoveMrtExtension(reportFileName);
            byte[] pdfBytes;
            // Example: "POSInvoice-ar.mrt" becomes "POSInvoice-ar", position 1 in PosReports. If
            // that slot exists and is filled, its bytes are used; otherwise the template is
            // fetched from ReportPath plus the name. A name not in the list gives -1 and is always
            // downloaded.
            int posIndex = Array.IndexOf(PosReports, originalFileName);
            if (posIndex >= 0 && posIndex < PosReportsPdfBytes.Length && PosReportsPdfBytes[posIndex] != null)
            {
                pdfBytes = PosReportsPdfBytes[posIndex];
            }
            else
            {
                pdfBytes = await HttpClient.GetReport(ReportPath + originalFileName, true);
            }


            PdfBytes = pdfBytes;
            // Initialize the report
            var report = new StiReport();
            report.Load(PdfBytes);

            ChangeOrientationReport(report, isLandscape ? StiPageOrientation.Landscape : StiPageOrientation.Portrait);

            return report;
        }
        /// <summary>
        /// load font files
        /// </summary>
        /// <returns></returns>
        private async Task LoadFonts()
        {
            // Skips the download once the cache holds any font, whether it was filled by
            // PopulateReports or by an earlier call. The fonts are still added to the Stimulsoft
            // collection on every call.
            if (ReportFonts.Count == 0)
            {
                foreach (var (reportFontName, reportFontPath) in FontPaths)
                {
                    ReportFonts[reportFontName] = await HttpClient.GetReport(reportFontPath, true);
                }
            }
            AddFontsToCollection();
        }
        private void AddFontsToCollection()
        {
            foreach (var font in ReportFonts.Values)
            {
                StiFontCollection.AddFontBytes(font);
            }
        }

        private static void SetWatermark(StiReport rpt, string waterMarkText)
        {
            // A null, empty or whitespace text leaves every page unchanged.
            if (!string.IsNullOrWhiteSpace(waterMarkText))
            {
                for (int i = 0; i < rpt.Pages.Count; i++)
                {
                    rpt.Pages[i].Watermark.Text = waterMarkText;
                    rpt.Pages[i].Watermark.Enabled = true;
                }
            }
        }

        private async Task<StiReport> GetStiReportFromJson(string reportFileName, Dictionary<string, object> dataSources = null, Dictionary<string, object> variables = null, bool isDraft = false, bool isLandscape = false)
        {
            StiLicense.Key = "<STIMULSOFT_LICENSE_KEY>";
            // The template is loaded and reoriented before the fonts are registered and the data
            // bound.
            var report = await LoadStiReport(reportFileName, isLandscape);
            
            await LoadFonts();


            if (dataSources != null)
            {
                foreach (var dataSource in dataSources)
                {
                    // Each source is registered alongside the template's own dictionary items.
                    report.RegData(dataSource.Key, dataSource.Value);
                    // Runs after each registration, so by Render the dictionary reflects every
                    // source passed in.
                    report.Dictionary.Synchronize();
                }
            }

            if (variables != null)
            {
                foreach (var variable in variables)
                {
                    // Sets each report variable by its name.
                    report[variable.Key] = variable.Value;
                }
            }

            if (isDraft)
            {
                SetWatermark(report, "DRAFT");
            }

            // Rendering comes last, so the data, variables and watermark set above all appear in
            // the produced document.
            report.Render();

            return report;
        }

       
        public async Task<string> GetReportData(Dictionary<string, object> dataSource, string reportName, string langCode, Dictionary<string, object> variables = null , bool isLandscape = false)
        {
            // Example: reportName "XReport" with langCode "ar" loads "XReport-ar.mrt"; any other
            // code, including null, loads "XReport.mrt". Reports requested here are never marked
            // as drafts.
            var report = langCode == "ar" ? $"{reportName}-ar.mrt" : $"{reportName}.mrt";
            var displayReport = await GetStiReportFromJson(report, dataSource, variables, false, isLandscape);
            // The rendered document is exported to PDF in memory, and the whole buffer is returned
            // as Base64.
            using var stream = new MemoryStream();
            displayReport.ExportDocument(StiExportFormat.Pdf, stream);
            return Convert.ToBase64String(stream.ToArray());
        }


        /// <summary>
        /// Strips a trailing .mrt in any letter case, so "Report.MRT" gives "Report"; null or empty
        /// input is returned as is.
        /// </summary>
        private string RemoveMrtExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;

            // Use EndsWith with string comparison for safety
            return fileName.EndsWith(".mrt", StringComparison.OrdinalIgnoreCase)
                ? fileName.Substring(0, fileName.Length - ".mrt".Length)
                : fileName;
        }
    }
}
