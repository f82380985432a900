/*
 * Loads the report retrieval history once, when the component initializes. It first prepares the
 * translation dictionary for the screen code, then fetches every history record from the retrieval
 * service. It keeps only the records whose report type id appears in ReportFilter, or all of them
 * when the filter is empty. IsRender becomes true only after both awaited steps finish, so markup
 * can wait on it before showing the grid.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    [Authorize]
    public partial class PosReportsRetrivalHistory : ComponentBase
    {

        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public PosReportRetrivalRecService posReportRetrivalRecService { get; set; }
        [Inject]
        public AuthService authService { get; set; }

        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }

        /// <summary>
        /// An empty array means no filtering. The value must not be null, because
        /// GetPosDownloadsHistory calls Count() on it.
        /// </summary>
        [Parameter]
        public int[] ReportFilter { get; set; } = Array.Empty<int>();

        public bool ShowHistory { get; set; }

        private MdButton PrintButton { get; set; } = new MdButton();

        public SfGrid<ReportRetrivalHistoryView> Grid { get; set; }
        public int pageSize { get; set; } = 10;
        public MetaData metaData { get; set; } = new MetaData();
        public PaginationParams pagination { get; set; } = new PaginationParams();

        public List<ReportRetrivalHistoryView> HistoryData { get; set; } = new List<ReportRetrivalHistoryView>();

        public bool IsRender { get; set; } = false;

        public int ScreenCode { get; set; } = 1335;

        public string ModuleCode => "PRSRH";

        public string Translate(string key) => dictionaryService.GetDictionaryValue(key, ScreenCode);

        protected override async Task OnInitializedAsync()
        {
            // This is awaited before the history load, so Translate can read this screen's entries
            // by the time IsRender is set.
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            await GetPosDownloadsHistory();
            IsRender = true;
        }

        public async Task GetPosDownloadsHistory()
        {
            var historyEnumerable = await posReportRetrivalRecService.GetRetrivalHistory();
            if (HistoryData == null)
            {
                HistoryData = new List<ReportRetrivalHistoryView>();
            }
            // The filter is read when the data loads. Changing ReportFilter afterwards has no
            // effect until GetPosDownloadsHistory runs again.
            if (ReportFilter.Count() == 0)
            {
                HistoryData = historyEnumerable.ToList();
            }
            else
            {
                // For example, a filter of {2, 5} keeps records with ReportTypeid 2 or 5 and drops
                // a record with 3.
                HistoryData = historyEnumerable.Where(v => ReportFilter.Contains(v.ReportTypeid)).ToList();
            }
        }

    }
}
