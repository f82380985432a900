/*
 * Hosts MasterProductDetailsPage inside a resizable, draggable modal SfDialog that other code
 * opens by calling its public methods. Open supplies a product id and OpenAsProductMaster supplies
 * a product master id. Each method stores its id, sets Show and forces a render, and the dialog
 * passes both stored ids down with the toolbar hidden.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Pages.Products.ProductDetailsComponents;

namespace GaldaTra.Common.Pages.Products.ProductDetails
{
    public class ProductMasterDetailsDialog : ComponentBase
    {
        /// <summary>
        /// These are private state, not parameters. Only the two open methods set these ids and
        /// neither clears the other, so an id from an earlier call is passed down again alongside
        /// the new one.
        /// </summary>
        private int ProductMasterId { get; set; }

        private int Product { get; set; }

        private bool Show { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "EnableResize", true);
            builder.AddComponentParameter(2, "AllowDragging", true);
            builder.AddComponentParameter(3, "Width", "1020");
            builder.AddComponentParameter(4, "Height", "835");
            builder.AddComponentParameter(5, "ShowCloseIcon", true);
            builder.AddComponentParameter(6, "IsModal", true);
            builder.AddComponentParameter(7, "Visible", Show);
            // Writes the closed state back into Show, so a later Open call changes Visible from
            // false to true again.
            builder.AddComponentParameter(8, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) => Show = visible));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(10);
                dialog.AddAttribute(11, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(12, "div");
                    content.AddAttribute(13, "class", "modal_container");
                    content.OpenComponent<MasterProductDetailsPage>(14);
                    content.AddComponentParameter(15, "ProductMasterId", ProductMasterId);
                    content.AddComponentParameter(16, "ProductId", Product);
                    content.AddComponentParameter(17, "ShowToolbar", false);
                    content.CloseComponent();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        public void Open(int productId)
        {
            Product = productId;
            Show = true;
            // StateHasChanged queues a render of this component; without it the new Show value
            // would not reach SfDialog until something else rerenders this component.
            StateHasChanged();
        }

        public void OpenAsProductMaster(int ProductMaster)
        {
            ProductMasterId = ProductMaster;
            Show = true;
            StateHasChanged();
        }
    }
}
