/*
 * Loads an existing point-of-sale customer into a dialog, validates the user's edits and saves
 * them. A caller opens the dialog with OpenEditDialog (by customer id) or
 * OpenEditDialogWithPartnerId (by partner id, optionally read-only). Either method fetches the
 * customer, splits its stored contact into a country code and a local number, and makes the dialog
 * visible. UpdateCustomerInfo runs its checks in order and stops at the first failure, putting a
 * translated message in CustomerErrorMessage. If every check passes it saves the customer, passes
 * the result to the parent through PosCustomerViewParameter and clears ActiveCustomer. Discard
 * closes the dialog without saving.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.POS;
using Blazored.Toast.Services;
using SoldaRa.Shared.Enums;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Services.General;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.ViewModels.Partners;
using GaldaTra.Common.Shared;
using Syncfusion.Blazor.Calendars;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    public partial class EditExsistingCustomer : ComponentBase
    {
        [Inject]
        public PosCustomersService posCustomersService { get; set; }

        [Inject]
        public LanguageHelper _languageHelper { get; set; }

        [Inject]
        public IToastService ToastService { get; set; }

        [Inject]
        public DictionaryService DictionaryService { get; set; }

        [Inject]
        public PosCountryService countryService { get; set; }

        [Inject]
        public CurrencyService CurrencyService { get; set; }


        [Parameter]
        public EventCallback<PosCustomerMinimalView> PosCustomerViewParameter { get; set; }

        [CascadingParameter]
        public Error Error { get; set; }


        /// <summary>
        /// A successful load sets both Render and IsVisible to true, but Discard and a successful
        /// save clear only IsVisible, so Render stays true after the first open.
        /// </summary>
        public bool Render { get; set; } = false;
        public bool IsVisible { get; set; } = false;
        public bool ShowSaveDialogBox { get; set; } = false;
        public bool ViewOnly { get; set; } = false;
        /// <summary>
        /// Looks up the key in screen dictionary ScreenDicCode, which OpenInitializedAsync prepares
        /// when the component initializes.
        /// </summary>
        public string Translate(string key) => DictionaryService.GetDictionaryValue(key, ScreenDicCode);

        /// <summary>
        /// A successful save does not clear this message; only Discard resets it.
        /// </summary>
        private string CustomerErrorMessage { get; set; } = string.Empty;

        public IEnumerable<Currencies> Currencies { get; set; }

        public GaldaTra.Common.ViewModels.POS.PosCustomerMinimalView ActiveCustomer { get; set; } = new();

        [Inject]
        LanguageHelper lang { get; set; }
        public int ScreenDicCode { get; set; } = 1332;
        protected override async Task OnInitializedAsync()
        {
            await DictionaryService.PrepareScreenDictionaryAsync(ScreenDicCode);
        }


        /// <summary>
        /// An Id of 0 means no customer, so nothing happens. Currencies are loaded only in this
        /// method, and ViewOnly is always reset to false here.
        /// </summary>
        public async Task OpenEditDialog(int Id)
        {
            if (Id == 0)
            {
                return;
            }

            Currencies = await CurrencyService.GetCurrencies();

            ViewOnly = false;

            ActiveCustomer = await posCustomersService.GetMinimalCustomerDetails(Id);
            (ActiveCustomer.CountryCode, ActiveCustomer.Contact) = countryService.GetCountryCodeAndNumber(ActiveCustomer.Contact ?? string.Empty);

            Render = true;
            IsVisible = true;
            StateHasChanged();
        }

        /// <summary>
        /// ViewOnly is set before the lookup, so it changes even when no customer is found. In that
        /// case the dialog stays closed and the previous ActiveCustomer is kept.
        /// </summary>
        public async Task OpenEditDialogWithPartnerId(int PartnerId, bool IsViewOnly = false)
        {
            if (PartnerId == 0)
            {
                return;
            }

            ViewOnly = IsViewOnly;

            var CustomerData = await posCustomersService.GetCustomerWithPartnerId(PartnerId);

            if(CustomerData == null)
            {
                return;
            }

            ActiveCustomer = CustomerData;
            (ActiveCustomer.CountryCode, ActiveCustomer.Contact) = countryService.GetCountryCodeAndNumber(ActiveCustomer.Contact ?? string.Empty);

            Render = true;
            IsVisible = true;
            StateHasChanged();
        }


        private bool IsValidEmail(string email)
        {
            string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            return Regex.IsMatch(email, pattern);
        }

        public void Discard()
        {

            IsVisible = false;

            // A new, empty instance means the next open does not show the discarded edits.
            ActiveCustomer = new();

            CustomerErrorMessage = string.Empty;
        }

        public async Task UpdateCustomerInfo()
        {
            ShowSaveDialogBox = false;

            // Name, country code and contact are required. Email is checked below only when it is
            // filled in.
            if (string.IsNullOrEmpty(ActiveCustomer.CountryCode) || string.IsNullOrEmpty(ActiveCustomer.Name) || string.IsNullOrEmpty(ActiveCustomer.Contact))
            {
                CustomerErrorMessage = Translate("Name, Country and Phone Fields are Compulsory");
                return;
            }

            if (!string.IsNullOrEmpty(ActiveCustomer.Email) && !IsValidEmail(ActiveCustomer.Email))
            {
                CustomerErrorMessage = Translate("Email Field is Incorrect");
                return;
            }

            if (!countryService.IsValidPhoneNumber(ActiveCustomer.Contact, ActiveCustomer.CountryCode))
            {
                CustomerErrorMessage = Translate("Phone Number or Country Is Not Valid");
                return;
            }

            // A true result from this call is treated as a name clash.
            if(await posCustomersService.UniqueCustomerName(ActiveCustomer.Id, ActiveCustomer.Name))
            {
                CustomerErrorMessage = Translate("A customer with the same name already exists");
                return;
            }


            // The number is formatted before the duplicate check, so the check compares it in the
            // same form that gets stored. Only the check receives the trimmed form.
            var FormattedNumber = countryService.FormatPhoneNumber(ActiveCustomer.Contact, ActiveCustomer.CountryCode);

            var ResponseCheckResult = await posCustomersService.CheckIfCustomerExsists(FormattedNumber.Trim(), ActiveCustomer.Email, ActiveCustomer.Id);
            if(!ResponseCheckResult.IsSuccessfull)
            {
                // The response message is used directly as a dictionary key, without the screen
                // code.
                CustomerErrorMessage = DictionaryService.GetDictionaryValue(ResponseCheckResult.Message);
                return;
            }

            // Contact becomes the formatted number only after every check has passed, so a failed
            // check leaves the local number in the field for the user to edit.
            ActiveCustomer.Contact = FormattedNumber;

            try
            {
                ActiveCustomer = await posCustomersService.UpdateMinimalCustomerDetails(ActiveCustomer);
                ToastService.ShowSuccess(Translate("Customer Details are saved successfully"));
                IsVisible = false;
                // The parent is notified before ActiveCustomer is reset; in the reverse order it
                // would receive an empty customer.
                await PosCustomerViewParameter.InvokeAsync(ActiveCustomer);

                ActiveCustomer = new();

                await InvokeAsync(StateHasChanged);

            }
            catch (Exception ex)
            {
                // If the save fails, the dialog stays open and the exception goes to the cascading
                // Error handler.
                await Error.ProcessError(ex);
            }
        }
    }
}
