/*
 * Holds the filter state for an invoicing profit grid. Initialization loads screen dictionary 214
 * and sets the date range from the active company. Filter only refreshes the grid, and a row
 * double-click opens that row's delivery note.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Pages.Reports.Componets
{
    public class InvoicingProfitReportBase : ComponentBase
    {
        [Inject]
        private SharedAuthService SharedAuthService { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public DictionaryService Dictionary { get; set; }
        public InventoryReportParameters ReportParameters { get; set; } = new InventoryReportParameters();
        public SfGrid<InvoicingProfitReportView> Grid { get; set; } = new SfGrid<InvoicingProfitReportView>();
        public bool Render { get; set; }
        public string DateFormat { get; set; }
        public Dictionary<string, string> PDictionary { get; set; }
        protected override async Task OnInitializedAsync()
        {
            PDictionary = await Dictionary.GetScreenDictionaryAsync(214);
            ReportParameters.LocationId = 0;
            DateFormat = SharedAuthService.ActiveCompany.DateFormat;
            ReportParameters.DateFrom = SharedAuthService.ActiveCompany.StartDate;
            ReportParameters.DateTo = SharedAuthService.ActiveCompany.EndDate;
            // Render is raised only after the dictionary has loaded, so it stays false if that
            // call fails.
            Render = true;
        }

        public async Task Filter()
        {
            // Loads no data itself. It only asks the grid to refresh, using whatever
            // ReportParameters hold at that moment.
            await Grid.Refresh();
        }

        public void RecordDoubleClickHandler(RecordDoubleClickEventArgs<InvoicingProfitReportView> args)
        {
            // Navigates to a relative path built from the row's Id, so an Id of 42 gives
            // BO/DeliveryNote/42.
            NavigationManager.NavigateTo($"BO/DeliveryNote/{args.RowData.Id}");
        }
    }

}
