/*
 * Shows a view-only product list and a hidden modal dialog holding a details card. When the list
 * raises ProductSelected with an id, ProductSelected stores it in SelectedProductId and then opens
 * the dialog through the captured DetailDialog reference. The card inside the dialog reads
 * SelectedProductId, so the id has to be set before the dialog is shown. Suppliers, stock and the
 * delete icon are switched off on that card.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Newtonsoft.Json;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using SoldaRa.Shared;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Shared;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Pages.Products.ProductDetails;
using Microsoft.JSInterop;

namespace GaldaTra.Common.Pages.Products.ProductLists
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/ProductQuickSearch")]
    public class ProductQuickSearch : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ProductsListComp>(0);
            // ViewOnly true makes the list leave out the cost, quantity, supplier and reference
            // lines.
            builder.AddComponentParameter(1, "ViewOnly", true);
            builder.AddComponentParameter(2, "ProductSelected", EventCallback.Factory.Create<int>(this, ProductSelected));
            builder.AddComponentParameter(3, "ShowScreenExplain", false);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n");
            builder.OpenComponent<SfDialog>(5);
            // The dialog starts hidden and is opened only by ProductSelected calling ShowAsync.
            builder.AddComponentParameter(6, "Visible", false);
            builder.AddComponentParameter(7, "IsModal", true);
            builder.AddComponentParameter(8, "ShowCloseIcon", true);
            builder.AddComponentParameter(9, "Width", "800");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(11);
                dialogBuilder.AddAttribute(12, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<ProductDetailsCard>(13);
                    // This reads SelectedProductId each time the dialog content renders, so it
                    // follows the last selection.
                    contentBuilder.AddComponentParameter(14, "ProductId", SelectedProductId);
                    contentBuilder.AddComponentParameter(15, "ShowSuppliers", false);
                    contentBuilder.AddComponentParameter(16, "ShowDeleteIcon", false);
                    contentBuilder.AddComponentParameter(17, "ShowStockInfo", false);
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
            }));
            // Replaces the placeholder instance created on DetailDialog with the dialog actually
            // rendered, so ShowAsync acts on the visible component.
            builder.AddComponentReferenceCapture(18, value => DetailDialog = (SfDialog)value);
            builder.CloseComponent();
        }

        public int SelectedProductId { get; set; }
        public async void ProductSelected(int ProductId)
        {
            // The id is assigned first so the details card renders for the chosen product when the
            // dialog opens.
            SelectedProductId = ProductId; await DetailDialog!.ShowAsync();
        }
        public SfDialog DetailDialog { get; set; } = new SfDialog();
    }
}
