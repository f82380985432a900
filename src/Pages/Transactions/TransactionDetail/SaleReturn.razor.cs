/*
 * Serves /BO/SaleReturn/{id} and /BO/SaleReturn/New by rendering a StockDetailComponent set up for
 * the SaleReturn type, its base route and its screen code. It forwards the route id and an
 * optional query value.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail;


[Authorize]
[Layout(typeof(MainLayout))]
[Route("/BO/SaleReturn/{DocumentId:int}")]
[Route("/BO/SaleReturn/New")]
public class SaleReturn : ComponentBase
{
    [Parameter]
    public int DocumentId { get; set; }

    /// <summary>
    /// Filled from the matching query string key, and null when the key is absent.
    /// </summary>
    [SupplyParameterFromQuery]
    [Parameter]
    public string? RetrieveReferenceNumber { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<StockDetailComponent>(0);
        builder.AddComponentParameter(1, "DocumentTypeId", (byte)InventoryTransactionHeaderId.SaleReturn);
        // With the New route no id is bound, so the child gets 0.
        builder.AddComponentParameter(2, "DocumentId", DocumentId);
        builder.AddComponentParameter(3, "BaseRoute", "/BO/SaleReturn");
        builder.AddComponentParameter(4, "ScreenCode", "SRTN");
        builder.AddComponentParameter(5, "RetrieveReferenceNumber", RetrieveReferenceNumber);
        builder.CloseComponent();
    }
}
