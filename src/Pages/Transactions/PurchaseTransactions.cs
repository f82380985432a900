/*
 * Lists purchase documents through one InventoryStockHeaders child, switchable between goods
 * received notes and purchase returns. The selection is held in DocumentTypeId, ScreenCode and
 * BaseRoute. ChangeDocumentType updates all three, and every render passes them to the child. A
 * type can come from a button click or from the optional integer route segment. Button captions
 * come from the screen dictionary that OnInitializedAsync loads for ScreenDictCode.
 */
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
    [Route("/BO/Purchases")]
    [Route("/BO/Purchases/{SetDocumentType:int}")]
    public class PurchaseTransactions : ComponentBase
    {
        [Inject] public DictionaryService DictionarySrv { get; set; }

        [Parameter]
        public int? SetDocumentType { get; set; }

        /// <summary>
        /// Key of the screen dictionary loaded on init and read by Translate for every button
        /// caption.
        /// </summary>
        public int ScreenDictCode { get; set; } = 3400;
        /// <summary>
        /// These starting values match the GoodsReceivedNote case of ChangeDocumentType, so the
        /// page opens on goods received notes when the route carries no type.
        /// </summary>
        public byte DocumentTypeId { get; set; } = InventoryTransactionHeaderId.GoodsReceivedNote.GetByteValue();
        public string ScreenCode { get; set; }= "PGRN";
        public string BaseRoute { get; set; } = "/BO/GoodsReceivedNote";
        public string Translate(string key) => DictionarySrv.GetDictionaryValue(key, ScreenDictCode);

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree once the child has rendered, so it
        /// is null before the first render.
        /// </summary>
        public InventoryStockHeaders HeadersListComponent { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await DictionarySrv.PrepareScreenDictionaryAsync(ScreenDictCode);
        }

        /// <summary>
        /// Runs on every parameter set, including navigation between /BO/Purchases/{n} values while
        /// the page stays alive. When there is no segment, the current selection is kept.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (SetDocumentType is not null)
            {
                await ChangeDocumentType((byte)SetDocumentType.GetValueOrDefault((int)InventoryTransactionHeaderId.GoodsReceivedNote));
            }
        }

        /// <summary>
        /// An id matching neither case still becomes DocumentTypeId, but ScreenCode and BaseRoute
        /// keep their previous values.
        /// </summary>
        public async Task ChangeDocumentType(byte typeId)
        {
            DocumentTypeId = typeId;
            switch (typeId)
            {
                case (byte)InventoryTransactionHeaderId.GoodsReceivedNote:
                    ScreenCode = "PGRN";
                    BaseRoute = "/BO/GoodsReceivedNote";
                    break;
                case (byte)InventoryTransactionHeaderId.PurchaseReturn:
                    BaseRoute = "/BO/PurchaseReturn";
                    ScreenCode = "PPR";
                    break;
                default:
                    break;
            }

            // Queues a re-render so the child receives the new type, route and code, and the
            // chosen button changes colour.
            StateHasChanged();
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
            AddDocumentTypeButton(builder, 2, InventoryTransactionHeaderId.GoodsReceivedNote, "Goods Received Note");
            AddDocumentTypeButton(builder, 3, InventoryTransactionHeaderId.PurchaseReturn, "Purchase Return");
            builder.CloseElement();
        }

        private void AddDocumentTypeButton(RenderTreeBuilder builder, int sequence, InventoryTransactionHeaderId documentType, string caption)
        {
            var typeValue = (byte)documentType;

            // The region gives each button its own sequence space, so the inner numbers 0 to 4 can
            // repeat across buttons without confusing the render diff.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MdButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, async () => await ChangeDocumentType(typeValue)));
            builder.AddComponentParameter(2, "Width", "max-content");
            // Example: after Purchase Return is clicked, DocumentTypeId equals its value, so that
            // button is purple and the goods received note button is teal.
            builder.AddComponentParameter(3, "Color", DocumentTypeId == typeValue ? MdButton.Colors.Purple : MdButton.Colors.Teal);
            // The English caption also serves as the dictionary key.
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, Translate(caption))));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
