/*
 * Shows live point-of-sale sales performance per category. Initialization builds the subdomain
 * query string, takes the date format and company from the active company, and loads rows once.
 * Filter reloads them with the current ReportParameters and refreshes the grid around a re-render.
 * A row double-click derives ReportProductsParameters from the main parameters, puts the row's
 * category code in Barcode, and raises ShowCategorySummary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Pages.Reports.Componets
{
    public class PosCategorySalesPerformanceReportBase : ComponentBase
    {
        [Inject]
        private SharedAuthService SharedAuthService { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public InventoryAndPosReportService _InventoryAndPosReportService { get; set; }

        [CascadingParameter(Name = "ApiAddress")]
        public string ApiAddress { get; set; }
        [Inject]
        public IOptions<ApplicationSettings> AppSettings { get; set; }
        [Parameter]
        public int ScreenCode { get; set; } = 3411;

        public SfGrid<PosCategorySalesPerformanceView> Grid { get; set; } = new SfGrid<PosCategorySalesPerformanceView>();
        public List<PosCategorySalesPerformanceView> GridData { get; set; } = new List<PosCategorySalesPerformanceView>();
        public PosSalesPerformanceReportParametersView ReportParameters { get; set; } = new PosSalesPerformanceReportParametersView();
        public PosSalesPerformanceReportParametersView ReportProductsParameters { get; set; } = new PosSalesPerformanceReportParametersView();

        public bool Render { get; set; }
        public CompaniesViewModel ActiveCompany { get; set; } = new CompaniesViewModel();
        public string DateFormat { get; set; }
        [Parameter]
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// A missing key gives null from GetValueOrDefault instead of an exception.
        /// </summary>
        public string Translate(string key)
        {
            return PDictionary.GetValueOrDefault(key);
        }

        public string SelectedCategoryName { get; set; } = string.Empty;
        public bool ShowCategorySummary { get; set; }
        public string SubDomainUrl { get; set; } = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            // A "Client" UI reads the subdomain from the navigation address and any other UI reads
            // it from settings. The next line turns "shop" into "?subdomain=shop", and null or
            // empty gives an empty SubDomainUrl.
            SubDomainUrl = AppSettings.Value.UIFramework == "Client" ? NavigationManager.GetSubdomain() : AppSettings.Value.Subdomain;
            SubDomainUrl = string.IsNullOrEmpty(SubDomainUrl) ? string.Empty : "?subdomain=" + SubDomainUrl;
            DateFormat = SharedAuthService.ActiveCompany.DateFormat;
            ActiveCompany = SharedAuthService.ActiveCompany;
            // No dates are assigned in this method, so the summary parameters start from whatever
            // ReportParameters held when the component was created.
            ReportProductsParameters = ReportParameters.Clone();
            GridData = (await _InventoryAndPosReportService.GetCategoryWiseLiveSalesPerformanceReport(ReportParameters)).ToList();
            // Set only after the first query returns. If that query throws, Render stays false.
            Render = true;
            await Grid.Refresh();
            await InvokeAsync(StateHasChanged);
            await Grid.Refresh();
        }
        public async Task Filter()
        {


            // GridData is replaced only after the query succeeds. An exception goes to the caller
            // and leaves the old rows in place.
            GridData = (await _InventoryAndPosReportService.GetCategoryWiseLiveSalesPerformanceReport(ReportParameters)).ToList();
            await Grid.Refresh();
            await InvokeAsync(StateHasChanged);
            await Grid.Refresh();
        }

        public void RecordDoubleClickHandler(RecordDoubleClickEventArgs<PosCategorySalesPerformanceView> args)
        {
            ReportProductsParameters = ReportParameters.Clone();
            // The row's CategoryCode is stored in the clone's Barcode, leaving ReportParameters
            // unchanged for the next Filter.
            ReportProductsParameters.Barcode = args.RowData.CategoryCode;
            SelectedCategoryName = args.RowData.CategoryName;
            ShowCategorySummary = true;
        }
    }

}
