/*
 * Shows a category-level sales performance grid for the active company's date range.
 * Initialization fills ReportParameters from the company and loads sales rows once. Filter reloads
 * them with the current parameters, behind a flag that blocks overlapping runs. A row double-click
 * derives ReportProductsParameters from the main parameters with the row's category code and
 * raises ShowCategorySummary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.Toast.Services;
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
    public class CategoryStockSalesPerformanceReportBase : ComponentBase
    {
        [Inject]
        private SharedAuthService SharedAuthService { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public IToastService toastService { get; set; }
        [Inject]
        public InventoryAndPosReportService _InventoryAndPosReportService { get; set; }

        [CascadingParameter(Name = "ApiAddress")]
        public string ApiAddress { get; set; }
        [Inject]
        public IOptions<ApplicationSettings> AppSettings { get; set; }
        public bool Render { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Parameter]
        public int ScreenCode { get; set; } = 3411;
        public SfGrid<StockReportView> Grid { get; set; } = new SfGrid<StockReportView>();

        public List<StockReportView> GridData { get; set; } = new List<StockReportView>();
        public StockReportParameters ReportParameters { get; set; } = new StockReportParameters();
        public string DateFormat { get; set; }
        public CompaniesViewModel ActiveCompany { get; set; } = new CompaniesViewModel();
        [Parameter]
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Returns null for a key that is missing from PDictionary instead of throwing.
        /// </summary>
        public string Translate(string key)
        {
            return PDictionary.GetValueOrDefault(key);
        }
        public StockReportParameters ReportProductsParameters { get; set; } = new StockReportParameters();
        public string SelectedCategoryName { get; set; } = string.Empty;
        public bool ShowCategorySummary { get; set; }
        public string SubDomainUrl { get; set; } = string.Empty;
        protected override async Task OnInitializedAsync()
        {
            DateFormat = SharedAuthService.ActiveCompany.DateFormat;
            ReportParameters.DateFrom = SharedAuthService.ActiveCompany.StartDate;
            ReportParameters.DateTo = SharedAuthService.ActiveCompany.EndDate;
            ActiveCompany = SharedAuthService.ActiveCompany;
            // Cloned after both dates are set, so the summary parameters share the company's date
            // range.
            ReportProductsParameters = ReportParameters.Clone();
            // A "Client" UI takes the subdomain from the navigation address and any other UI takes
            // it from settings. A value such as "shop" becomes "?subdomain=shop", and null or
            // empty gives an empty string.
            SubDomainUrl = AppSettings.Value.UIFramework == "Client" ? NavigationManager.GetSubdomain() : AppSettings.Value.Subdomain;
            SubDomainUrl = string.IsNullOrEmpty(SubDomainUrl) ? string.Empty : "?subdomain=" + SubDomainUrl;
            GridData = (await _InventoryAndPosReportService.GetCategoryWiseSalesPerformanceReport(ReportParameters)).ToList();

            // Set only after the first query succeeds. An exception from the service leaves Render
            // false.
            Render = true;
            await Grid.Refresh();
            await InvokeAsync(StateHasChanged);
            await Grid.Refresh();
        }

        private bool IsFilterLoading { get; set; }
        public async Task Filter()
        {
            // A second call made while one is still loading returns at once without querying.
            if (IsFilterLoading) return;
            IsFilterLoading = true;
            try
            {

                // ConfigureAwait(false) lets the continuation run outside the renderer's context.
                // For that reason the grid refresh, StateHasChanged and the error toast below are
                // sent back through InvokeAsync.
                var result = await _InventoryAndPosReportService.GetCategoryWiseSalesPerformanceReport(ReportParameters).ConfigureAwait(false);
                GridData = result.ToList();

                await InvokeAsync(async () =>
                {
                    await Grid.Refresh();
                    StateHasChanged();
                });
            }
            catch (Exception ex)
            {
               // Errors are reported; the grid keeps its previous rows.
               await InvokeAsync(() => toastService.ShowError(ex.Message));
               return;
            }
            finally
            {
                // Reached on success and on failure alike, including the return in the catch, so
                // later Filter calls are not blocked.
                IsFilterLoading = false;
            }
        }

        public void RecordDoubleClickHandler(RecordDoubleClickEventArgs<StockReportView> args)
        {
            ReportProductsParameters = ReportParameters.Clone();
            // The category code goes only into the clone, so ReportParameters stays unfiltered for
            // the next Filter calls.
            ReportProductsParameters.Code = args.RowData.CategoryCode;
            SelectedCategoryName = args.RowData.CategoryName;
            ShowCategorySummary = true;
        }
    }

}
