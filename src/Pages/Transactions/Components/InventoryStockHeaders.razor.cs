/*
 * Wraps a StockHeadersComponent, passing its parameters through and building the list's data URL
 * from the document type and caller. OnParametersSet picks the API controller before each render,
 * so the URL built in BuildRenderTree follows the current DocumentTypeId. The child instance
 * captured while rendering lets ClearFiltering delegate to it, so ClearFiltering must only be
 * called after the first render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;
using SoldaRa.Shared.Helpers;

namespace GaldaTra.Common.Pages.Transactions.Components;
public class InventoryStockHeaders : ComponentBase
{
    [Parameter, EditorRequired]
    public string ScreenCode { get; set; } = string.Empty;

    [Parameter]
    public int CallerId { get; set; } = 1;

    [Parameter, EditorRequired]
    public string BaseRoute { get; set; } = string.Empty;

    [Parameter]
    public bool ShowSupplier { get; set; } = true;

    [Parameter, EditorRequired]
    public byte DocumentTypeId { get; set; }

    [Parameter]
    public EventCallback<string> ReferenceNumber { get; set; }

    [Parameter]
    public List<WhereFilter>? ExtraFilters { get; set; }


    [Parameter]
    public RenderFragment? TopCenterContent { get; set; }

    /// <summary>
    /// Overwritten by OnParametersSet, which runs before every render, so this starting value is
    /// not what the first render uses.
    /// </summary>
    public string ControllerName { get; set; } = "Grn/ListDocumentHeaders";
    public StockHeadersComponent? HeadersList { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<StockHeadersComponent>(0);
        builder.AddComponentParameter(1, "ExtraFilters", this.ExtraFilters);
        builder.AddComponentParameter(2, "BaseRoute", this.BaseRoute);
        builder.AddComponentParameter(3, "CallerId", this.CallerId);
        builder.AddComponentParameter(4, "DocumentTypeId", this.DocumentTypeId);
        builder.AddComponentParameter(5, "ScreenCode", this.ScreenCode);
        builder.AddComponentParameter(6, "ShowSupplier", this.ShowSupplier);
        // For example, a type ID of 3 that is not a purchase-order type, with CallerId 1, gives
        // "api/Grn/ListDocumentHeaders?typeId=3&callerId=1".
        var dataUrl = $"api/{this.ControllerName}?typeId={this.DocumentTypeId}&callerId={this.CallerId}";
        builder.AddComponentParameter(7, "DataUrl", dataUrl);
        // Re-raises the child's reference event through this component's own ReferenceNumber
        // callback.
        builder.AddComponentParameter(8, "ReferenceNumber",
            EventCallback.Factory.Create<string>(this, async (string reference) => await this.ReferenceNumber.InvokeAsync(reference)));
        RenderFragment topCenter = content => content.AddContent(10, this.TopCenterContent);
        builder.AddAttribute(9, "TopCenterContent", topCenter);
        builder.AddComponentReferenceCapture(11, component => this.HeadersList = (StockHeadersComponent)component);
        builder.CloseComponent();
    }

    protected override void OnParametersSet() {
        // Both purchase-order document types read from the PurchaseOrder controller; every other
        // type falls back to Grn.
        if (this.DocumentTypeId == (int)DocumentTypes.PurchaseOrder ||
            this.DocumentTypeId == (int)DocumentTypes.PurchaseOrderDelivery) {
            this.ControllerName = "PurchaseOrder/ListDocumentHeaders";
        } else {
            this.ControllerName = "Grn/ListDocumentHeaders";
        }
    }

    public async Task ClearFiltering() {
        await this.HeadersList!.ClearFiltering();
    }

}
