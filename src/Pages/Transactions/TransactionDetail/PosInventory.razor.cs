/*
 * Serves /BO/POSInventoryInvoice/{id} by rendering a POSDetailComponent set up for the
 * POSInventoryInvoice type, its base route and its screen code. The page keeps no state beyond the
 * route id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/POSInventoryInvoice/{DocumentId:int}")]
    public class PosInventory : ComponentBase
    {
        [Parameter]
        public int DocumentId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<POSDetailComponent>(0);
            builder.AddComponentParameter(1, "DocumentTypeId", (byte)InventoryTransactionHeaderId.POSInventoryInvoice);
            // This page has only the id route, so DocumentId always comes from the URL. It is
            // passed to the child under the name HeaderId.
            builder.AddComponentParameter(2, "HeaderId", DocumentId);
            builder.AddComponentParameter(3, "BaseRoute", "/BO/POSInventoryInvoice");
            builder.AddComponentParameter(4, "ScreenCode", "SPOS");
            builder.CloseComponent();
        }
    }
}
