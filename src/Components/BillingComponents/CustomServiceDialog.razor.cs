/*
 * Dialog logic for entering a custom service line on a bill. Company info and the billing profile
 * load once at startup. Showing or hiding the dialog starts a fresh product and reports the new
 * visibility to the parent. Saving checks the discount, turns a percentage into an amount (adding
 * sales tax when the price excludes tax), passes the product to OnSave and closes the dialog.
 */
using Blazored.Toast.Configuration;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class CustomServiceDialog
    {
        [Inject] public IToastService toastService { set; get; }
        [Inject] public DictionaryService DictionaryService { get; set; }
        [Inject] public BillingCompanyService CompanyService { get; set; }
        [Inject] public BillingProfileService PosProfileService { get; set; }
        public CompanyView CompanyInfo { get; set; } = new CompanyView();
        public PosProfileView PosProfile { get; set; } = new PosProfileView();
        ProductView? _Product = new ProductView();

        private bool _Visibility;
        [Parameter]
        public bool Visibility
        {
            get { return _Visibility; }
            set
            {

                // Only a real change resets the product and notifies the parent, so assigning the
                // same value keeps entered data.
                if (_Visibility == value) return;

                _Visibility = value;
                _Product = new ProductView();
                VisibilityChanged.InvokeAsync(value);
            }
        }

        [Parameter] public EventCallback<bool> VisibilityChanged { get; set; }
        [Parameter] public EventCallback<ProductView?> ProductChanged { get; set; }
        [Parameter] public EventCallback<ProductView?> OnSave { get; set; }

        protected async override Task OnInitializedAsync()
        {
            // The company's SalesTaxPercentage is used by ConfirmSave. Until this finishes, the
            // default CompanyView is used.
            this.CompanyInfo = await CompanyService.GetCompanyInfo();
            this.PosProfile = await PosProfileService.GetProfile();
        }

        public void CancelClick()
        {
            this.Visibility = false;
            _Product = new ProductView();
        }

        public async Task keyboardEnterClicked(KeyboardEventArgs e)
        {
            string code = e.Code;
            // Both the main Enter key and the keypad Enter submit the form.
            if (code == "Enter" || code == "NumpadEnter")
                await ConfirmSave();
        }

        public async Task ConfirmSave()
        {
            try
            {
                if (_Product.IsDiscountPrecentage)
                {
                    // A percentage must be at least 0 and below 100.
                    if (_Product.DiscountAmount >= 100 || _Product.DiscountAmount < 0)
                    {
                        toastService.ShowError(DictionaryService.GetDictionaryValue("Discount percentage is not valid"));
                        return;
                    }
                }

                // Example: Price 200, 10% and not tax inclusive, with a tax rate of 5 gives 20 + 1
                // = 21.
                decimal _discount = _Product.IsDiscountPrecentage ? _Product.Price * (_Product.DiscountAmount / 100) : _Product.DiscountAmount;
                _discount += _Product.IsDiscountPrecentage && !_Product.IsTaxInclusive ? _discount * (CompanyInfo.SalesTaxPercentage / 100) : 0;

                // A zero discount passes. Any other discount must stay below the price.
                if (_discount != 0 && _discount >= _Product.Price)
                {
                    toastService.ShowError(DictionaryService.GetDictionaryValue("Invalid Service Amount"));
                    return;
                }

                _Product.DiscountAmount = _discount;
                await OnSave.InvokeAsync(_Product);
                // Closing replaces _Product through the setter, so the parent keeps the saved
                // instance.
                this.Visibility = false;
            }
            catch (Exception ex)
            {
                // On any exception the message is shown and the dialog stays open.
                toastService.ShowError(ex.Message);
            }
        }
    }
}
