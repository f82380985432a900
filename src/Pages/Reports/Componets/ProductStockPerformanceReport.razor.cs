/*
 * Shows product-level stock performance for parameters passed down from a parent and picks a sales
 * or purchase endpoint from FilterType. On each parameter update it rebuilds the subdomain query
 * string and the endpoint Url. It enables the grid once ReportParameters carry a code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Pages.Reports.Componets
{
    public class ProductStockPerformanceReportBase : ComponentBase
    {
        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public DictionaryService dictionaryService { get; set; }

        [CascadingParameter(Name = "ApiAddress")]
        public string ApiAddress { get; set; }

        [Inject]
        public IOptions<ApplicationSettings> AppSettings { get; set; }

        [Parameter]
        public Documents FilterType { get; set; }

        [Parameter]
        public int ScreenCode { get; set; } = 3411;
        [Parameter]
        public StockReportParameters ReportParameters { get; set; } = new StockReportParameters();
        public SfGrid<SalesStockReportView> Grid { get; set; } = new SfGrid<SalesStockReportView>();
        [Parameter]
        public CompaniesViewModel ActiveCompany { get; set; } = new CompaniesViewModel();
        [Parameter]
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        public string Translate(string key)
        {
            return PDictionary.GetValueOrDefault(key);
        }
        public string Url { get; set; } = string.Empty;
        public bool ShowGrid { get; set; }
        public string SubDomainUrl { get; set; } = string.Empty;
        protected override async Task OnParametersSetAsync()
        {
            // A "Client" UI reads the subdomain from the navigation address and any other UI reads
            // it from settings. A non-empty value becomes "?subdomain=" followed by that value.
            SubDomainUrl = AppSettings.Value.UIFramework == "Client" ? NavigationManager.GetSubdomain() : AppSettings.Value.Subdomain;
            SubDomainUrl = string.IsNullOrEmpty(SubDomainUrl) ? string.Empty : "?subdomain=" + SubDomainUrl;

            // A FilterType whose numeric value is 0 selects the sales stock endpoint, and any
            // other value selects the purchase one. Url is recomputed before the guard, so it
            // stays current even when no code is set.
            Url = (int)FilterType == 0 ? $"api/InventoryReports/ProductWiseSalesStockReport" : $"api/InventoryReports/ProductWisePurchaseStockReport";

            // Without parameters, or with an empty Code, the method stops here and ShowGrid keeps
            // its previous value.
            if (ReportParameters == null || string.IsNullOrEmpty(ReportParameters.Code)) return;
            StateHasChanged();
            await InvokeAsync(StateHasChanged);
            // The framework renders again after this task completes, so the grid appears in that
            // render.
            ShowGrid = true;
        }
    }

}
