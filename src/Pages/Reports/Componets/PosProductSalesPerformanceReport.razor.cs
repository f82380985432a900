/*
 * Shows product-level live sales performance for parameters handed in by a parent. Each time
 * parameters are set, it rebuilds the subdomain query string and turns on ShowGrid once
 * ReportParameters carry a barcode.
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
    public class PosProductSalesPerformanceReportBase : ComponentBase
    {

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public DictionaryService dictionaryService { get; set; }

        [CascadingParameter(Name = "ApiAddress")]
        public string ApiAddress { get; set; }
        [Inject]
        public IOptions<ApplicationSettings> AppSettings { get; set; }


        public SfGrid<PosSalesPerformanceView> Grid { get; set; } = new SfGrid<PosSalesPerformanceView>();
        [Parameter]
        public int ScreenCode { get; set; } = 3411;

        [Parameter]
        public PosSalesPerformanceReportParametersView ReportParameters { get; set; } = new PosSalesPerformanceReportParametersView();
        [Parameter]
        public CompaniesViewModel ActiveCompany { get; set; } = new CompaniesViewModel();
        [Parameter]
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Returns null for any key missing from PDictionary.
        /// </summary>
        public string Translate(string key)
        {
            return PDictionary.GetValueOrDefault(key);
        }
        public bool ShowGrid { get; set; }
        public string SubDomainUrl { get; set; } = string.Empty;
        /// <summary>
        /// Runs on every parameter update from the parent, not just the first one, so a changed
        /// Barcode is picked up each time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            SubDomainUrl = AppSettings.Value.UIFramework == "Client" ? NavigationManager.GetSubdomain() : AppSettings.Value.Subdomain;
            SubDomainUrl = string.IsNullOrEmpty(SubDomainUrl) ? string.Empty : "?subdomain=" + SubDomainUrl;

            // With no parameters or an empty Barcode the method returns early and leaves ShowGrid
            // as it was. This method never sets ShowGrid back to false.
            if (ReportParameters == null || string.IsNullOrEmpty(ReportParameters.Barcode)) return;
            StateHasChanged();
            await InvokeAsync(StateHasChanged);
            // Set after the explicit renders. The framework renders again when this task
            // completes, and that render sees ShowGrid as true.
            ShowGrid = true;
        }

    }
}
