/*
 * Authorized, routable page that forwards its route values to MasterProductDetailsPage, mapping
 * Product onto that component's ProductId parameter.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Products.ProductDetailsComponents;

namespace GaldaTra.Common.Pages.Products.ProductDetails
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Products/{ProductMasterId:int}")]
    [Route("/BO/Products/{ProductMasterId:int}/{Product:int}")]
    public class ProductMasterDetailsPage : ComponentBase
    {
        [Parameter]
        public int ProductMasterId { get; set; }

        [Parameter]
        public int Product { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MasterProductDetailsPage>(0);
            builder.AddComponentParameter(1, "ProductMasterId", ProductMasterId);
            builder.AddComponentParameter(2, "ProductId", Product);
            builder.CloseComponent();
        }
    }
}
