/*
 * Shows a category-level stock performance report in a grid and switches between sales and
 * purchase data by FilterType. Initialization fills ReportParameters from the active company's
 * date range and sales flag, loads rows through LoadReportData, and then refreshes the grid.
 * Filter reruns the same load with the current parameters. A row double-click copies the main
 * parameters into ReportProductsParameters, narrows them to that row's category code and raises
 * ShowCategorySummary.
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
    public class CategoryStockPerformanceReportBase : ComponentBase
    {
        [Inject]
        private SharedAuthService SharedAuthService { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public IOptions<ApplicationSettings> AppSettings { get; set; }

        [Inject]
        public Blazored.Toast.Services.IToastService toastService { get; set; }

        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public InventoryAndPosReportService _InventoryAndPosReportService { get; set; }

        [CascadingParameter(Name = "ApiAddress")]
        public string ApiAddress { get; set; }

        [Parameter]
        public Documents FilterType { get; set; } = Documents.Purchase;
        [Parameter]
        public int ScreenCode { get; set; } = 3411;
        [Parameter]
        public string Url { get; set; } = string.Empty;

        public SfGrid<StockReportView> Grid { get; set; } = new SfGrid<StockReportView>();

        public List<StockReportView> GridData { get; set; } = new List<StockReportView>();
        public StockReportParameters ReportParameters { get; set; } = new StockReportParameters();
        public StockReportParameters ReportProductsParameters { get; set; } = new StockReportParameters();
        public bool Render { get; set; }
        public string DateFormat { get; set; }
        public CompaniesViewModel ActiveCompany { get; set; } = new CompaniesViewModel();
        [Parameter]
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Looks the key up in PDictionary. A missing key yields null instead of an exception, so
        /// an untranslated key shows no text.
        /// </summary>
        public string Translate(string key)
        {
            return PDictionary.GetValueOrDefault(key);
        }
        public string SelectedCategoryName { get; set; } = string.Empty;
        public bool ShowCategorySummary { get; set; }
        public string SubDomainUrl { get; set; } = string.Empty;
        /// <summary>
        /// Returns a Task, so the framework awaits the load below and observes an exception
        /// from it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // With the "Client" UI framework the subdomain comes from the current navigation
            // address. Any other setting uses the configured Subdomain.
            SubDomainUrl = AppSettings.Value.UIFramework == "Client" ? NavigationManager.GetSubdomain() : AppSettings.Value.Subdomain;
            // Turns the subdomain into a query string: "shop" becomes "?subdomain=shop", while
            // null or empty leaves SubDomainUrl empty so nothing is appended.
            SubDomainUrl = string.IsNullOrEmpty(SubDomainUrl) ? string.Empty : "?subdomain=" + SubDomainUrl;


            DateFormat = SharedAuthService.ActiveCompany.DateFormat;
            ReportParameters.DateFrom = SharedAuthService.ActiveCompany.StartDate;
            ReportParameters.DateTo = SharedAuthService.ActiveCompany.EndDate;
            // IsSales must be set before LoadReportData runs, because that method picks the sales
            // or purchase query from it. Any FilterType other than Sales gives purchase data.
            ReportParameters.IsSales = FilterType == Documents.Sales;
            ActiveCompany = SharedAuthService.ActiveCompany;
            // Taken after the dates and the sales flag are set, so the summary parameters start
            // from the same range and flag.
            ReportProductsParameters = ReportParameters.Clone();

            await LoadReportData();

            // Render is raised only after the first load completes, so it stays false if the
            // service call throws.
            Render = true;
            await Grid.Refresh();
            await InvokeAsync(StateHasChanged);
            await Grid.Refresh();
        }

        private bool IsFilterLoading { get; set; }
        /// <summary>
        /// Replaces GridData only after the service call returns. If the call throws, the exception
        /// reaches the caller and the old list stays in place.
        /// </summary>
        private async Task LoadReportData()
        {
            if (ReportParameters.IsSales)
            {
                GridData = (await _InventoryAndPosReportService.GetCategoryWiseSalesPerformanceReport(ReportParameters)).ToList();
            }
            else
            {
                var result = await _InventoryAndPosReportService.GetCategoryWisePurchasePerformanceReport(ReportParameters);
                GridData = result.ToList();
            }
        }
        public async Task Filter()
        {
            // A call made while an earlier filter is still loading is dropped, so repeated clicks
            // run one query at a time instead of racing to overwrite GridData.
            if (IsFilterLoading) return;
            IsFilterLoading = true;
            try
            {
                await LoadReportData();
                // Refreshes the grid and re-renders through the component's dispatcher, only after
                // the new rows are in GridData.
                await InvokeAsync(async () =>
                {
                    await Grid.Refresh();
                    StateHasChanged();
                });
            }
            catch (Exception ex)
            {
                // A failed load leaves the previous GridData in place and tells the user it failed.
                toastService.ShowError(ex.Message);
                return;
            }
            finally
            {
                // Runs on success, on error and on the early return in the catch, so the next
                // Filter call is never locked out.
                IsFilterLoading = false;
            }
        }

        public void RecordDoubleClickHandler(RecordDoubleClickEventArgs<StockReportView> args)
        {
            ReportProductsParameters = ReportParameters.Clone();
            // Only the cloned parameters get the row's category code. ReportParameters keeps the
            // unfiltered query for later Filter calls.
            ReportProductsParameters.Code = args.RowData.CategoryCode;
            SelectedCategoryName = args.RowData.CategoryName;
            ShowCategorySummary = true;
        }
    }

}
