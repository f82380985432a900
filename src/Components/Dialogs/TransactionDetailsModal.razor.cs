using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;
using SoldaRa.Shared.Helpers;

namespace GaldaTra.Common.Components.Dialogs
{
    /// <summary>
    /// Hosts a modal dialog built directly on the render tree; a parent keeps a reference to it and
    /// calls OpenModal to show the detail of one document.
    /// </summary>
    public class TransactionDetailsModal: ComponentBase
    {
        private int POId { get; set; }
        private byte DocumentTypeId { get; set; }
        private bool Show { get; set; }
        [Parameter]
        public EventCallback DialogClosed { get; set; }
        /// <summary>
        /// Records which document to show and makes the dialog visible. StateHasChanged is needed
        /// because a parent calls this directly rather than through the component's own event
        /// handling, so no re-render would otherwise follow.
        /// </summary>
        public void OpenModal(int entryId, byte documentTypeId)
        {
            POId = entryId;
            DocumentTypeId = documentTypeId;
            Show = true;
            StateHasChanged();
        }

        /// <summary>
        /// Fires when the dialog reports it is closing; Show itself is reset through
        /// VisibleChanged, not here.
        /// </summary>
        public async Task HandleClose()
        {
            await DialogClosed.InvokeAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "ShowCloseIcon", true);
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "Visible", Show);
            // Two-way binding for Visible, so Show turns false when the dialog closes itself and a
            // later OpenModal is a real change.
            builder.AddComponentParameter(4, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Show = value));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildDialogContent);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogEvents>(6);
            // The Func<Task> overload drops the BeforeCloseEventArgs, so HandleClose never sees
            // them.
            builder.AddComponentParameter(7, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, new Func<Task>(HandleClose)));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n    ");
            builder.OpenComponent<DialogTemplates>(9);
            builder.AddAttribute(10, "Content", (RenderFragment)BuildDocumentDetail);
            builder.CloseComponent();
        }

        private void BuildDocumentDetail(RenderTreeBuilder builder)
        {
            // Any DocumentTypeId without a case renders empty content.
            switch (DocumentTypeId)
            {
                case DocumentTypes.GRN:
                    // Each case reserves five sequence numbers (11–15, 16–20, 21–25, 26–30), so
                    // the ranges never overlap and all stay above 10.
                    AddStockDetail(builder, 11, DocumentTypes.GRN, "PGRN", "BO/Grns");
                    break;
                case DocumentTypes.DeliveryNote:
                    AddStockDetail(builder, 16, DocumentTypes.DeliveryNote, "DLVN", "BO/DeliveryNote");
                    break;
                case DocumentTypes.PurchaseReturn:
                    AddStockDetail(builder, 21, DocumentTypes.PurchaseReturn, "PPR", "BO/PurchaseReturn");
                    break;
                case DocumentTypes.SaleReturnFromPos:
                    AddStockDetail(builder, 26, DocumentTypes.SaleReturnFromPos, "SRTN", "BO/SReturns");
                    break;
            }
        }

        /// <summary>
        /// Renders StockDetailComponent using sequence through sequence + 4, and passes the stored
        /// POId as DocumentId.
        /// </summary>
        private void AddStockDetail(RenderTreeBuilder builder, int sequence, byte documentTypeId, string screenCode, string baseRoute)
        {
            builder.OpenComponent<StockDetailComponent>(sequence);
            builder.AddComponentParameter(sequence + 1, "DocumentTypeId", documentTypeId);
            builder.AddComponentParameter(sequence + 2, "DocumentId", POId);
            builder.AddComponentParameter(sequence + 3, "ScreenCode", screenCode);
            builder.AddComponentParameter(sequence + 4, "BaseRoute", baseRoute);
            builder.CloseComponent();
        }
    }
}
