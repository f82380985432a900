/*
 * Looks up a product by barcode and shows its details, with error messages taken from the chosen
 * dictionary. Pressing Enter runs the lookup, and the caller's OnKeyDown handler is started before
 * it. Closing clears all lookup state and reports false through VisibleChanged. Focus is kept on
 * the barcode field by calling the JavaScript Focus function whenever focus leaves while the
 * dialog is visible.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class PriceCheck
    {
        [Inject] public DictionaryService dictionaryService { get; set; }

        [Parameter] public CompanyView CompanyInfo { get; set; } = new CompanyView();
        [Parameter] public PosProfileView posProfile { get; set; } = new PosProfileView();
        [Inject] public PosProductService posProductService { get; set; }
        [Inject] public IJSRuntime jSRuntime { get; set; }
        [Inject] public BillingHelperMethods _HelperMethods { get; set; }

        [Parameter] public bool Visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }

        public ElementReference AmountLineElement;

        [Parameter] public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; } = EventCallback<KeyboardEventArgs>.Empty;

        string Barcode { get; set; } = string.Empty;
        string message { get; set; } = string.Empty;
        ProductView Productinfo = new ProductView();

        bool showdetails = false;
        bool hasFocus = false;

        private async Task SubmitBarcode()
        {
            // Clears the previous message so that a successful lookup shows none.
            message = string.Empty;
            if (string.IsNullOrWhiteSpace(Barcode))
            {
                // Empty or whitespace input is rejected before any service call is made.
                message = dictionaryService.ChosenDictionary["Invalid Operation"];
                return;
            }

            ProductView? product = null;

            // A thrown exception and a null result both end with the same not-found message, and
            // the previous Productinfo and showdetails stay as they were.
            try
            {
                product = await posProductService.GetProduct(Barcode); // Fetch the product
            }
            catch (Exception)
            {
                message = dictionaryService.ChosenDictionary["Product was not found"];
                StateHasChanged();
                return;
            }

            if (product == null) // If no product is found, display a simple error message
            {
                message = dictionaryService.ChosenDictionary["Product was not found"];
                StateHasChanged();
                return;
            }

            Productinfo = product;
            showdetails = true;
            // The barcode is cleared only on success, so a failed code stays in the field for
            // correction.
            Barcode = string.Empty;

            StateHasChanged();
        }

        private async void HandleKeyDown(KeyboardEventArgs e)
        {


            // The caller's handler is started but not awaited, so the lookup on Enter can run
            // while it is still going.
            if (OnKeyDown.HasDelegate)
            {
                HandleKeyDownEvent(e);
            }

            if (e.Key == "Enter")
            {
                await SubmitBarcode();
            }
        }
        private async void HandleKeyDownEvent(KeyboardEventArgs args)
        {
            await OnKeyDown.InvokeAsync(args);
        }

        void Close()
        {
            message = string.Empty;
            Barcode = string.Empty;
            showdetails = false;
            // An empty ProductView replaces the old one, so a reopened dialog shows no stale
            // product.
            Productinfo = new ProductView();

            VisibleChanged.InvokeAsync(false);
        }

        public void OnFocusIn(FocusEventArgs e)
        {
            hasFocus = true;
        }

        public async Task OnFocusOutAsync(FocusEventArgs e)
        {
            hasFocus = false;
            // Focus is taken back as soon as it leaves, and any failure is swallowed here, unlike
            // SetFocusAsync, which rethrows.
            try
            {
                await SetFocusAsync(); // Keep focus after Focus out
            }
            catch (Exception)
            {
            }
        }

        public async Task SetFocusAsync()
        {
            // While hidden, the method does nothing, so a closed dialog never takes focus back.
            if (!Visible) //Do not set focus if the dialog is hidden
                return;

            hasFocus = true;
            try
            {
                await jSRuntime.InvokeVoidAsync("Focus", "Amount-line");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
