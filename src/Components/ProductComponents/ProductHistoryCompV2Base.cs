/*
 * Shows the stock movement history of one product, picked by id or by SKU, in a grid with a
 * toolbar. Setup loads two screen dictionaries and inventory statuses, then builds the toolbar
 * from the translated texts. Each parameter pass reopens the product: it fetches totals, the
 * latest detail rows for each location and the matching search entry from HTTP endpoints.
 * ProductId, Sku, IsMaster, LocationId and LocationIdCheck are the shared state that every query
 * string is built from. Toolbar clicks are sent by item Id to clear, refresh, toggle drafts,
 * reverse order or change product. Grid and searchProductComponent must be bound before those
 * handlers run.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stimulsoft.Data.Extensions;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Components.Dialogs;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Components.ProductComponents
{
    public class ProductHistoryCompV2Base : ComponentBase
    {
        [Inject] public SharedAuthService SharedAuthService { get; set; }
        [Inject] public LanguageHelper languageHelper { get; set; }
        private bool showGrnmodal { get; set; }
        [Inject] public HttpClientHelper httpClientHelper { get; set; }
        [Inject] private EldeLin.Blazor.Shared.Services.InventoryServices.Transaction.InventoryStatusesService InventoryStatusesService { get; set; }
        [Parameter]
        public int? ProductId { get; set; }
        [Parameter]
        public bool IsMaster { get; set; }
        [Parameter]
        public short? LocationId { get; set; } = null;
        /// <summary>
        /// Location id sent to the totals endpoint. OnInitializedAsync and Open turn a null
        /// LocationId into 0, but OnParametersSetAsync copies LocationId as it is, so the value can
        /// be null there.
        /// </summary>
        public short? LocationIdCheck { get; set; } = 0;
        [Parameter]
        public string? Sku { get; set; }
        /// <summary>
        /// Latest rows for each location, replaced by each Open and by ClearFilter.
        /// </summary>
        public IEnumerable<ProductHistory> latestDetails { get; set; } = new List<ProductHistory>();

        /// <summary>
        /// Toggled by ReverseOrder. The sort icon is chosen from this value when SetToolBarItems
        /// runs.
        /// </summary>
        public bool IsDescending { get; set; } = true;
        public string Locations { get; set; } = string.Empty;
        public bool IsAllLocation { get; set; } = true;
        /// <summary>
        /// The plain strings "ColumnChooser" and "Search" are built-in Syncfusion grid toolbar
        /// items; the ItemModel entries are custom ones.
        /// </summary>
        public List<object> Toolbaritems = new List<object>();
        /// <summary>
        /// Read by TranslateTxt, so it must be loaded before SetToolBarItems builds the toolbar
        /// texts.
        /// </summary>
        public Dictionary<string, string> PODictionary { get; set; }
        public Dictionary<string, string> DocTypesDictionary { get; set; }
        [Inject] public DictionaryService _DictionaryService { get; set; }
        public string DateFormat { get; set; } = string.Empty;
        public IEnumerable<ProductHistory> ProductHistoryDetails { get; set; }
        public SfGrid<ProductHistory> Grid { get; set; }
        public bool Show { get; set; }
        [Parameter]
        public bool ShowAsTab { get; set; } = false;
        [Parameter]
        public bool Showstock { get; set; } = false;
        [Parameter]
        public bool HideProductInfo { get; set; } = false;
        public SearchProductComponent searchProductComponent { get; set; }
        public ProductForSearch productForSearch { get; set; }
        public bool ShowDraftEntries { get; set; } = false;
        /// <summary>
        /// Maps a document type id to a back-office route. NavigateToEntry acts only on ids listed
        /// here.
        /// </summary>
        public IEnumerable<DocTypeRetailRoute> DocTypesRoutes { get; set; } = new List<DocTypeRetailRoute>
        {
            new DocTypeRetailRoute { DocTypeId = 3, Route = "BO/GRNs" },
            new DocTypeRetailRoute { DocTypeId = 13, Route = "BO/OpeningBalance" },
            new DocTypeRetailRoute { DocTypeId = 4, Route = "BO/DeliveryOrders" },
            new DocTypeRetailRoute { DocTypeId = 14, Route = "BO/Adjustments" },
            new DocTypeRetailRoute { DocTypeId = 19, Route = "BO/PurchaseReturn" },
            new DocTypeRetailRoute { DocTypeId = 38, Route = "BO/BillSettlement" },
            new DocTypeRetailRoute { DocTypeId = 27, Route = "BO/DeliveryNote" },
            new DocTypeRetailRoute { DocTypeId = 30, Route = "BO/SReturns" },
            new DocTypeRetailRoute { DocTypeId = 44, Route = "BO/PoSInvoices" },
            new DocTypeRetailRoute { DocTypeId = 11, Route = "BO/TransfersSend" },
            new DocTypeRetailRoute { DocTypeId = 15, Route = "BO/TransfersReceive" },
            new DocTypeRetailRoute { DocTypeId = 12, Route = "BO/TransfersReturn" },
            new DocTypeRetailRoute { DocTypeId = 16, Route = "BO/TransfersReturnRecieve" }
        };
        public bool IsLoc { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public TransactionDetailsModal TransactionDetailsModal { get; set; }
        public ProductHistoryTotalsView Totals { get; set; }
        /// <summary>
        /// DocTypeId is a byte so that it compares directly with the byte docTypeId passed to
        /// NavigateToEntry.
        /// </summary>
        public class DocTypeRetailRoute
        {
            public byte DocTypeId { get; set; }
            public string Route { get; set; } = string.Empty;
        }

        protected override async Task OnInitializedAsync()
        {
            // The date range is set before the first await: the grid, drawn once the dictionary
            // is in, reads its rows between these dates.
            SetDateFormat();
            PODictionary = await _DictionaryService.GetScreenDictionaryAsync(4);
            DocTypesDictionary = await _DictionaryService.GetScreenDictionaryAsync(170);
            await InventoryStatusesService.GetStatuses();
            // Runs after the dictionary loads, because the toolbar texts go through TranslateTxt,
            // which reads PODictionary.
            SetToolBarItems();
            LocationIdCheck = LocationId;
            if (LocationIdCheck == null)
            {
                LocationIdCheck = 0;
            }
        }
        protected override async Task OnParametersSetAsync()
        {
            // Copied before Open runs: Open resets LocationIdCheck only when LocationId is null,
            // so a non-null location reaches the totals query through this line.
            LocationIdCheck = LocationId;
            if (ProductId != null)
            {
                await Open(ProductId, IsMaster, LocationId);
                await totals();
            }
            // When both ProductId and Sku are set, the SKU path runs second, and its latestDetails
            // and productForSearch replace those from the id path.
            if (Sku != null)
            {
                await Open(Sku, LocationId);
            }
        }
        /// <summary>
        /// Builds the totals query from the shared state, where a null value becomes an empty
        /// string. Example: ProductId 5, Sku null, IsMaster false, LocationIdCheck 0 gives
        /// "productId=5&amp;sku=&amp;isMaster=False&amp;locationId=0". The component is then
        /// redrawn with the new Totals.
        /// </summary>
        public async Task totals()
        {
            try
            {
                ProductHistoryTotalsView? data = await httpClientHelper
             .Get<ProductHistoryTotalsView?>($"api/Grn/getTotalsProductHistoryBalance?productId={ProductId}&sku={Sku}&isMaster={IsMaster}&locationId={LocationIdCheck}", true);
                Totals = data;
                StateHasChanged();
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void SetDateFormat()
        {
            DateFormat = SharedAuthService.ActiveCompany.DateFormat;
            // The default range is the current calendar year, from its first day to its last.
            DateFrom = DateTime.Now.FirstDayOfYear();
            DateTo = DateTime.Now.LastDayOfYear();
        }
        /// <summary>
        /// Reloads the grid and the totals for the current LocationIdCheck, then refreshes the grid
        /// again so it redraws after the totals change. Grid must be bound.
        /// </summary>
        public async Task apply()
        {
            Console.WriteLine(LocationIdCheck.ToString() + "loc id");
            await InvokeAsync(StateHasChanged);
            await Refresh();
            await totals();
            await InvokeAsync(StateHasChanged);
            await Refresh();
            StateHasChanged();
        }
        public void SetToolBarItems()
        {
            // "Change Product" shows only when the component is neither a stock view nor a tab;
            // the other items are always visible.
            bool IsValidToShowItem = false;
            if (Showstock == false && ShowAsTab == false)
            {
                IsValidToShowItem = true;
            }
            Toolbaritems = new List<object>()
            {
                new ItemModel { Text = "", Align = ItemAlign.Right, TooltipText = "Clear Filter", PrefixIcon = "e-icons e-filter-clear", Id = "ClearFilter", Visible = true},
                new ItemModel { Text = "", Align = ItemAlign.Right, TooltipText = "Refresh", PrefixIcon = "e-icons e-refresh", Id = "Refresh", Visible = true},
                new ItemModel { Text = "", Align = ItemAlign.Right, PrefixIcon = IsDescending ? "e-icons e-sorting-2" : "e-icons e-sorting-3", Id = "ReverseOrder", Visible = true },
                new ItemModel { Text = TranslateTxt("Show Draft Entries"), Align = ItemAlign.Right, Id = "ShowDraftEntries", Visible = true },
                new ItemModel { Text = TranslateTxt("Change Product"), Align = ItemAlign.Center, Id = "ChangeProduct" , Visible = IsValidToShowItem},
                "ColumnChooser",
                "Search"
            };
        }
        public async Task Open(int? productId,
            bool isMaster = false,
            short? locationId = null) // Optional parameter
        {
            // A null id returns at once and leaves all state unchanged.
            if (productId == null)
                return;
            IsMaster = isMaster;
            ProductId = productId;
            LocationId = locationId;
            if (LocationId == null)
            {
                LocationIdCheck = 0;
            }
            // Totals go first, while LocationIdCheck holds the location just set; then the latest
            // details and the search entry are loaded.
            await totals();
            latestDetails = await httpClientHelper
                    .Get<IEnumerable<ProductHistory>>($"/api/Grn/getProductLocationsLatestDetail?productId={ProductId}&isMaster={IsMaster}&locationId={LocationId}", true);
            await SearchHandler2(productId);

            Show = true;
            StateHasChanged();
        }
        public async Task Open(string Sku,
       short? locationId = null) // Optional parameter
        {
            // The SKU path forces non-master mode. Its detail query sends only the SKU, so
            // locationId is stored but not sent, and totals are not reloaded here.
            IsMaster = false;
            LocationId = locationId;
            latestDetails = await httpClientHelper
                    .Get<IEnumerable<ProductHistory>>($"/api/Grn/getProductLocationsLatestDetail?Sku=" + Sku, true);
            await SearchHandler2(Sku);

            Show = true;
            StateHasChanged();
        }
        public async Task ClearFilter()
        {
            // A null LocationId is sent as an empty locationId value, so the latest details cover
            // all locations.
            LocationId = null;
            latestDetails = await httpClientHelper
                .Get<IEnumerable<ProductHistory>>($"/api/Grn/getProductLocationsLatestDetail?productId={ProductId}&isMaster={IsMaster}&locationId={LocationId}", true);

            ShowDraftEntries = false;
            // Grid must be bound here; filtering and sorting are reset after the draft flag is
            // cleared.
            await Grid.ClearFilteringAsync();
            await Grid.ClearSortingAsync();
        }
        public async Task ShowDraftEntriesFun()
        {
            // Flips the flag and then refreshes the grid twice so the rows are read again with the
            // new flag.
            ShowDraftEntries = !ShowDraftEntries;
            await Grid.Refresh();
            await Grid.Refresh();
        }
        public async Task ReverseOrder()
        {
            // Same pattern as the draft toggle: flip the flag, then refresh twice.
            IsDescending = !IsDescending;
            await Grid.Refresh();
            await Grid.Refresh();
        }
        public string ValidateQty(double qty)
        {
            // Picks a CSS class from the sign: -2 gives "number negative-number", 3 gives "number
            // positive-number", 0 gives an empty string.
            return qty < 0 ? "number negative-number" : qty > 0 ? "number positive-number" : string.Empty;
        }
        public void NavigateToEntry(int headerId, byte docTypeId)
        {
            // Only ids in DocTypesRoutes with a route open the modal: docTypeId 3 matches
            // "BO/GRNs", while an unlisted id such as 5 does nothing.
            var route = DocTypesRoutes.FirstOrDefault(x => x.DocTypeId == docTypeId);
            if (route?.Route != null)
            {
                ShowModal(headerId, docTypeId);
            }

        }
        public void ShowModal(int headerId, byte docTypeId)
        {
            showGrnmodal = true;
        }
        /// <summary>
        /// Switches to the product picked in search and resets to non-master mode with no location.
        /// Both grid refreshes are skipped while Grid is unbound.
        /// </summary>
        public async Task SaveSearchedProduct(ProductForSearch SelectedProduct)
        {
            ProductId = SelectedProduct.Id;
            IsMaster = false;
            LocationId = null;
            if (Grid != null)
            {
                await Grid.Refresh();
            }

            await Open(ProductId, IsMaster, LocationId);
            if (Grid != null)
            {
                await Grid.Refresh();
            }
            StateHasChanged();
        }
        public async Task ShowSearchModal()
        {
            await searchProductComponent.ShowModal();
        }
        public async Task SearchHandler2(int? productId)
        {
            try
            {
                // For master products no search entry is fetched, so productForSearch keeps its
                // earlier value. An empty result sets it to null through FirstOrDefault.
                if (IsMaster is false)
                {
                    var latestSearchCriteria = await httpClientHelper
                                .Get<IEnumerable<ProductForSearch>>($"/api/Helper/SearchProduct?productId={productId}", true);
                    productForSearch = latestSearchCriteria.FirstOrDefault();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task SearchHandler2(string Sku)
        {
            // Unlike the id version, this runs for every call with no master check.
            var latestSearchCriteria = await httpClientHelper
                        .Get<IEnumerable<ProductForSearch>>($"/api/Helper/SearchProduct?poductSku=" + Sku, true);
            productForSearch = latestSearchCriteria.FirstOrDefault();
        }
        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            // The Ids match those set in SetToolBarItems; any other Id matches no branch and does
            // nothing.
            if (args.Item.Id == "ClearFilter")
            {
                await ClearFilter();
            }
            if (args.Item.Id == "Refresh")
            {
                await Refresh();
            }
            else if (args.Item.Id == "ShowDraftEntries")
            {
                await ShowDraftEntriesFun();
            }
            else if (args.Item.Id == "ChangeProduct")
            {
                await ShowSearchModal();
            }
            else if (args.Item.Id == "ReverseOrder")
            {
                await ReverseOrder();
            }
        }
        public void OnRowDataBound(RowDataBoundEventArgs<ProductHistory> args)
        {
            // Draft rows get a grey, semi-transparent background. The !important rule overrides
            // the grid's own row styling.
            if (args.Data.IsDraft)
            {
                args.Row.AddStyle(new string[]
                {
                    "background-color: #565e6445 !important;"
                });
            }
        }
        public async Task Refresh()
        {
            await Grid.Refresh();
        }
        public string TranslateTxt(string txt)
        {
            // A missing key returns the key itself, so "Change Product" is shown untranslated if
            // the dictionary lacks it.
            return PODictionary.GetValueOrDefault(txt, txt);
        }
    }
}
