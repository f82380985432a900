/*
 * Code-behind for a point-of-sale customer dialog. It finds a customer by scanned barcode,
 * registers a new customer (giving them a generated barcode and optional bonus points), edits or
 * detaches the current customer, and turns loyalty points into a payment on the invoice. Two-way
 * bound parameters raise their Changed callbacks from their setters so the parent stays in step.
 * OnInitializedAsync loads permissions, company data, loyalty settings and the default country,
 * then sets IsRender, which gates every point conversion. Attaching a customer always sets
 * PosInvoice.PosCustomer and PosCustomerId, persists them with AddCustomerToInvoice, then asks the
 * parent to close the dialog.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.UIComponents;
using Syncfusion.Blazor.DropDowns;

namespace GaldaTra.Common.Components.BillingComponents;

public partial class CustomerModal : ComponentBase
{
    [Inject]
    public DictionaryService dictionaryService { get; set; } = default!;
    [Inject]
    public IJSRuntime jSRuntime { get; set; } = default!;
    [Inject]
    public PosCustomerService posCustomerService { get; set; } = default!;
    [Inject]
    public BillingPermissionService posPermissionService { get; set; } = default!;
    [Inject]
    public BillingCompanyService CompanyService { get; set; } = default!;
    [Inject]
    public LoyaltyPgrmSettingService loyaltyPgrmSettingService { get; set; } = default!;
    [Inject]
    public CountryService countryService { get; set; } = default!;
    [Inject]
    public PosShiftInvoiceService posInvoiceService { get; set; } = default!;
    [Inject]
    public IToastService toastService { get; set; } = default!;
    /// <summary>
    /// Stays null until initialization finishes. If loading throws, it is replaced by an empty
    /// settings object so the dialog still works without loyalty data.
    /// </summary>
    public LoyaltyPgrmSettingsView? LoyaltySettings { get; set; }

    /// <summary>
    /// Set true only as the last step of OnInitializedAsync. Until then the conversion and label
    /// helpers return 0 or an empty string instead of reading LoyaltySettings.
    /// </summary>
    private bool IsRender { get; set; } = false;
    /// <summary>
    /// Switches the dialog between the barcode/details view and the new-customer form.
    /// </summary>
    private bool AddNew { get; set; } = false;

    #region Parameters
    [Parameter]
    public EventCallback<string> Error { get; set; }
    [Parameter]
    public PosProfileView posProfile { get; set; } = new();
    [Parameter]
    public Dictionary<string, string> Perms { get; set; } = new();
    private bool _Visible;
    [Parameter]
    public bool Visible
    {
        get => _Visible;
        // Every real change of visibility, opening or closing, resets the dialog: error cleared,
        // details read-only, barcode input blank, add form hidden, and the country set to the
        // literal "BH" rather than the default loaded at initialization.
        set
        {
            // Returning early when the parent pushes back the value it just received stops the
            // reset and the callback from running a second time.
            if (_Visible == value) return;
            _Visible = value;
            CustomerErrorMessage = string.Empty;
            ReadOnly = true;
            Barcode = string.Empty;
            AddNew = false;
            SelectedCountry = "BH";

            VisibleChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<bool> VisibleChanged { get; set; }
    [Parameter]
    public EventCallback<RedeemPointsView> AddPayment { get; set; } = EventCallback<RedeemPointsView>.Empty;
    [Parameter]
    public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; } = EventCallback<KeyboardEventArgs>.Empty;
    private bool _ChosenFromOptions = false;
    [Parameter]
    public bool ChosenFromOptions
    {
        get => _ChosenFromOptions;
        set
        {
            if (_ChosenFromOptions == value) return;
            _ChosenFromOptions = value;
            ChosenFromOptionsChanged.InvokeAsync(value);
        }
    }

    [Parameter]
    public EventCallback<bool> ChosenFromOptionsChanged { get; set; }
    private InvoiceHeaderViewModel _PosInvoice = new();
    [Parameter]
    public InvoiceHeaderViewModel PosInvoice
    {
        get => _PosInvoice;
        set
        {
            if (_PosInvoice == value) return;

            _PosInvoice = value;
            PosInvoiceChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<InvoiceHeaderViewModel> PosInvoiceChanged { get; set; }
    private string _CustomerErrorMessage = string.Empty;
    [Parameter]

    public string CustomerErrorMessage
    {
        get => _CustomerErrorMessage;
        set
        {
            if (_CustomerErrorMessage == value) return;
            _CustomerErrorMessage = value;
            CustomerErrorMessageChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<string> CustomerErrorMessageChanged { get; set; }
    private PosCustomerView _ActiveCustomer = new();
    [Parameter]
    public PosCustomerView ActiveCustomer
    {
        get => _ActiveCustomer;
        set
        {
            if (_ActiveCustomer == value) return;
            _ActiveCustomer = value;
            ActiveCustomerChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<PosCustomerView> ActiveCustomerChanged { get; set; }
    #endregion

    public ElementReference BarcodeLineElement;
    /// <summary>
    /// Country code used both to validate the phone number and to format it before saving and
    /// lookup.
    /// </summary>
    private string SelectedCountry { get; set; } = "BH";
    public CompanyView CompanyInfo { get; set; } = new CompanyView();
    /// <summary>
    /// Snapshot taken before editing and after saving. CancelClicked restores a clone of it.
    /// </summary>
    public PosCustomerView ActiveCustomerCopy { get; set; } = new PosCustomerView();

    private string Barcode { get; set; } = string.Empty;
    /// <summary>
    /// True shows the customer details locked. EditClicked unlocks them, and saving, cancelling or
    /// reopening the dialog locks them again.
    /// </summary>
    private bool ReadOnly { get; set; } = true;
    private bool hasFocus = false;

    protected override async Task OnInitializedAsync()
    {
        // Permission and company loading are not guarded, so a failure here ends initialization
        // before IsRender is set.
        Perms = await posPermissionService.GetUserPermissions();
        CompanyInfo = await CompanyService.GetCompanyInfo();
        try
        {
            LoyaltySettings = await loyaltyPgrmSettingService.GetLoyaltySettings();
        }
        catch (Exception)
        {
            LoyaltySettings = new LoyaltyPgrmSettingsView();
        }
        SelectedCountry = countryService.DefaultCountry;
        IsRender = true;
    }

    /// <summary>
    /// Clearing the customer through the ActiveCustomer setter also raises ActiveCustomerChanged,
    /// so the parent's customer is cleared too.
    /// </summary>
    public void HandleAddNewClicked()
    {
        ResetActiveCustomer();
        AddNew = true;
    }

    /// <summary>
    /// When the dialog was opened straight into add mode from options, cancel closes the whole
    /// dialog and clears that flag. Otherwise it only returns to the barcode view with a blank
    /// customer.
    /// </summary>
    public void HandleCancelAddNewClicked()
    {
        if (ChosenFromOptions)
        {
            ChosenFromOptions = false;
            VisibleChanged.InvokeAsync(false);
            return;
        }
        ResetActiveCustomer();
        SelectedCountry = "BH";
        AddNew = false;
    }

    /// <summary>
    /// Validation runs in order: required fields, optional email format, phone valid for the
    /// country, then name uniqueness. The first failure sets the error message and returns without
    /// saving anything.
    /// </summary>
    public async Task HandlleSaveNewClicked()
    {
        if (string.IsNullOrEmpty(SelectedCountry) || string.IsNullOrEmpty(ActiveCustomer.Name) || string.IsNullOrEmpty(ActiveCustomer.Contact))
        {
            CustomerErrorMessage = dictionaryService.ChosenDictionary["Name, Country and Phone Fields are Compulsory"];
            return;
        }

        if (!string.IsNullOrEmpty(ActiveCustomer.Email) && !IsValidEmail(ActiveCustomer.Email))
        {
            CustomerErrorMessage = dictionaryService.ChosenDictionary["Email is Not in A Correct Format"];
            return;
        }

        if (!countryService.IsValidPhoneNumber(ActiveCustomer.Contact, SelectedCountry))
        {
            CustomerErrorMessage = dictionaryService.GetDictionaryValue("Phone Number or Country Is Not Valid");
            return;
        }

        // A true result is treated as the name already being taken.
        if (await posCustomerService.UniqueCustomerName(ActiveCustomer.Id, ActiveCustomer.Name))
        {
            CustomerErrorMessage = dictionaryService.GetDictionaryValue("A customer with the same name already exists");
            return;
        }

        // The number is formatted before the lookup and before the barcode is built, so both use
        // the normalized form.
        ActiveCustomer.Contact = countryService.FormatPhoneNumber(ActiveCustomer.Contact, SelectedCountry);

        PosCustomerView? existingCustomer = await posCustomerService.CustomerDetails(ActiveCustomer.Contact);

        // A customer who already has this contact and a barcode is attached instead of being
        // duplicated. This branch attaches even when ChosenFromOptions is set.
        if (existingCustomer != null && !string.IsNullOrEmpty(existingCustomer.Barcode))
        {
            ActiveCustomer = existingCustomer;
            ActiveCustomerCopy = ActiveCustomer.Clone();
            PosInvoice.PosCustomer = ActiveCustomer;
            PosInvoice.PosCustomerId = ActiveCustomer.Id;
            await posInvoiceService.AddCustomerToInvoice(PosInvoice);
            StateHasChanged();
            Barcode = string.Empty;
            VisibleChanged.InvokeAsync(false);
            return;
        }

        // Id 0 marks a new record. The registration date is local time and is reused as the bonus
        // transaction date.
        ActiveCustomer.Id = 0;
        ActiveCustomer.RegistrationTypeName = null;
        ActiveCustomer.RegistrationType = 1;
        ActiveCustomer.RegistrationDate = DateTime.Now;

        // Bonus points are granted only when real settings loaded (non-zero Id) and BonusPts is
        // positive. The single transaction uses customer id 0 because the new customer has no id
        // yet.
        if (LoyaltySettings != null && LoyaltySettings.Id != 0 && LoyaltySettings.BonusPts > 0)
        {
            ActiveCustomer.TotalRoyaltyPts = LoyaltySettings.BonusPts;
            var pointsTransaction = new PosCustomerPtsView()
            {
                Id = 0,
                PosCustomersId = 0,
                NetAmount = 0,
                PtsReceived = LoyaltySettings.BonusPts,
                TransactionDate = ActiveCustomer.RegistrationDate,
                Description = "Bonus Points",
                InvoiceHeaderGuid = string.Empty
            };

            ActiveCustomer.PosCustomersPts = new List<PosCustomerPtsView> { pointsTransaction };
        }
        else
        {
            ActiveCustomer.TotalRoyaltyPts = 0;
            ActiveCustomer.PosCustomersPts = new List<PosCustomerPtsView>();
        }

        // Each random segment is GetInt32(n) with n itself drawn from [1000, 10000), so it spans 0
        // up to 9998 and has one to four digits. For example, with n = 5321 giving 417, a contact
        // ending 5678, and a second draw of 2980, the result is "41756782980PB01". The contact
        // must be at least four characters long or Substring throws.
        ActiveCustomer.Barcode = $"{RandomNumberGenerator.GetInt32(RandomNumberGenerator.GetInt32(1000, 10000))}{ActiveCustomer.Contact.Substring(ActiveCustomer.Contact.Length - 4)}{RandomNumberGenerator.GetInt32(RandomNumberGenerator.GetInt32(1000, 10000))}PB01";
        PosCustomerView result = await posCustomerService.AddCustomer(ActiveCustomer);

        // Opened from options, the new customer is saved but not attached to the invoice, and the
        // dialog closes with a success toast.
        if (ChosenFromOptions)
        {
            Barcode = string.Empty;
            ChosenFromOptionsChanged.InvokeAsync(false);
            VisibleChanged.InvokeAsync(false);
            toastService.ShowSuccess(dictionaryService.GetDictionaryValue("Customer Has Been Added Successfully"));
            return;
        }
        ActiveCustomer = result;
        ActiveCustomerCopy = ActiveCustomer.Clone();
        PosInvoice.PosCustomer = ActiveCustomer;
        PosInvoice.PosCustomerId = ActiveCustomer.Id;
        await posInvoiceService.AddCustomerToInvoice(PosInvoice);
        StateHasChanged();
        Barcode = string.Empty;
        VisibleChanged.InvokeAsync(false);
    }

    public bool IsValidEmail(string email)
    {
        string emailPattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
        return Regex.IsMatch(email, emailPattern);
    }

    public async Task RedeemPoints(userAuth userAuth)
    {

        decimal totalRedeemablePoints = ActiveCustomer.TotalRoyaltyPts;

        // If MinRedeemLimit is null, the lifted comparison is false, so the minimum check is
        // skipped. It is also skipped when LoyaltySettings is null.
        if (totalRedeemablePoints < LoyaltySettings?.MinRedeemLimit && LoyaltySettings?.MinRedeemLimit != null)
        {
            CustomerErrorMessage = dictionaryService.GetDictionaryValue("Points Cannot be Redeemed as Min Radeem Limit is Not Met");
            return;
        }

        RedeemPointsView newPayment = new RedeemPointsView();

        // The balance is non-voided line amounts plus tax, minus payments scaled by their rate (a
        // null rate counts as 1).
        decimal invoiceTotal = PosInvoice?.InvoiceDetails?.Where(v => !v.IsVoided).Sum(v => v.Amount + v.Tax) ?? 0;
        decimal invoicePayments = PosInvoice?.InvoicePayments?.Sum(v => v.Amount * v.Rate.GetValueOrDefault(1)) ?? 0;
        decimal balance = invoiceTotal - invoicePayments;
        // A balance that rounds to zero at three decimals, such as 0.0004, counts as settled.
        // Settled or overpaid invoices cannot take points.
        decimal roundedInvoices = Math.Round(balance, 3) == 0 ? 0 : balance;

        if (roundedInvoices <= 0)
        {
            CustomerErrorMessage = dictionaryService.ChosenDictionary["Points cannot be redeemed as the invoice balance is zero."];
            return;
        }

        decimal totalRedeemablePointsAmount = PointsToAmount(ActiveCustomer.TotalRoyaltyPts);
        // If the balance covers the full value of the points, all points are spent; otherwise only
        // enough to cover the balance. With CurrencyEquivBase 100 and 5000 points (worth 50.000),
        // a balance of 20 deducts 2000 points, while a balance of 60 deducts all 5000.
        decimal Deduction = balance >= totalRedeemablePointsAmount ? ActiveCustomer.TotalRoyaltyPts : AmountToPoints(balance);

        // The redemption is stored as a negative points entry. Its NetAmount is the pre-tax line
        // total, and it is linked to the invoice by its guid.
        var pointsTransaction = new PosCustomerPtsView()
        {
            Id = 0,
            PosCustomersId = ActiveCustomer.Id,
            NetAmount = PosInvoice?.InvoiceDetails?.Where(v => !v.IsVoided).Sum(v => v.Amount) ?? 0,
            PtsReceived = Deduction * -1,
            TransactionDate = PosInvoice.InvoiceDate,
            Description = "Points Redeemed",
            InvoiceHeaderGuid = PosInvoice.InvoiceGuid
        };
        // The total comes from the service's returned customer. Its first points entry becomes the
        // invoice's PtsDistribution and is appended to the local history.
        PosCustomerView result = await posCustomerService.AddCustomerPoints(pointsTransaction);
        PosInvoice.PtsDistribution = result.PosCustomersPts?.FirstOrDefault();
        ActiveCustomer.TotalRoyaltyPts = result.TotalRoyaltyPts;
        if (result.PosCustomersPts != null && result.PosCustomersPts.Any())
        {
            ActiveCustomer.PosCustomersPts.Add(result.PosCustomersPts.First());
        }

        newPayment.Points = Deduction;
        newPayment.Amount = PointsToAmount(Deduction);
        // ActiveCustomerChanged is awaited before AddPayment, so the parent has the reduced point
        // total before it records the payment.
        await ActiveCustomerChanged.InvokeAsync(ActiveCustomer);
        await AddPayment.InvokeAsync(newPayment);
        VisibleChanged.InvokeAsync(false);
        StateHasChanged();
    }

    /// <summary>
    /// Detaches the customer from the invoice and persists that. The dialog stays open for a new
    /// scan.
    /// </summary>
    public async Task ChangeClicked(userAuth userAuth)
    {
        ResetActiveCustomer();
        PosInvoice.PosCustomer = null;
        PosInvoice.PosCustomerId = null;
        await posInvoiceService.AddCustomerToInvoice(PosInvoice);
        await ActiveCustomerChanged.InvokeAsync(ActiveCustomer);
    }

    public void EditClicked(userAuth userAuth)
    {
        // The snapshot is taken before fields become editable so that cancel can undo every edit.
        ActiveCustomerCopy = ActiveCustomer.Clone();
        ReadOnly = false;
        StateHasChanged();
    }

    public void CancelClicked()
    {
        RestoreActiveCustomer();
        ReadOnly = true;
    }

    public async Task SaveClicked()
    {

        // Only the name is rechecked when editing.
        if (await posCustomerService.UniqueCustomerName(ActiveCustomer.Id, ActiveCustomer.Name))
        {
            CustomerErrorMessage = dictionaryService.GetDictionaryValue("A customer with the same name already exists");
            return;
        }

        ReadOnly = true;
        await posCustomerService.UpdateCustomerDetails(ActiveCustomer);
        PosInvoice.PosCustomer = ActiveCustomer;
        await ActiveCustomerChanged.InvokeAsync(ActiveCustomer);
        StateHasChanged();
        // The snapshot is refreshed after saving, so a later cancel falls back to the saved values
        // rather than the pre-edit ones.
        ActiveCustomerCopy = ActiveCustomer.Clone();
    }

    private void ResetActiveCustomer()
    {
        // Both are replaced with fresh instances, so no edits carry over to the next customer.
        ActiveCustomer = new PosCustomerView();
        ActiveCustomerCopy = new PosCustomerView();
    }

    private void RestoreActiveCustomer()
    {
        // A clone is used so that further edits cannot alter the snapshot.
        ActiveCustomer = ActiveCustomerCopy.Clone();
        PosInvoice.PosCustomer = ActiveCustomer;
        PosInvoice.PosCustomerId = ActiveCustomer.Id;
    }

    private async Task SubmitBarcode()
    {
        // Runs only while no customer is attached and some barcode text was entered.
        if (string.IsNullOrEmpty(ActiveCustomer.Barcode) && !string.IsNullOrEmpty(Barcode))
        {

            CustomerErrorMessage = string.Empty;
            // A customer cannot be attached to an empty invoice. The parent is told through Error
            // and the dialog closes.
            if (PosInvoice.InvoiceDetails.Count == 0)
            {
                await Error.InvokeAsync(dictionaryService.ChosenDictionary["No InvoiceDetails have been entered"]);
                VisibleChanged.InvokeAsync(false);
                return;
            }

            PosCustomerView? existingCustomer = await posCustomerService.CustomerDetails(Barcode);

            // On a miss, the input and the customer are cleared so the next scan starts fresh.
            if (existingCustomer == null)
            {
                CustomerErrorMessage = dictionaryService.ChosenDictionary["Customer Not Found"];
                Barcode = string.Empty;
                ActiveCustomer = new PosCustomerView();
                return;
            }

            ActiveCustomer = existingCustomer;
            PosInvoice.PosCustomer = ActiveCustomer;
            PosInvoice.PosCustomerId = ActiveCustomer.Id;
            await posInvoiceService.AddCustomerToInvoice(PosInvoice);
            StateHasChanged();
            Barcode = string.Empty;
            VisibleChanged.InvokeAsync(false);
        }
    }

    private void Close()
    {
        CustomerErrorMessage = string.Empty;
        VisibleChanged.InvokeAsync(false);
    }

    /// <summary>
    /// Runs as async void, so the component does not await it. Each key goes to the parent first,
    /// and Enter then submits the barcode.
    /// </summary>
    private async void HandleKeyDownEvent(KeyboardEventArgs e)
    {
        if (OnKeyDown.HasDelegate)
            await OnKeyDown.InvokeAsync(e);

        if (e.Key == "Enter")
        {
            await SubmitBarcode();
        }
    }

    public void OnFocusIn(FocusEventArgs e)
    {
        hasFocus = true;
    }

    /// <summary>
    /// When the field loses focus, focus is put back so scanner input keeps landing there. Errors
    /// from the JavaScript call are ignored.
    /// </summary>
    public async Task OnFocusOutAsync(FocusEventArgs e)
    {
        hasFocus = false;

        try
        {
            await SetFocusAsync();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Does nothing while the dialog is hidden. It calls the page's "Focus" JavaScript function
    /// with the field's element id and passes any exception to the caller.
    /// </summary>
    public async Task SetFocusAsync()
    {
        if (!Visible)
            return;

        hasFocus = true;
        try
        {
            await jSRuntime.InvokeVoidAsync("Focus", "Customer-Card-Line");
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Builds a label such as "500 Point = 5.000 label": with BasePoint 1 and CurrencyEquivBase
    /// 100, the ratio is 0.010, times 500 gives 5. The word comes from the dictionary's "Point"
    /// entry.
    /// </summary>
    public string CalcualteRedeemablePoints()
    {

        if (!IsRender || LoyaltySettings == null || LoyaltySettings.MinRedeemLimit == null)
            return "";
        double equevilentPts = Math.Round(LoyaltySettings.BasePoint / (double)LoyaltySettings.CurrencyEquivBase, 3) * (double)LoyaltySettings.MinRedeemLimit;
        string Text = "Point";

        dictionaryService.ChosenDictionary.TryGetValue("Point", out Text);

        return $"{LoyaltySettings.MinRedeemLimit} {Text} = {equevilentPts:N3} {LoyaltySettings.Currencylabel}";
    }

    /// <summary>
    /// Currency value of a points balance for display, scaled by BasePoint/CurrencyEquivBase
    /// rounded to three decimals. A zero CurrencyEquivBase returns an empty string instead of
    /// dividing.
    /// </summary>
    public string CalcualteCustomerPoints(decimal customerPts)
    {
        if (!IsRender || LoyaltySettings == null || LoyaltySettings.CurrencyEquivBase == 0)
            return "";
        decimal equevilentPts = Math.Round((decimal)LoyaltySettings.BasePoint / LoyaltySettings.CurrencyEquivBase, 3) * customerPts;
        return $"{equevilentPts:N3}";
    }
    /// <summary>
    /// Returns 0 before initialization or for non-positive input. Otherwise it returns points /
    /// CurrencyEquivBase rounded to three decimals, for example 5000 / 100 = 50.000.
    /// </summary>
    public decimal PointsToAmount(decimal points)
    {
        if (!IsRender || points <= 0)
            return 0;

        return Math.Round(points * (1 / LoyaltySettings.CurrencyEquivBase), 3);
    }

    /// <summary>
    /// The inverse of PointsToAmount: amount × CurrencyEquivBase rounded to three decimals, for
    /// example 20 × 100 = 2000 points.
    /// </summary>
    public decimal AmountToPoints(decimal amount)
    {
        if (!IsRender || amount <= 0)
            return 0;

        return Math.Round(amount / (1 / LoyaltySettings.CurrencyEquivBase), 3);
    }
}
