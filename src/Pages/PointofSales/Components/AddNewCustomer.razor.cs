/*
 * Holds the state and actions behind the add-customer dialog. OpenDialog loads currencies and
 * loyalty settings, opens the dialog and presets the currency. The form then edits ActiveCustomer
 * and SelectedCountry. CreateCustomer validates the input, asks the server whether the customer
 * already exists, fills in registration data and bonus points, saves, and hands the saved customer
 * to NewCustomerCreated. The IsVisible setter replaces ActiveCustomer on every real visibility
 * change, so writes to the customer must come after a visibility change, not before it.
 */
using System.Text.RegularExpressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    public partial class AddNewCustomer
    {
        [Inject] public PosCustomersService posCustomersService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public IToastService ToastService { get; set; }
        [Inject] private LanguageHelper lang { get; set; }
        [Inject] public DictionaryService DictionaryService { get; set; }
        [Inject] public PosCountryService countryService { get; set; }
        [Inject] public PosLoyaltyPgrmService posLoyaltyPgrmService { get; set; }
        [Inject] public UserLocationAccessService UserLocationAccessService { get; set; }
        [Inject] public CurrencyService CurrencyService { get; set; }
        [Inject] public SharedAuthService sharedAuthService { get; set; }

        [Parameter] public EventCallback<PosCustomerView> NewCustomerCreated { get; set; }

        /// <summary>
        /// Holds the two-letter code from the country drop-down. An empty value means no country
        /// was picked, which CreateCustomer rejects.
        /// </summary>
        private string SelectedCountry { get; set; } = String.Empty;
        private Boolean ShowAddButtom { get; set; }
        private String CustomerErrorMessage { get; set; } = String.Empty;
        public Boolean Render { get; set; }
        public Boolean ShowSaveDialogBox { get; set; }
        public PosCustomerView ActiveCustomer { get; set; } = new PosCustomerView();
        public LoyaltyPgrmSettingsView LoyaltyPgrmSettings { get; set; } = new LoyaltyPgrmSettingsView();
        public IEnumerable<Currencies> Currencies { get; set; }


        private bool _IsVisible;
        [Parameter]
        public bool IsVisible
        {
            get { return _IsVisible; }
            // Only a real change gets past the guard. Each opening or closing discards the current
            // ActiveCustomer and notifies the parent, while setting the same value again does
            // nothing.
            set
            {
                if (_IsVisible == value) return; // Prevent unnecessary updates
                _IsVisible = value;
                ActiveCustomer = new PosCustomerView();
                IsVisibleChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        public async Task OpenDialog()
        {
            // If either load throws, the dialog still opens. LoyaltyPgrmSettings becomes null,
            // which hides the bonus note and skips bonus points on save.
            try
            {
                this.Currencies = await this.CurrencyService.GetCurrencies();
                this.LoyaltyPgrmSettings = await posLoyaltyPgrmService.GetLoyaltyPgrmSettings();
            }
            catch (Exception ex)
            {
                this.LoyaltyPgrmSettings = null;
            }
            IsVisible = true;
            // This line must follow IsVisible = true, because that setter replaces ActiveCustomer.
            // Set any earlier, the preset currency would be lost.
            this.ActiveCustomer.CurrencyId = this.sharedAuthService.ActiveCompany.MainCurrencyId;
            StateHasChanged();
        }
        public void VisibleChanged(Boolean args)
        {
            IsVisible = args;
        }
        public void Discard()
        {
            IsVisible = false;
            ShowAddButtom = false;
            ActiveCustomer = new PosCustomerView();
            CustomerErrorMessage = String.Empty;
        }
        public bool IsValidEmail(string email)
        {
            string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            return Regex.IsMatch(email, pattern);
        }
        public async Task CreateCustomer()
        {
            // Hiding the confirmation box first means it closes on every path below.
            ShowSaveDialogBox = false;

            // The checks run in order and stop at the first failure, leaving its text in
            // CustomerErrorMessage. The order is: required fields, email format when an email is
            // given, phone number for the country, then name clash.
            if (String.IsNullOrEmpty(SelectedCountry) || String.IsNullOrEmpty(ActiveCustomer.Name) || String.IsNullOrEmpty(ActiveCustomer.Contact))
            {
                CustomerErrorMessage = DictionaryService.GetDictionaryValue("Name, Country and Phone Fields are Compulsory");
            }
            else if (!String.IsNullOrEmpty(ActiveCustomer.Email) && !IsValidEmail(ActiveCustomer.Email))
            {
                CustomerErrorMessage = DictionaryService.GetDictionaryValue("Email Field is Incorrect");
            }
            else if (countryService.IsValidPhoneNumber(ActiveCustomer.Contact, SelectedCountry) == false)
            {
                CustomerErrorMessage = DictionaryService.GetDictionaryValue("Phone Number or Country Is Not Valid");
            }
            else if (await posCustomersService.UniqueCustomerName(ActiveCustomer.Id,ActiveCustomer.Name))
            {
                CustomerErrorMessage = DictionaryService.GetDictionaryValue("A customer with the same name already exists");
            }
            else
            {
                String FormattedNumber = countryService.FormatPhoneNumber(ActiveCustomer.Contact, SelectedCountry);
                ResponseDto existsResponse = await posCustomersService.CheckIfCustomerExsists(FormattedNumber.Trim(), String.IsNullOrEmpty(ActiveCustomer.Email) ? "" : ActiveCustomer.Email.Trim());
                // A successful existence check means the save goes ahead. Otherwise the returned
                // Message is localized and shown.
                if (existsResponse.IsSuccessfull)
                {
                    // An Id of 0 marks the customer as a new record.
                    ActiveCustomer.Id = 0;
                    ActiveCustomer.Contact = FormattedNumber;
                    ActiveCustomer.RegistrationTypeName = null;
                    ActiveCustomer.RegistrationType = 4;
                    ActiveCustomer.RegistrationDate = DateTime.Now;

                    List<UserLocationAccessView> userLocations = (await UserLocationAccessService.GetUserLocations(false)).ToList();
                    // The user's default location is preferred, then the first location. With no
                    // locations, RegistrationLocation becomes null.
                    UserLocationAccessView userLocation = userLocations.FirstOrDefault(v => v.IsDefault) ?? userLocations.FirstOrDefault();
                    ActiveCustomer.RegistrationLocation = userLocation?.LocationId;

                    // With BonusPts 50, the customer starts with 50 points and one "Bonus Points"
                    // history entry of 50 dated at registration. Otherwise the customer starts
                    // with zero points and an empty history.
                    if (LoyaltyPgrmSettings != null && LoyaltyPgrmSettings.BonusPts > 0)
                    {
                        ActiveCustomer.TotalRoyaltyPts = LoyaltyPgrmSettings.BonusPts;
                        PosCustomerPtsView PosCustomerPts = new PosCustomerPtsView { Id = 0, PosCustomersId = 0, NetAmount = 0, PtsReceived = LoyaltyPgrmSettings.BonusPts, TransactionDate = ActiveCustomer.RegistrationDate, Description = "Bonus Points", InvoiceHeaderGuid = String.Empty };
                        ActiveCustomer.PosCustomersPts = new() { PosCustomerPts };
                    }
                    else
                    {
                        ActiveCustomer.TotalRoyaltyPts = 0;
                        ActiveCustomer.PosCustomersPts = new();
                    }
                    var Random = new Random();
                    // The barcode is a random number, then the last four characters of the
                    // formatted contact, then another random number, then "PB01". Each random part
                    // is below a bound drawn from 1000 to 9999, so it can have one to four digits.
                    // For example, "372" + "4567" + "8120" + "PB01" gives "37245678120PB01".
                    ActiveCustomer.Barcode = $"{Random.Next(Random.Next(1000, 10000))}" + $"{ActiveCustomer.Contact.Substring(ActiveCustomer.Contact.Length - 4)}" + $"{Random.Next(Random.Next(1000, 10000))}" + "PB01";
                    PosCustomerView response = await posCustomersService.AddCustomers(ActiveCustomer);
                    ToastService.ShowSuccess(DictionaryService.GetDictionaryValue("Customer was added successfully."));

                    // Setting IsVisible to false resets ActiveCustomer, so the saved response is
                    // assigned only after it. The response is then passed to the parent and
                    // replaced by a fresh customer for the next entry.
                    IsVisible = false;
                    ActiveCustomer = response;
                    await NewCustomerCreated.InvokeAsync(ActiveCustomer);
                    ActiveCustomer = new PosCustomerView();
                    await InvokeAsync(StateHasChanged);
                }
                else
                {
                    CustomerErrorMessage = DictionaryService.GetDictionaryValue(existsResponse.Message);
                }
            }
        }
    }
}
