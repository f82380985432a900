/*
 * Serves /BO/Adjustments/{id} and /BO/Adjustments/New by rendering an AdjustmentComponent set up
 * for the Adjustments document type, its base route and its screen code. The page keeps no state
 * of its own, and each render rebuilds the child from the current route value.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Adjustments/{DocumentId:int}")]
    [Route("/BO/Adjustments/New")]
    public class Adjustment : ComponentBase
    {
        [Parameter]
        public int DocumentId { get; set; }

        [SupplyParameterFromQuery]
        [Parameter]
        public string? RetrieveReferenceNumber { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AdjustmentComponent>(0);
            builder.AddComponentParameter(1, "DocumentTypeId", (byte)InventoryTransactionHeaderId.Adjustments);
            // The route id is passed under the name POId. On the New route DocumentId is not
            // supplied and keeps its default of 0.
            builder.AddComponentParameter(2, "POId", DocumentId);
            builder.AddComponentParameter(3, "BaseRoute", "/BO/Adjustments");
            builder.AddComponentParameter(4, "ScreenCode", "IIA");
            builder.CloseComponent();
        }
    }
}
