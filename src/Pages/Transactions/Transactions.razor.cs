/*
 * Lists sales documents through one InventoryStockHeaders child that switches between delivery
 * notes, sale returns and POS inventory invoices. DocumentTypeId, ScreenCode and BaseRoute hold
 * the selection, and each render passes them to the child. ChangeDocumentType sets all three,
 * whether it is called from a button or from the optional integer route segment. Captions are
 * translated with the screen dictionary loaded for ScreenDictCode.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Transactions
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Sales")]
    [Route("/BO/Sales/{SetDocumentType:int}")]
    public class SaleTransactions : ComponentBase
    {
        [Inject] public DictionaryService DictionarySrv { get; set; }
        [Parameter]
        public int? SetDocumentType { get; set; }

        /// <summary>
        /// Key of the screen dictionary that is loaded on init and read by Translate.
        /// </summary>
        public int ScreenDictCode { get; set; } = 3399;
        /// <summary>
        /// These starting values match the DeliveryNote case of ChangeDocumentType, so a plain
        /// /BO/Sales visit opens on delivery notes.
        /// </summary>
        public byte DocumentTypeId { get; set; } = InventoryTransactionHeaderId.DeliveryNote.GetByteValue();
        public string ScreenCode { get; set; }= "DLVN";
        public string BaseRoute { get; set; } = "/BO/DeliveryNote";

        public string Translate(string key) => DictionarySrv.GetDictionaryValue(key, ScreenDictCode);

        /// <summary>
        /// Filled by the reference capture during rendering, so it is null until the child has
        /// rendered once.
        /// </summary>
        public InventoryStockHeaders HeadersListComponent { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await DictionarySrv.PrepareScreenDictionaryAsync(ScreenDictCode);
        }

        /// <summary>
        /// Runs on every parameter set, so navigating to /BO/Sales/{n} on a live page applies the
        /// new type. Without a segment the current selection is left alone.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (SetDocumentType is not null)
            {
                ChangeDocumentType((byte)SetDocumentType.GetValueOrDefault((int)InventoryTransactionHeaderId.DeliveryNote));
            }
        }

        /// <summary>
        /// No StateHasChanged is needed here. After a click, the EventCallback created with this as
        /// receiver re-renders the page. After OnParametersSet, the normal render follows. An id
        /// matching no case changes only DocumentTypeId.
        /// </summary>
        public void ChangeDocumentType(byte typeId)
        {
            DocumentTypeId = typeId;

            switch (typeId)
            {
                case  (byte)InventoryTransactionHeaderId.DeliveryNote:
                    ScreenCode = "DLVN";
                    BaseRoute = "/BO/DeliveryNote";
                    break;
                case (byte)InventoryTransactionHeaderId.SaleReturn:
                    ScreenCode = "SRTN";
                    BaseRoute = "/BO/SaleReturn";
                    break;
                case (byte)InventoryTransactionHeaderId.POSInventoryInvoice:
                    ScreenCode = "SPOS";
                    BaseRoute = "/BO/POSInventoryInvoice";
                    break;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<InventoryStockHeaders>(0);
            builder.AddComponentParameter(1, "DocumentTypeId", DocumentTypeId);
            builder.AddComponentParameter(2, "CallerId", 1);
            builder.AddComponentParameter(3, "BaseRoute", BaseRoute);
            builder.AddComponentParameter(4, "ScreenCode", ScreenCode);
            builder.AddComponentParameter(5, "TopCenterContent", (RenderFragment)RenderDocumentTypeButtons);
            builder.AddComponentReferenceCapture(6, component => HeadersListComponent = (InventoryStockHeaders)component);
            builder.CloseComponent();
        }

        private void RenderDocumentTypeButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: flex; gap: 2rem; justify-content: center;");
            AddDocumentTypeButton(builder, 2, InventoryTransactionHeaderId.DeliveryNote, "Delivery Notes");
            AddDocumentTypeButton(builder, 3, InventoryTransactionHeaderId.SaleReturn, "Sale Returns");
            AddDocumentTypeButton(builder, 4, InventoryTransactionHeaderId.POSInventoryInvoice, "POS Inventory Invoices");
            builder.CloseElement();
        }

        private void AddDocumentTypeButton(RenderTreeBuilder builder, int sequence, InventoryTransactionHeaderId documentType, string caption)
        {
            var typeValue = (byte)documentType;

            // The region isolates each button's sequence numbers, so the inner numbers 0 to 4 can
            // repeat across the three buttons without clashing in the render diff.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MdButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, () => ChangeDocumentType(typeValue)));
            builder.AddComponentParameter(2, "Width", "max-content");
            // Example: with SaleReturn selected, only the Sale Returns button is purple, and
            // Delivery Notes and POS Inventory Invoices are teal.
            builder.AddComponentParameter(3, "Color", DocumentTypeId == typeValue ? MdButton.Colors.Purple : MdButton.Colors.Teal);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, Translate(caption))));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
