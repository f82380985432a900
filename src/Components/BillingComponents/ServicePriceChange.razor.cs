/*
 * Backs a dialog that edits a ProductView bound by the parent together with Visibility. Saving
 * hands Product to OnSave and then hides the dialog. Enter on either the main or the numeric
 * keypad saves through ConfirmSave. A save that throws is shown as an error toast while the dialog
 * stays open.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Blazored.Toast.Services;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using System.Threading.Tasks;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class ServicePriceChange : ComponentBase
    {
        private bool _Visibility;
        [Inject] public IToastService toastService { get; set; }
        [Inject] public DictionaryService DictionaryService { get; set; }

        [Parameter]
        public bool Visibility
        {
            get => _Visibility;
            set
            {
                // Only real changes pass, and each one is reported through VisibilityChanged
                // without awaiting, whether it came from the parent or from CancelClick or
                // ConfirmSave.
                if (_Visibility == value) return;
                _Visibility = value;
                VisibilityChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<bool> VisibilityChanged { get; set; }

        private ProductView _Product = new ProductView();
        [Parameter]
        public ProductView Product
        {
            get => _Product;
            set
            {
                if (_Product == value) return;
                _Product = value;
            }
        }

        [Parameter]
        public EventCallback<ProductView> ProductChanged { get; set; }
        [Parameter] public EventCallback<ProductView> OnSave { get; set; }


        public void CancelClick()
        {
            Visibility = false;
            // Swaps in a fresh empty ProductView so the cancelled values are not kept in this
            // component.
            Product = new();
        }

        public async Task keyboardEnterClicked(KeyboardEventArgs e)
        {
            // e.Code names the physical key, so both Enter keys match and every other key is
            // ignored.
            switch (e.Code)
            {
                case "Enter":
                case "NumpadEnter":
                    await ConfirmSave();
                    break;
                default:
                    break;
            }
        }

        public async Task ConfirmSave()
        {
            try
            {
                await OnSave.InvokeAsync(Product);
                // Reached only when OnSave completes without throwing; otherwise the catch shows
                // ex.Message in a toast and Visibility stays true.
                Visibility = false;
            }
            catch (System.Exception ex)
            {
                toastService.ShowError(ex.Message);
            }

        }
    }
}
