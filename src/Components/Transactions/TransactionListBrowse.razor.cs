/*
 * Lets the user pick a source document to base the current document on. OnParametersSetAsync maps
 * DocumentTypeId to the source types it may draw from and reloads the document type list from
 * GrnService; ShowDocType and GetDocumentTypeName read these two lists. OpenVoucherComp runs the
 * parent's ValidateBeforeOpen callback and shows the picker only if it does not throw.
 * OnRefSeleceted hands the chosen reference number to the parent under a loading indicator. When
 * PartnerId is set, FilterList limits the results to that supplier, and OnClose clears the
 * filtering on List5.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.Helpers;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.Components.Transactions
{
    public partial class TransactionListBrowse
    {
        /// <summary>
        /// Can be null, which OnClose checks before clearing filters.
        /// </summary>
        public InventoryStockHeaders List5 { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public Blazored.Toast.Services.IToastService ToastService { get; set; }

        [Inject]
        public GrnService GrnService { get; set; }

        public bool IsVoucherCompVisible { get; set; }

        [Parameter]
        public EventCallback<string> ReferenceNumberChoosen { get; set; }

        [Parameter]
        public byte DocumentTypeId { get; set; }

        [Parameter]
        public EventCallback ValidateBeforeOpen { get; set; }

        public string DocName { get; set; } = string.Empty;

        public List<byte> DocumentTypesToRetrieveFrom { get; set; } = new();

        public List<DocStatuses> DocumentStatusIdToFilter { get; set; } = new();

        [Parameter]
        public List<DocumentTypeViewModel> DocumentsTypes { get; set; } = new();

        [Inject]
        private LoadingService LoadingService { get; set; }

        private List<WhereFilter> FilterList
        {
            get
            {
                // A null or zero PartnerId gives no filter list at all: the result is null, not an
                // empty list.
                if (PartnerId == null || PartnerId == 0)
                    return null;

                // The one filter matches SupplierId to PartnerId; for example, PartnerId 7 keeps
                // only rows where SupplierId equals 7.
                var supplierFilter = new WhereFilter
                {
                    Condition = "or",
                    Field = "SupplierId",
                    value = PartnerId,
                    Operator = "equal"   
                };
                return new List<WhereFilter>
                {
                    supplierFilter
                };
            }
        }

        [Parameter]
        public int? PartnerId { get; set; }


        public string GetDocumentTypeName(byte docTypeId)
        {
            // Returns an empty string if the id is unknown or the types have not been loaded yet.
            return DocumentsTypes.FirstOrDefault(x => x.Id == docTypeId)?.DocumentName ?? string.Empty;
        }

        protected override async Task OnParametersSetAsync()
        {
            DocumentTypesToRetrieveFrom = GetDocTypesIds(DocumentTypeId);
            // The list is reloaded on every parameter change and replaces any DocumentsTypes value
            // passed in as a parameter.
            DocumentsTypes = (await GrnService.getDocumentTypes()).ToList();
        }

        public async Task OpenVoucherComp()
        {
            try
            {
                // An exception thrown by the parent's validation is shown as a warning toast, and
                // the picker stays hidden.
                await ValidateBeforeOpen.InvokeAsync();
            }
            catch (Exception ex)
            {
                ToastService.ShowWarning(ex.Message);
                return;
            }
            IsVoucherCompVisible = true;
        }

        public async Task OnRefSeleceted(string refNo)
        {
            try
            {
                LoadingService.ShowLoading();

                // If the parent throws, the catch only hides the loading indicator, so
                // IsVoucherCompVisible stays true.
                await ReferenceNumberChoosen.InvokeAsync(refNo);
                IsVoucherCompVisible = false;
                LoadingService.HideLoading();
            }
            catch(Exception ex)
            {
                LoadingService.HideLoading();
            }
        }

        public async Task OnClose()
        {
            if(List5 is not null)
            {
                await List5.ClearFiltering();
            }
        }

        public bool ShowDocType(byte docTypeId)
        {
            // True only for types returned by GetDocTypesIds for the current DocumentTypeId.
            if (DocumentTypesToRetrieveFrom.Contains(docTypeId))
            {
                return true;
            }
            return false;
        }

        public List<byte> GetDocTypesIds(byte typeId)
        {
            var docTypes = new List<byte>();

            // A purchase return draws only from GRNs, and a sale return from POS draws only from
            // delivery notes. Any other type gives an empty list, so ShowDocType returns false for
            // every type.
            switch (typeId)
            {
                case DocumentTypes.PurchaseReturn:
                    docTypes.Add(DocumentTypes.GRN);
                    break;
                case DocumentTypes.SaleReturnFromPos:
                    docTypes.Add(DocumentTypes.DeliveryNote);
                    break;
            }
             return docTypes;
        }
    }
}
