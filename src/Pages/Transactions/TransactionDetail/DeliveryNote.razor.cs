/*
 * Serves /BO/DeliveryNote/{id} and /BO/DeliveryNote/New by rendering a StockDetailComponent set up
 * for the DeliveryNote type, its base route and its screen code. It forwards the route id and an
 * optional query value, and holds no other state.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/BO/DeliveryNote/{DocumentId:int}")]
[Route("/BO/DeliveryNote/New")]
public class DeliveryNote : ComponentBase
{
    [Parameter]
    public int DocumentId { get; set; }

    /// <summary>
    /// Bound from the query string key of the same name; it is null when the key is absent.
    /// </summary>
    [SupplyParameterFromQuery]
    [Parameter]
    public string? RetrieveReferenceNumber { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<StockDetailComponent>(0);
        builder.AddComponentParameter(1, "DocumentTypeId", (byte)InventoryTransactionHeaderId.DeliveryNote);
        // On the New route no id is bound, so the child receives the int default of 0.
        builder.AddComponentParameter(2, "DocumentId", DocumentId);
        builder.AddComponentParameter(3, "BaseRoute", "/BO/DeliveryNote");
        builder.AddComponentParameter(4, "ScreenCode", "DLVN");
        builder.AddComponentParameter(5, "RetrieveReferenceNumber", RetrieveReferenceNumber);
        builder.CloseComponent();
    }
}
