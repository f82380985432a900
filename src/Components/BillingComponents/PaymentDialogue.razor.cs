/*
 * Code-behind for a Blazor payment dialog that builds an amount as text (numpad, denomination
 * buttons, keyboard) and turns it into an InvoicePaymentView passed to the parent through
 * ConfirmPayment. The Amount string is the shared state: NumPadClicked appends to it,
 * AddDenominations adds to it numerically, Clear empties it, and the payment handlers parse and
 * validate it before raising a line. Local payment types go through PaymentTypeIsSelected, which
 * may hold the type in TempPaymentType until CofirmPayment answers; currency buttons go through
 * ForignPaymentTypeIsSelected. The sidebar's open state is kept in local storage, and JS interop
 * keeps focus on the amount line while the dialog is visible.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.RichTextEditor;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.UIComponents;


namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class PaymentDialogue
    {
        /// <summary>
        /// Element handed to the "focusElement" JS function on the first render.
        /// </summary>
        public ElementReference AmountLineElement;
        /// <summary>
        /// Set once focus has been given, so OnAfterRender does not focus the amount line again.
        /// </summary>
        private bool hasFocus;
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject] public Interfaces.IAppLocalStorageService localStorageService { get; set; }
        [Inject]
        public DenominationsService denominationsservice { get; set; }
        [Inject] public IJSRuntime jSRuntime { get; set; }
        [Inject] public Helper.BillingHelpers.BillingHelperMethods _HelperMethods { get; set; }
        [Inject] public PrintingService PrintingService { get; set; }

        [Parameter] public bool Visible { get; set; } = false;
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public EventCallback RefundButtonClicked { get; set; }
        [Parameter] public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; }
        [Parameter] public WhatsAppPolicyView CompanyWhatsAppPolicy { get; set; } = new();
        [Parameter] public decimal Total { get; set; }
        [Parameter] public decimal TotalPayments { get; set; }
        [Parameter] public decimal Balance { get; set; }
        [Parameter] public PosProfileView posProfile { get; set; } = new();
        [Parameter] public List<PosShortcutsView> posShortcuts { get; set; } = new();
        /// <summary>
        /// Filled by the CompanyInfo setter from the company's currency name.
        /// </summary>
        private List<decimal> Denominations { get; set; } = new();
        [Parameter]
        public EventCallback<string> Error { get; set; }
        [Parameter]
        public CompanyView CompanyInfo
        {
            get
            {
                return _CompanyInfo;
            }
            set
            {
                _CompanyInfo = value;
                // Injected services are set before parameters in Blazor, so denominationsservice
                // is available here; an empty CurrencyName leaves the previous Denominations list
                // in place.
                if (!string.IsNullOrEmpty(CompanyInfo.CurrencyName))
                {
                    Denominations = denominationsservice.GetDenominations(CompanyInfo.CurrencyName);
                }
            }
        }
        private CompanyView _CompanyInfo = new();
        private string SelectedPaymentTypes { get; set; } = string.Empty;
        private bool PaymentSidebarIsOpen { get; set; } = false;
        private string Amount { get; set; } = string.Empty;
        [Parameter] public IEnumerable<Currency> Currencies { get; set; } = new List<Currency>();
        [Parameter]
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        public bool ShowConfirmationDialog { get; set; } = false;
        private string ErrorMessage { get; set; } = string.Empty;
        [Parameter]
        public InvoiceHeaderViewModel PosInvoice
        {
            get
            {
                return _PosInvoice;
            }
            set
            {
                if (_PosInvoice == value)
                {
                    return;
                }
                _PosInvoice = value;
            }
        }
        [Parameter]
        public EventCallback<InvoiceHeaderViewModel> PosInvoiceChanged { get; set; }
        private InvoiceHeaderViewModel _PosInvoice = new InvoiceHeaderViewModel();
        [Parameter] public EventCallback<InvoicePaymentView> ConfirmPayment { get; set; }
        private InvoicePaymentView NewPaymentLine { get; set; } = new InvoicePaymentView();
        /// <summary>
        /// Twelve keys in a 3x4 grid order; "." and "*" are appended as text like the digits, and
        /// an amount containing "*" later fails parsing in PayAmount.
        /// </summary>
        private List<string> NumPad { get; set; } = new()
    {
        "1","2","3",
        "4","5","6",
        "7","8","9",
        ".","0","*"
    };
        protected override async Task OnInitializedAsync()
        {
            // Default prompt, looked up by its English text as the key in the chosen dictionary.
            ErrorMessage = DictionaryService.ChosenDictionary["Kindly input the amount and choose the suitable payment method"];
            // On first use the key is missing, so the current default (false) is written for later
            // sessions.
            if (await localStorageService.ContainKeyAsync("PaymentSidebarIsOpen"))
            {
                var result = await localStorageService.GetItemAsync<bool>("PaymentSidebarIsOpen");
                PaymentSidebarIsOpen = result;
            }
            else
            {
                await localStorageService.SetItemAsync<bool>("PaymentSidebarIsOpen", PaymentSidebarIsOpen);
            }
            // Invoices are marked for WhatsApp sending only when the policy both wants customer
            // invoices and has an active session.
            PrintingService.WhatsAppInvoice.DoSendInvoice = CompanyWhatsAppPolicy.DoSendCustomerInvoice && CompanyWhatsAppPolicy.IsSessionActive;
        }
        protected override void OnAfterRender(bool firstRender = true)
        {
            if (firstRender && !hasFocus)
            {
                try
                {
                    jSRuntime.InvokeVoidAsync("focusElement", AmountLineElement);
                    hasFocus = true;
                }
                catch (Exception e) { }
            }
        }
        public void OnFocusIn(FocusEventArgs e)
        {
            hasFocus = true;
        }
        /// <summary>
        /// Losing focus triggers an immediate refocus, so typed keys keep landing on the amount
        /// line while the dialog is open.
        /// </summary>
        public async Task OnFocusOutAsync(FocusEventArgs e)
        {
            hasFocus = false;
            try
            {
                await SetFocusAsync();
            }
            catch (Exception ex) { }
        }
        public async Task SetFocusAsync()
        {
            // A hidden dialog is not refocused, so focus is not pulled into a closed dialog.
            if (!Visible)
                return;
            hasFocus = true;
            try
            {
                // Focuses by the element id "Amount-line" rather than through AmountLineElement.
                await jSRuntime.InvokeVoidAsync("Focus", "Amount-line");
            }
            catch (Exception e)
            {
            }
        }

        public void NumPadClicked(string value)
        {
            // No validation here; the text is only checked when a payment type is chosen.
            Amount += value;
        }
        public void AddDenominations(string value)
        {
            double currentAmount;
            // A failed parse leaves currentAmount at 0, so text such as "1*" is treated as zero
            // below.
            double.TryParse(Amount, out currentAmount);

            // Stop if the current amount is negative
            if (currentAmount < 0)
                return;

            // Handle the case where the current amount is null or empty
            if (string.IsNullOrEmpty(Amount))
            {
                // An empty amount takes the denomination text as it is, without rounding or
                // formatting.
                Amount = value;
                return;
            }

            // Parse the denomination value
            double denObj;
            double.TryParse(value, out denObj);

            // Parse the currency decimal places
            int Decimals;
            // A non-numeric CurrencyDecimalPlaces falls back to 3 places.
            if (!int.TryParse(CompanyInfo.CurrencyDecimalPlaces, out Decimals))
            {
                Decimals = 3; // Default to 3 decimal places if parsing fails
            }

            // Calculate the new total using the exact method
            decimal NetVal = Math.Round((decimal.Parse(currentAmount.ToString()) + decimal.Parse(denObj.ToString())), Decimals);

            // Update the Amount with the formatted result
            Amount = int.TryParse(CompanyInfo.CurrencyDecimalPlaces, out _) ? NetVal.ToString("F" + Decimals) : NetVal.ToString(CompanyInfo.CurrencyDecimalPlaces);
        }

        /// <summary>
        /// Keys marked true (F5, Clear) are handled even with Alt, Ctrl or Shift held; any other
        /// key is ignored while a modifier is down. Example: Ctrl+F5 is handled, Ctrl+F1 is
        /// dropped, a plain F1 is handled.
        /// </summary>
        private async void HandleKeyDownEvent(KeyboardEventArgs e)
        {
            // items to be handled with
            var keys = new Dictionary<string, bool>
            {
                { "Alt", false },
                { "Control", false },
                { "Shift", false },
                { "F1", false },
                { "F4", false },
                { "F5", true },
                { "F7", false },
                { "F11", false },
                { "F12", false },
                { "Clear", true } // Handles "Clear" alone and with modifiers if defined as true
            };

            // Check if any modifier key is pressed
            bool isModifierPressed = e.AltKey || e.CtrlKey || e.ShiftKey;

            // Check if the key is in the dictionary and if it should execute alone (true means yes)
            bool shouldExecuteAlone = keys.ContainsKey(e.Key) && keys[e.Key];

            // Execute if a designated key is pressed without its designated combination before that
            if ((isModifierPressed && shouldExecuteAlone) || !isModifierPressed)
            {
                // A shortcut matches only if all three modifier flags equal the event's and key
                // and command compare case-insensitively with command CLEAR; a match clears the
                // amount here, anything else goes to the parent's OnKeyDown.
                var thing = posShortcuts.FirstOrDefault(v => v.ShiftPressed == e.ShiftKey
                                                               && v.AltPressed == e.AltKey
                                                               && v.CtrlPressed == e.CtrlKey
                                                               && v.KeyboardKey.ToUpper() == e.Key.ToUpper()
                                                               && v.CommandName.ToUpper() == "CLEAR");

                if (thing != null)
                {
                    Clear();
                }
                else
                {
                    await OnKeyDown.InvokeAsync(e);
                }
            }
        }
        public string WarningMessage { get; set; } = string.Empty;
        /// <summary>
        /// Holds the bank payment type waiting for the user's answer in the confirmation dialog.
        /// </summary>
        public PosProfilePaymentView TempPaymentType { get; set; } = new();
        private async void PaymentTypeIsSelected(PosProfilePaymentView paymentType)
        {
            decimal AmountDecimal;
            decimal.TryParse(Amount, out AmountDecimal);
            // Only a bank type paying more than Balance needs confirmation; an unparsable amount
            // counts as 0 and goes straight to PayAmount, which reports it.
            if (AmountDecimal > Balance && paymentType.IsBank)
            {
                TempPaymentType = paymentType;
                WarningMessage = $"Are you sure you want to continue? The paid amount with a bank payment is larger than the actual invoice's amount.";
                ShowConfirmationDialog = true;
                await InvokeAsync(StateHasChanged);
            }
            else
            {
                PayAmount(paymentType);
            }
        }

        /// <summary>
        /// Receives the confirmation dialog's answer; true pays with the held TempPaymentType, and
        /// the dialog is hidden either way.
        /// </summary>
        public void CofirmPayment(bool ConfirmPayment)
        {
            if (ConfirmPayment)
            {
                PayAmount(TempPaymentType);
            }
            ShowConfirmationDialog = false;
        }

        private async void PayAmount(PosProfilePaymentView paymentType)
        {
            decimal AmountDecimal;
            var flagfordecimal = decimal.TryParse(Amount, out AmountDecimal);
            ErrorMessage = DictionaryService.ChosenDictionary["Kindly input the amount and choose the suitable payment method"];

            // Selected name is recorded even if the amount check below fails.
            SelectedPaymentTypes = paymentType.PaymentTypeName ?? string.Empty;
            // Amount must be non-empty, parse as both double and decimal, and be above zero;
            // otherwise the "Amount is null" message is shown and nothing is raised.
            if (string.IsNullOrEmpty(Amount) ||
                !double.TryParse(Amount, out double spurce) ||
                spurce <= 0 ||
                !flagfordecimal
                )
            {
                ErrorMessage = DictionaryService.ChosenDictionary["Amount is null"];
                return;
            }
            // PaymentTypeId must have a value here, since .Value is read directly.
            NewPaymentLine = new InvoicePaymentView
            {
                Amount = AmountDecimal,
                InvoiceHeaderId = PosInvoice.Id,
                PaymentTypeName = paymentType.PaymentTypeName,
                PaymentTypeForignName = paymentType.PaymentTypeForignName,
                PaymentTypeId = paymentType.PaymentTypeId.Value
            };
            // Cleared before raising, so the next entry starts from an empty amount.
            Amount = string.Empty;
            await ConfirmPayment.InvokeAsync(NewPaymentLine);
        }
        private async void ForignPaymentTypeIsSelected(Currency currency)
        {
            ErrorMessage = DictionaryService.ChosenDictionary["Kindly input the amount and choose the suitable payment method"];
            SelectedPaymentTypes = "Cash";
            bool flagfordecimal;
            decimal AmountDecimal;
            flagfordecimal = decimal.TryParse(Amount, out AmountDecimal);
            if (string.IsNullOrEmpty(Amount) ||
                !double.TryParse(Amount, out double spurce) ||
                spurce <= 0 ||
                !flagfordecimal
                )
            {
                ErrorMessage = DictionaryService.ChosenDictionary["Amount is null"];
                return;
            }
            NewPaymentLine = new InvoicePaymentView
            {
                Amount = AmountDecimal,
                InvoiceHeaderId = PosInvoice.Id
            };
            // The main currency becomes a plain Cash line with payment type id 1; any other
            // currency uses id 20 and carries its id, rate and name so the parent can convert the
            // amount.
            if (CompanyInfo.MainCurrencyId == currency.Id)
            {
                NewPaymentLine.PaymentTypeName = "Cash";
                NewPaymentLine.PaymentTypeId = 1;
                await ConfirmPayment.InvokeAsync(NewPaymentLine);
                Amount = string.Empty;
                Amount = string.Empty;
            }
            else
            {
                NewPaymentLine.PaymentTypeName = "Cash";
                NewPaymentLine.PaymentTypeId = 20;
                NewPaymentLine.CurrencyId = currency.Id;
                NewPaymentLine.Rate = currency.Rate;
                NewPaymentLine.CurrencyName = currency.CurrencyName;
                Amount = string.Empty;
                await ConfirmPayment.InvokeAsync(NewPaymentLine);
            }
        }
        /// <summary>
        /// Only signals the parent through VisibleChanged; the parent owns Visible.
        /// </summary>
        private void Close()
        {
            VisibleChanged.InvokeAsync(false);
        }
        private void Clear()
        {
            Amount = string.Empty;
        }
        /// <summary>
        /// Toggles and saves the state, so OnInitializedAsync restores it the next time the dialog
        /// is created.
        /// </summary>
        public async Task ChangeSideBar()
        {
            PaymentSidebarIsOpen = !PaymentSidebarIsOpen;
            await localStorageService.SetItemAsync<bool>("PaymentSidebarIsOpen", PaymentSidebarIsOpen);
        }
        /// <summary>
        /// Hides the dialog first, then hands control to the parent's refund handler.
        /// </summary>
        private async Task RefundClicked()
        {
            VisibleChanged.InvokeAsync(false);
            await RefundButtonClicked.InvokeAsync();
        }
    }
}
