/*
 * Lists the documents in a stock header's HeadersUseReferences, each as a reference number with an
 * eye button. Pressing the button reports that document's id and type to the owner, tells the
 * owner to hide the list, and then navigates to the document's page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SoldaRa.Shared.Helpers;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.Transactions.Common;

namespace GaldaTra.Common.Pages.Transactions.Components
{
    /// <summary>
    /// The return documents that reference a stock document, one row each; opening one tells the
    /// owner through CallBackSource and goes to the return's page.
    /// </summary>
    public class SalesReturnGridComponent : ComponentBase
    {
        [Inject] public NavigationManager NavigationManager { get; set; }

        [Parameter] public StockHeader SalesHeader { get; set; }
        [Parameter] public bool ShowReturns { get; set; }
        [Parameter] public EventCallback<bool> ShowReturnsChanged { get; set; }
        [Parameter] public EventCallback<ExternalCallBacks> CallBackSource { get; set; }

        /// <summary>
        /// The return document the user opened.
        /// </summary>
        public class ExternalCallBacks
        {
            public int Id { get; set; }
            public byte DocumentTypeId { get; set; }
        }

        private async Task Open(HeadersUseReferenceDto reference)
        {
            // The owner learns which document was opened and is told to hide the list, both before
            // the navigation leaves the page.
            await CallBackSource.InvokeAsync(new ExternalCallBacks { Id = reference.Id, DocumentTypeId = reference.DocumentTypeId });
            await ShowReturnsChanged.InvokeAsync(false);
            // Purchase returns go to /BO/PurchaseReturn and any other type goes to /BO/SaleReturn;
            // a purchase return with Id 42 opens /BO/PurchaseReturn/42.
            var route = reference.DocumentTypeId == DocumentTypes.PurchaseReturn ? "/BO/PurchaseReturn" : "/BO/SaleReturn";
            NavigationManager.NavigateTo($"{route}/{reference.Id}");
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null header or a null reference list renders nothing.
            foreach (var reference in SalesHeader?.HeadersUseReferences ?? new())
            {
                builder.OpenElement(0, "div");
                // Keyed by id, so Blazor matches rows to their documents when the list changes.
                builder.SetKey(reference.Id);
                builder.AddAttribute(1, "class", "retreive-div");
                builder.OpenElement(2, "span");
                builder.AddContent(3, reference.ReferenceNumber);
                builder.CloseElement();
                builder.OpenComponent<MdButton>(4);
                builder.AddComponentParameter(5, "IconClass", "fa-regular fa-eye");
                builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, () => Open(reference)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
    }
}
