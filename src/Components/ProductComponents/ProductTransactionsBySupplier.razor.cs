/*
 * Code-behind for a dialog that lists a product's transactions with one supplier. OpenDialog loads
 * a supplier reference by its id, copies that reference's product and supplier ids over the
 * parameter values, then sets ShowDialog and requests a re-render.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Data;
using GaldaTra.Common.Components.Dialogs;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels.Masters;
using GaldaTra.Common.ViewModels.Products;
using Syncfusion.Blazor.Grids;

namespace GaldaTra.Common.Components.ProductComponents
{
    public partial class ProductTransactionsBySupplier : ComponentBase
    {
        public bool ShowDialog { get; set; }
        [Parameter] public int ProductId { get; set; }
        [Parameter] public int SupplierId { get; set; }
        [Inject] public DictionaryService _DictionaryService { get; set; }
        [Inject] public ProductsService ProductsService { get; set; }
        /// <summary>
        /// Looks up txt in the dictionary service, always passing 4 as the second argument.
        /// </summary>
        public string TranslateTxt(string txt) => _DictionaryService.GetDictionaryValue(txt, 4);

        public TransactionDetailsModal TransactionDetailsModal { get; set; }

        /// <summary>
        /// Picks CSS classes by sign: -2 gives "number negative-number", 3 gives "number
        /// positive-number", and 0 gives an empty string.
        /// </summary>
        public string ValidateQty(double qty)
            => qty < 0 ? "number negative-number" :
            qty > 0 ? "number positive-number" : string.Empty;

		public async Task OpenDialog(int SupplierRefId)
		{
			try
			{
				SupplierReference = await ProductsService.GetSupplierReference(SupplierRefId);
				// The loaded reference replaces any ProductId and SupplierId the parent passed in.
				ProductId = SupplierReference.ProductId;
				SupplierId = SupplierReference.SupplierId;
				ShowDialog = true;

				StateHasChanged();
			}
			catch (Exception)
			{

				throw;
			}
		}

        public void ShowDocumentDetail(int headerId, byte docTypeId)
        {
        }

		public ProductSupplierReferenceDto SupplierReference { get; set; } = new();
	}
}
