/*
 * Shows a product's stock per location in a sortable Syncfusion grid that switches to a vertical
 * row layout on mobile, with a product-history modal that a per-row button can open. The render
 * tree is built by hand in nested steps: BuildRenderTree emits the grid and the modal,
 * BuildGridContent supplies the grid's edit settings, and BuildColumns supplies the columns. Perms
 * and DisplayEverything decide whether anything renders and which optional columns appear. Each
 * time parameters are set, the rows are reloaded from ProductsService, and column headers are
 * looked up through DictionaryService for ScreenId.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Components.ProductComponents;

namespace GaldaTra.Common.Pages.Products.ProductDetails
{
    public class StockDetails : ComponentBase
    {
        [Parameter]
        public int ScreenId { get; set; }
        [Parameter]
        public int ProductId { get; set; }
        [Parameter]
        public EventCallback<int> ProductIdChanged { get; set; }
        [Parameter]
        public bool isMaster { get; set; }
        [Parameter]
        public bool DisplayEverything { get; set; }
        [Parameter]
        public Dictionary<string, string> Perms { get; set; }
        [Parameter]
        public List<ProductStockDto> StockDetail { get; set; } = new List<ProductStockDto>();

        [Parameter]
        public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();

        [Inject]
        public ProductsService ProductsService { get; set; }

        [Inject]
        public LanguageHelper languageHelper { get; set; }
        [Inject]
        public DictionaryService DictionarySrv { get; set; }
        public SfGrid<ProductStockDto> StockGrid { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When Perms is null and DisplayEverything is false, the component renders nothing, so
            // no grid or modal reference is ever captured.
            if (Perms != null || DisplayEverything)
            {
                builder.OpenElement(0, "div");
                builder.OpenComponent<SfGrid<ProductStockDto>>(1);
                builder.AddAttribute(2, "ID", "Grid");
                // The grid is bound to the StockDetail list that OnParametersSetAsync replaces, so
                // the next render shows the reloaded rows.
                builder.AddAttribute(3, "DataSource", StockDetail);
                builder.AddAttribute(4, "AllowSorting", true);
                builder.AddAttribute(5, "EnableAdaptiveUI", true);
                builder.AddAttribute(6, "AdaptiveUIMode", AdaptiveMode.Mobile);
                builder.AddAttribute(7, "RowRenderingMode", RowDirection.Vertical);
                builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildGridContent);
                // StockGrid is assigned only after the grid has rendered, so it is null before the
                // first render.
                builder.AddComponentReferenceCapture(9, grid => StockGrid = (SfGrid<ProductStockDto>)grid);
                builder.CloseComponent();
                builder.CloseElement();

                // The modal uses its own sequence numbers, 10 to 12, so the diff never confuses it
                // with the grid's frames.
                builder.OpenComponent<ProductHistoryComponentV2<ProductForSearch>>(10);
                builder.AddAttribute(11, "OnProductSelected", EventCallback.Factory.Create(this, ProductHistoryClosed));
                // OpenProductHistory calls through this captured reference, so a history button
                // only works once this modal has rendered.
                builder.AddComponentReferenceCapture(12, modal => ProductHistoryModal = (ProductHistoryComponentV2<ProductForSearch>)modal);
                builder.CloseComponent();
            }
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEditSettings>(0);
            builder.AddAttribute(1, "AllowAdding", true);
            builder.AddAttribute(2, "AllowEditing", false);
            builder.AddAttribute(3, "AllowDeleting", false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            AddColumn(builder, 0, "locationName", "Location");
            AddColumn(builder, 1, "quantity", "Qty");
            // The cost column keeps its fixed sequence 2 even when it is skipped, so the columns
            // after it keep stable sequence numbers for Blazor's diff.
            if (HasPermission("VCOST"))
            {
                AddColumn(builder, 2, "cost", "Avg. Cost");
            }
            AddColumn(builder, 3, "supplierid", "Last Received From");
            AddColumn(builder, 4, "date", "Date");
            if (HasPermission("VHistory"))
            {
                // The grid calls this template once per row and passes that row as an untyped
                // context.
                RenderFragment<object> historyTemplate = context => templateBuilder =>
                {
                    var stockDetail = context as ProductStockDto;
                    templateBuilder.OpenComponent<SfButton>(0);
                    templateBuilder.AddAttribute(1, "IconCss", "fa-solid fa-clock-rotate-left");
                    // The lambda captures this row's locationId, so each button opens history
                    // filtered to its own location.
                    templateBuilder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenProductHistory(stockDetail.locationId)));
                    templateBuilder.CloseComponent();
                };

                builder.OpenComponent<GridColumn>(5);
                builder.AddAttribute(6, "Template", historyTemplate);
                builder.CloseComponent();
            }
        }

        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerKey)
        {
            // The region gives each column its own scope for sequence numbers, which lets every
            // call reuse 0 to 2 inside it.
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", TranslateTxt(headerKey));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private bool HasPermission(string key)
        {
            // Because && binds tighter than ||, DisplayEverything grants any key even when Perms
            // is null; for example, with Perms null and DisplayEverything true,
            // HasPermission("VCOST") returns true.
            return Perms != null && Perms.ContainsKey(key) || DisplayEverything;
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {

                // This replaces the list that the parent passed through the StockDetail parameter
                // with the service result for the current ProductId and isMaster.
                StockDetail = (await ProductsService.GetProductStock(ProductId, isMaster)).ToList();
            }
            catch (Exception ex)
            {
                // If the load fails, only the message is written to the console and the previous
                // rows stay in the grid.
                Console.WriteLine(ex.Message);
            }
        }
        public string TranslateTxt(string key)
        {
            // The lookup is scoped by ScreenId, so the same key can give different header text on
            // different screens.
            return DictionarySrv.GetDictionaryValue(key, ScreenId);
        }
        public ProductHistoryComponentV2<ProductForSearch> ProductHistoryModal { get; set; }

        private async Task OpenProductHistory(short? locationid)
        {
            await ProductHistoryModal.Open(ProductId, isMaster, locationid);
        }

        public void ProductHistoryClosed()
        {
           
        }
    }
}
