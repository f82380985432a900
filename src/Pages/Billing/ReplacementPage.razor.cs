/*
 * Runs the screen for replacing goods from an earlier invoice. Entering a bill code loads that
 * invoice into OriginalBill and starts an empty ReplacementBill linked to it by CalledInvoiceGuid.
 * Lines then move between the two bills, and the numpad edits their quantities through
 * CalculateSelectedLine, which keeps each quantity at or below the line's OriginalQuantity unless
 * product mode (ShowProduct) is on. ReplaceClicked totals the replacement, creates it through
 * PosInvoiceService, posts negative loyalty points and prints a receipt. It also stores the new
 * barcode in browser session storage, and BackClicked later reads that barcode to raise
 * CreditNoteCreated. A timer started in OnInitializedAsync ends the shift session after two idle
 * hours, and every key press handled here refreshes the stored activity time.
 */
using System.Text;
using System.Timers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.Enums;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Components.BillingComponents;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Billing
{

    [Authorize]
    [Layout(typeof(BillingLoading))]
    public partial class ReplacementPage
    {
        /// <summary>
        /// Any value the parent passes is replaced in OnInitializedAsync with the permissions
        /// returned by PosPermissionService.
        /// </summary>
        [Parameter]
        public Dictionary<string, string> Perms { get; set; } = new();
        [Parameter]
        public Dictionary<string, string> ShortcutsDictionary { get; set; } = new();
        public InvoiceHeaderViewModel OriginalBill { get; set; } = new();
        public InvoiceHeaderViewModel ReplacementBill { get; set; } = new InvoiceHeaderViewModel();
        public List<InvoiceHeaderViewModel> InvoicesList { get; set; } = new();
        public SfGrid<InvoiceHeaderViewModel> InvoicesGrid { get; set; } = new();
        public List<string> NumPad { get; set; } = new() { "1", "2", "3", "4", "5", "6", "7", "8", "9", ".", "0", "*" };
        /// <summary>
        /// Chooses which field the numpad, backspace, clear and Enter act on: 1 is SearchString, 2
        /// is BillCode, 3 is Message, 5 is the quantity of a selected replacement line and 6 is
        /// Reason. The move methods use 4 for a selected line of the original bill. It starts at 2,
        /// so typed digits go to the bill code first.
        /// </summary>
        public byte SelectedInputType { get; set; } = 2;
        public InvoiceDetailViewModel? SelectedLine { get; set; }
        public PosProfileView posProfile { get; set; }

        private bool _ShowReplacement;
        /// <summary>
        /// Counts numpad presses since a line was selected; at 0 the next digit replaces the
        /// quantity instead of being appended to it. LineIsSelected sets it back to 0.
        /// </summary>
        private int NumpadkeyPressCount;

        [Parameter]
        public bool ShowReplacement
        {
            get => _ShowReplacement;
            set
            {
                // Returning on an unchanged value stops the change callback from firing again when
                // the parent writes the same value back through two-way binding.
                if (_ShowReplacement == value) return;

                _ShowReplacement = value;
                ShowReplacementChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<bool> ShowReplacementChanged { get; set; }
        [Parameter]
        public EventCallback<string> CreditNoteCreated { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        public string BarcodeLine { get; set; } = string.Empty;
        public string Reason { get; set; } = string.Empty;
        [Inject]
        public PosCustomerService posCustomerService { get; set; }
        [Inject]
        public IJSRuntime jSRuntime { get; set; }
        [Inject]
        public Blazored.Toast.Services.IToastService toastService { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public PosShiftInvoiceService PosInvoiceService { get; set; }
        [Inject]
        public BillingPermissionService PosPermissionService { get; set; }
        [Inject]
        public PosUserShiftService PosShiftService { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject]
        public IAppSessionStorageService sessionStorage { get; set; }
        [Inject]
        public IAppLocalStorageService localStorageService { get; set; }
        [Inject]
        public SignalrConnectionHelper _SignalrConnectionHelper { get; set; }
        [Inject]
        public BillingProfileService PosProfileService { get; set; }
        [Inject]
        public BillingCompanyService CompanyService { get; set; }
        [Inject]
        public PosProductService posProductService { get; set; }
        [Inject]
        public BillingProfileService currencyDenominationService { get; set; }
        [Inject]
        public BillingHelperMethods _HelperMethods { get; set; }
        public string SearchString { get; set; }
        public string OriginalBillFilter { get; set; }
        public string BillCode { get; set; }
        public string Message { get; set; }

        public double TaxPercentage { get; set; } = 10;
        public bool ShowKeyboard { get; set; } = false;
        public bool ShowProduct { get; set; } = false;
        public bool ShowSpinnerDialogBox { get; set; } = false;
        public bool ShowErrorDialog { get; set; } = false;
        public bool ShowPrinterDialogBox { get; set; } = false;
        public bool ShowCalculatorDialog { get; set; } = false;
        public bool ShowPriceCheckDialog { get; set; } = false;
        public bool ShowOptions { get; set; } = false;
        public bool ShowInvoicesListDialog { get; set; } = false;
        public bool ShowGoToBillingConfirmation { get; set; } = false;
        public PosButton HasProductPermButton { get; set; }
        public PosButton RetrieveRefundButton { get; set; }
        public PosButton DrawerButton { get; set; }
        public int pageSize { get; set; } = 15;

        /// <summary>
        /// Supplied by the parent; a false result makes OpenPOSDrawer show the printer dialog.
        /// </summary>
        [Parameter]
        public required Func<bool> OpenDrawer { get; set; }
        /// <summary>
        /// Supplied by the parent; a false result after a replacement makes ReplaceClicked show the
        /// printer dialog.
        /// </summary>
        [Parameter]
        public required Func<InvoiceHeaderViewModel, Task<bool>> PrintReplacementReceipt { get; set; }
        public IEnumerable<Currency> Currencies { get; set; }
        /// <summary>
        /// Idle-check timer created in OnInitializedAsync and disposed by BackClicked or CheckIdle.
        /// </summary>
        private System.Threading.Timer _timer;
        /// <summary>
        /// Searched by ExecuteShortcut and ExecuteDialogShortcut; each entry's Action must be the
        /// name of a public method of this page, because it is looked up by reflection.
        /// </summary>
        public List<PosShortcutsView> posShortcuts { get; set; } = new();
        /// <summary>
        /// Maps the Alt, Ctrl and Shift flags, in that order, to a label; only the three
        /// single-modifier combinations have an entry.
        /// </summary>
        public readonly Dictionary<(bool, bool, bool), string> assignments = new() { [(true, false, false)] = "Alt", [(false, true, false)] = "Ctrl", [(false, false, true)] = "Shift" };

        [Parameter]
        public CompanyView CompanyInfo { get; set; } = new CompanyView();

        /// <summary>
        /// Loads permissions, profile, company and currencies in sequence before the timer and
        /// handlers are set up, so the page's data is in place before the first idle check runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Perms = await PosPermissionService.GetUserPermissions();

            posProfile = await PosProfileService.GetProfile();
            // If the profile has no active policy with id 8, an open replacement screen is closed
            // at once with an info toast.
            if (!posProfile.PosProfilePolicies.Any(v => v.PolicyId == 8 && v.IsActive) && ShowReplacement)
            {
                toastService.ShowInfo("Replacement of Sold Goods is not Allowed");
                ShowReplacement = false;
            }
            CompanyInfo = await CompanyService.GetCompanyInfo();
            Currencies = await currencyDenominationService.GetCurrencies();
            // LastActivity is written before the timer starts; the timer's due time is zero, so
            // CheckIdle runs at once and must find a fresh value.
            await sessionStorage.SetItemAsync<DateTime>("LastActivity", DateTime.Now);
            _timer = new System.Threading.Timer(CheckIdle, null, TimeSpan.Zero, TimeSpan.FromHours(2));
            // Removed again in BackClicked and HandleLocationChanged so the handler does not keep
            // calling into this page after it closes.
            NavigationManager.LocationChanged += HandleLocationChanged;
            await _SignalrConnectionHelper.ActivateSession();
        }

        /// <summary>
        /// Treats navigation to the site root as leaving the page: teardown runs in browser mode,
        /// so CreditNoteCreated is not raised, and the handler unsubscribes itself.
        /// </summary>
        public void HandleLocationChanged(object? sender, LocationChangedEventArgs e)
        {

            var uri = new Uri(e.Location);
            if (string.IsNullOrEmpty(uri.AbsolutePath) || uri.AbsolutePath == "/")
            {
                BackClicked(true);
                NavigationManager.LocationChanged -= HandleLocationChanged;
            }
        }

        /// <summary>
        /// Handles a key press on the main screen by finding a matching entry in posShortcuts and
        /// running its action. Any exception thrown by the action, including one from reflection,
        /// is swallowed, and the activity time is refreshed either way.
        /// </summary>
        public async Task ExecuteShortcut(KeyboardEventArgs e)
        {
            bool notDefaultKey = false;
            int keyLength = 0;
            keyLength = e.Key.Length;

            // Because && binds tighter than ||, a key held with a modifier counts when it is a
            // single letter or is not Alt, Control, Shift or F5; without a modifier, every key
            // except F1, F4, F5, F7, F11 and F12 counts. For example, Ctrl+F5 does not count, but
            // Ctrl+P does.
            notDefaultKey = (e.AltKey || e.CtrlKey || e.ShiftKey) && (char.IsLetter(e.Key[0]) && keyLength == 1
            || (e.Key != "Alt" && e.Key != "Control" && e.Key != "Shift" && e.Key != "F5"))
            || (!e.AltKey && !e.CtrlKey && !e.ShiftKey && e.Key != "F1" && e.Key != "F4" && e.Key != "F5" && e.Key != "F7" && e.Key != "F11" && e.Key != "F12");

            try
            {
                if (notDefaultKey)
                {
                    // All three modifier flags must match exactly, and the key is compared without
                    // regard to case, so Ctrl+p and Ctrl+P hit the same entry.
                    var Shortcut = posShortcuts.FirstOrDefault(v => v.ShiftPressed == e.ShiftKey && v.AltPressed == e.AltKey && v.CtrlPressed == e.CtrlKey && v.KeyboardKey.ToUpper() == e.Key.ToUpper());
                    if (Shortcut is not null)
                    {
                        // GetMethod returns null when no public method has that name; such a
                        // shortcut does nothing.
                        var method = typeof(ReplacementPage).GetMethod(Shortcut.Action);
                        if (method is not null)
                        {
                            if (ShowKeyboard && Shortcut.Action == "ShowKeyboardEvent")
                            {
                                method.Invoke(this, null);
                            }
                            else if (Shortcut.Action == "HasProductPerm")
                            {
                                // HasProductPerm takes a userAuth argument, so it goes through its
                                // button, which supplies credentials, rather than through a call
                                // by reflection with no arguments.
                                await HasProductPermButton.OnButtonClick();
                            }
                            else
                            {
                                // These actions are called directly: ReplaceClicked so that its
                                // Task is awaited, and QtyOperationClicked because it needs a +1
                                // or -1 argument. Any other action is invoked by reflection with
                                // no arguments.
                                switch (Shortcut.Action)
                                {
                                    case "ReplaceClicked":
                                        await ReplaceClicked();
                                        break;
                                    case "AddQtyOperationClicked":
                                        QtyOperationClicked(1);
                                        break;
                                    case "MinusQtyOperationClicked":
                                        QtyOperationClicked(-1);
                                        break;
                                    default:

                                        method.Invoke(this, null);
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (e.Key == "Escape")
                    {
                        ShowPrinterDialogBox = false;
                        ShowErrorDialog = false;
                    }
                }
            }
            catch (Exception)
            {

                //Do Nothing
            }
            // Runs even when no shortcut matched, so any key press keeps the idle timer from
            // logging the user out.
            RecordActivity();
        }

        /// <summary>
        /// Same key test as ExecuteShortcut, but an entry must also have a CommandName equal to the
        /// dialog's name, ignoring case. The void, hold, replace and refund actions are ignored
        /// here, so they cannot fire while a dialog is open.
        /// </summary>
        public void ExecuteDialogShortcut(KeyboardEventArgs e, string dialogBox)
        {
            bool notDefaultKey = (e.AltKey || e.CtrlKey || e.ShiftKey) && (char.IsLetter(e.Key[0]) && e.Key.Length == 1
            || (e.Key != "Alt" && e.Key != "Control" && e.Key != "Shift" && e.Key != "F5"))
            || (!e.AltKey && !e.CtrlKey && !e.ShiftKey && e.Key != "F1" && e.Key != "F4" && e.Key != "F5" && e.Key != "F7" && e.Key != "F11" && e.Key != "F12");

            try
            {
                if (notDefaultKey)
                {
                    var Shortcut = posShortcuts.FirstOrDefault(v => v.ShiftPressed == e.ShiftKey && v.AltPressed == e.AltKey && v.CtrlPressed == e.CtrlKey && v.KeyboardKey.ToUpper() == e.Key.ToUpper() && v.CommandName.ToUpper() == dialogBox.ToUpper());
                    if (Shortcut is not null)
                    {
                        var method = typeof(ReplacementPage).GetMethod(Shortcut.Action);
                        if (method is not null)
                        {
                            switch (Shortcut.Action)
                            {
                                case "VoidClicked":
                                case "Hold":
                                case "ReplaceClicked":
                                case "RefundClicked":
                                    break;
                                default:
                                    method.Invoke(this, null);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    if (e.Key == "Escape")
                    {
                        ShowPrinterDialogBox = false;
                        ShowErrorDialog = false;
                    }
                }
            }
            catch (Exception)
            {

            }
            RecordActivity();
        }

        /// <summary>
        /// Stores the negation of IsEnglish, read after the language has changed, under the key
        /// Mode in local storage.
        /// </summary>
        public async void SwitchLanguage()
        {
            HandleLanguageChange();
            await localStorageService.SetItemAsync<bool>("Mode", !DictionaryService.IsEnglish);
        }

        /// <summary>
        /// Clearing SelectedLine keeps numpad input from going on to a line after the user switches
        /// to another field.
        /// </summary>
        public void SetInpytType(byte Value)
        {
            SelectedInputType = Value;
            SelectedLine = null;
        }

        /// <summary>
        /// The beep call is not awaited, so the dialog state is set whether or not the script runs.
        /// </summary>
        public void SetApplicationError(string message)
        {
            ShowErrorDialog = true;
            ErrorMessage = message;
            jSRuntime.InvokeVoidAsync("beep");
        }

        /// <summary>
        /// Appends a numpad key to the field chosen by SelectedInputType; input types not handled
        /// in the switch are ignored.
        /// </summary>
        public void NumPadClicked(string Char)
        {
            switch (SelectedInputType)
            {
                case 1:
                    SearchString += Char;
                    break;
                case 2:
                    BillCode += Char;
                    break;
                case 3:
                    Message += Char;
                    break;
                case 6:
                    Reason += Char;
                    break;
                // The quantity is changed only through CalculateSelectedLine, which rejects values
                // above OriginalQuantity unless ShowProduct is on. For example, with an original
                // quantity of 12 and a current quantity of 3, pressing 1 gives 1, then 2 gives 12,
                // and then 0 gives 120, which is rejected, so the quantity stays 12.
                case 5:
                    if (SelectedLine is not null)
                    {
                        string quantity = SelectedLine.Quantity;
                        // The first press after a line is selected replaces the old quantity, and
                        // later presses append to it.
                        if (NumpadkeyPressCount > 0)
                            quantity += Char;
                        else
                            quantity = Char;

                        if (int.TryParse(quantity, out int num))
                        {
                            if (num > SelectedLine?.OriginalQuantity && !ShowProduct)
                            {
                                quantity = quantity.Remove(quantity.Length - 1);
                            }
                        }

                        // The press counter still goes up when a value is rejected, so the next
                        // digit is appended to the kept quantity.
                        CalculateSelectedLine(num);
                        NumpadkeyPressCount++;
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes the last character of the active field and does nothing when that field is
        /// already empty.
        /// </summary>
        public void BackSpaceClicked()
        {
            switch (SelectedInputType)
            {
                case 1:
                    if (!string.IsNullOrEmpty(SearchString))
                    {
                        SearchString = SearchString.Remove(SearchString.Length - 1);
                    }
                    break;
                case 2:
                    if (!string.IsNullOrEmpty(BillCode))
                    {
                        BillCode = BillCode.Remove(BillCode.Length - 1);
                    }
                    break;
                case 3:
                    if (!string.IsNullOrEmpty(Message))
                    {
                        Message = Message.Remove(Message.Length - 1);
                    }
                    break;
                case 6:
                    if (!string.IsNullOrEmpty(Reason))
                    {
                        Reason = Reason.Remove(Reason.Length - 1);
                    }
                    break;
                // The quantity is recalculated from what remains, so "12" becomes 1 with amounts
                // to match. If nothing remains, the quantity is left empty, which ReplaceClicked
                // rejects. A remainder that is not an integer leaves the line unchanged.
                case 5:
                    if (!string.IsNullOrEmpty(SelectedLine?.Quantity))
                    {
                        string quantity = SelectedLine.Quantity;
                        quantity = quantity.Remove(quantity.Length - 1);

                        if (string.IsNullOrEmpty(quantity))
                        {
                            SelectedLine.Quantity = "";
                            break;
                        }
                        if (!int.TryParse(quantity, out int num))
                        {
                            break;
                        }

                        CalculateSelectedLine(num);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Empties the active field.
        /// </summary>
        public void ClearClicked()
        {
            switch (SelectedInputType)
            {
                case 1:
                    SearchString = string.Empty;
                    break;
                case 2:
                    BillCode = string.Empty;
                    break;
                case 3:
                    Message = string.Empty;
                    break;
                case 6:
                    Reason = string.Empty;
                    break;
                // Only the quantity text is cleared, and amounts and tax keep their old values;
                // ReplaceClicked refuses to proceed while any quantity is empty.
                case 5:
                    if (SelectedLine is not null)
                    {
                        SelectedLine.Quantity = string.Empty;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the selected line's quantity to Num and works out its discount, amount and tax
        /// again. It returns without change when no line is selected or when Num exceeds
        /// OriginalQuantity outside product mode.
        /// </summary>
        public void CalculateSelectedLine(decimal Num)
        {
            if (SelectedLine is null || (Num > SelectedLine.OriginalQuantity && !ShowProduct)) return;

            InvoiceDetailViewModel detail = SelectedLine;

            decimal qty = 0;
            if (!string.IsNullOrEmpty(detail.Quantity))
            {
                qty = decimal.Parse(detail.Quantity);
            }

            // The discount is spread per unit over the quantity it was last worked out for, found
            // from the undiscounted amount, and then scaled to the new one. For example, a
            // discount of 6 on 3 units is 2 per unit, so 2 units get a discount of 4. When the
            // undiscounted amount is 0 the discount becomes null and is treated as 0 in the amount.
            decimal gross = detail.Amount + detail.DiscountAmount.GetValueOrDefault();
            decimal? Amount = gross == 0 ? null : (detail.DiscountAmount * detail.Price / gross);

            detail.Quantity = Num.ToString();
            detail.DiscountAmount = Amount * Num;
            detail.Amount = detail.Price * Num;
            detail.Amount = detail.Amount - detail.DiscountAmount.GetValueOrDefault();
            // Tax is worked out in double and cast back to decimal. For example, a price of 10, a
            // quantity of 2 and a discount of 4 give an amount of 16, and at 10 percent the tax is
            // 1.6.
            detail.Tax = (decimal)((double)detail.Amount * (double)(detail.TaxPercentage / 100));
        }

        /// <summary>
        /// Called when a row is chosen; inputType tells whether the row is on the original side (4)
        /// or the replacement side (5), which decides what numpad and move actions do.
        /// </summary>
        public void LineIsSelected(InvoiceDetailViewModel invoiceDetail, byte inputType)
        {
            NumpadkeyPressCount = 0;
            SelectedInputType = inputType;
            SelectedLine = invoiceDetail;
        }

        /// <summary>
        /// Code is checked rather than Key so that both the main Enter key and the keypad Enter
        /// submit.
        /// </summary>
        public async Task keyboardEnterClicked(KeyboardEventArgs e)
        {
            if (e.Code is "Enter" or "NumpadEnter")
                await EnterClicked();
        }

        /// <summary>
        /// Steps the quantity of the selected line by operation, which is +1 or -1. A step that
        /// would go above OriginalQuantity outside product mode is undone, and the quantity never
        /// drops below 1. A quantity that is not an integer, such as an empty one, is left alone.
        /// </summary>
        public void QtyOperationClicked(int operation)
        {
            if (SelectedLine is null)
                return;
            if (operation == -1 && SelectedLine.Quantity == "1")
                return;
            if (int.TryParse(SelectedLine.Quantity, out int num))
            {
                num += operation;
                // For example, with an original quantity of 3 and a current quantity of 3, +1
                // gives 4, which is undone back to 3; the value 3 is still written and
                // recalculated.
                if (num > SelectedLine?.OriginalQuantity && !ShowProduct)
                {
                    num -= operation;
                }

                if (num >= 1)
                {
                    SelectedLine.Quantity = num.ToString();
                    CalculateSelectedLine(num);
                }
            }
        }

        /// <summary>
        /// Submits the active field. Search text becomes the invoice filter, and a bill code is
        /// looked up as a product in product mode or as an invoice otherwise. Any error is shown in
        /// the error dialog.
        /// </summary>
        public async Task EnterClicked()
        {

            try
            {
                switch (SelectedInputType)
                {
                    case 1:
                        OriginalBillFilter = SearchString;
                        break;
                    case 2:
                        if (string.IsNullOrEmpty(BillCode))
                        {
                            throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("The barcode field is empty."));
                        }
                        // In product mode GetProdcut catches its own errors, so BillCode is
                        // cleared after it even when the product was not found.
                        if (ShowProduct)
                        {
                            await GetProdcut();
                        }
                        else
                        {
                            InvoicesList = new List<InvoiceHeaderViewModel>();
                            var response = await PosInvoiceService.GetInvoiceByCode(BillCode);
                            if (response is not null)
                            {
                                OriginalBill = response;
                                // Starts an empty replacement linked to the original by its GUID
                                // and copies the customer, so that loyalty points can be posted
                                // for that customer later.
                                ReplacementBill = new InvoiceHeaderViewModel()
                                {
                                    CalledInvoiceGuid = OriginalBill.InvoiceGuid,
                                    PosCustomerId = response.PosCustomerId.HasValue ? response.PosCustomerId : null,
                                    PosCustomer = response.PosCustomer
                                };
                                await InvokeAsync(StateHasChanged);
                            }
                            else
                            {
                                // This branch runs only when response is null, so the bill was not
                                // found.
                                throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Invoice was not found") ?? "Invoice was not found");
                            }
                        }
                        break;
                }
                // Reached only when nothing was thrown, so a bill code that failed is kept for
                // correction.
                BillCode = string.Empty;
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }

        /// <summary>
        /// Joins payments into text such as "Cash : 10 A, Card : 5 B", and returns N/A when there
        /// are no payments.
        /// </summary>
        public string FormatInvoicePayments(List<InvoicePaymentView> payments)
        {
            if (payments.IsNullOrEmpty()) return "N/A";

            StringBuilder result = new();
            foreach (var payment in payments)
            {
                if (result.Length > 0)
                {
                    result.Append(", ");
                }

                string currencyName;
                // When a payment has no currency name, it is looked up by CurrencyId in Currencies
                // loaded at startup; if that fails, the name is left empty.
                if (string.IsNullOrEmpty(payment.CurrencyName))
                {
                    currencyName = Currencies.FirstOrDefault(c => c.Id == payment.CurrencyId)?.CurrencyName ?? "";
                }
                else
                {
                    currencyName = payment.CurrencyName;
                }

                result.Append($"{payment.PaymentTypeName} : {payment.Amount} {currencyName}");
            }

            return result.ToString();
        }

        /// <summary>
        /// Selecting an invoice by double-clicking it in the list dialog does the same job as
        /// entering its code, but copies only the GUID link and the customer into the new
        /// replacement.
        /// </summary>
        public void InvoiceClicked(RecordDoubleClickEventArgs<InvoiceHeaderViewModel> recordClickEventArgs)
        {
            var Invoice = recordClickEventArgs.RowData;
            OriginalBill = Invoice;
            ReplacementBill = new InvoiceHeaderViewModel()
            {
                CalledInvoiceGuid = Invoice.InvoiceGuid,
                PosCustomer = Invoice.PosCustomer,
            };
            ShowInvoicesListDialog = false;
            BillCode = string.Empty;
        }

        /// <summary>
        /// Checks the replacement, totals it, creates it on the server, posts customer points and
        /// prints a receipt. On any error it shows the message, and the spinner is always hidden
        /// again.
        /// </summary>
        public async Task ReplaceClicked()
        {
            bool Printed = false;
            try
            {
                // The checks run in this order: at least one line, no empty quantity, then the
                // profile's replacement period.
                if (ReplacementBill.InvoiceDetails.Count <= 0)
                {
                    throw new Exception(DictionaryService.ChosenDictionary["The replacement does not contain any lines. Kindly check and revise as needed."]);
                }
                if (ReplacementBill.InvoiceDetails.Any(v => string.IsNullOrEmpty(v.Quantity)))
                {
                    throw new Exception(DictionaryService.ChosenDictionary["A line item has an invalid quantity. Kindly check and revise as necessary."]);
                }
                // A null profile or period makes the comparison false, so only a period of zero or
                // less stops the replacement here.
                int? replacementExpiryPeriod = (int?)posProfile?.ReplacementExpiryPeriod;
                if (replacementExpiryPeriod <= 0)
                {
                    throw new Exception(DictionaryService.ChosenDictionary["Invoice Replacement is Disabled."]);
                }
                // StateHasChanged is called so the spinner renders before the awaited server
                // calls.
                ShowSpinnerDialogBox = true;
                StateHasChanged();
                ReplacementBill.Comment = Reason;
                Reason = string.Empty;
                PosCustomerPtsView? pointDto = null;
                // Points are built only for a customer with a barcode. The sum of RoyaltyPts on
                // non-voided lines is posted as a negative amount, together with the net amount of
                // those lines.
                if (ReplacementBill.PosCustomer is not null)
                {
                    if (!string.IsNullOrEmpty(ReplacementBill.PosCustomer.Barcode))
                    {
                        decimal netAmount = ReplacementBill.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Amount);
                        decimal royaltyPtsReceived = ReplacementBill.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.RoyaltyPts ?? 0);

                        pointDto = new PosCustomerPtsView
                        {
                            Id = 0,
                            PosCustomersId = ReplacementBill.PosCustomer.Id,
                            NetAmount = netAmount,
                            PtsReceived = -1 * royaltyPtsReceived,
                            InvoiceHeaderGuid = string.Empty,
                            TransactionDate = DateTime.Now
                        };
                        // Points are posted only after the replacement has been created.
                    }
                }

                if (!ReplacementBill.InvoiceDetails.IsNullOrEmpty())
                {
                    UpdateinvoiceHeaderSummary(ReplacementBill);
                }

                // The returned invoice gets the customer reattached before it is passed to the
                // receipt printer.
                var response = await PosInvoiceService.CreateReplacement(ReplacementBill);
                response.PosCustomer = ReplacementBill.PosCustomer;
                // Points are posted only after creation succeeds, so a failed replacement posts
                // none.
                if (pointDto is not null)
                {
                    await posCustomerService.AddCustomerPoints(pointDto);
                }

                // The new barcode is stored under CreditNoteBarcode; BackClicked reads it to raise
                // CreditNoteCreated, and CancelGoingToBilling removes it.
                await jSRuntime.InvokeVoidAsync("sessionStorage.setItem", "CreditNoteBarcode", response.Barcode);
                ReplacementBill = new InvoiceHeaderViewModel();
                OriginalBill = new InvoiceHeaderViewModel();
                Message = DictionaryService.ChosenDictionary["Replacement Completed"];
                // Both bills are reset before printing, so the screen is empty even if printing
                // fails.
                Printed = await PrintReplacementReceipt(response);
                ShowSpinnerDialogBox = false;
                if (!Printed)
                {
                    ShowPrinterDialogBox = true;
                }
                // Asks whether to go to billing; declining calls CancelGoingToBilling.
                ShowGoToBillingConfirmation = true;
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
            finally
            {
                // Runs on both success and error, so the spinner never stays on after a thrown
                // exception.
                ShowSpinnerDialogBox = false;
            }
            SearchString = string.Empty;
            BillCode = string.Empty;
        }

        /// <summary>
        /// Removing the stored barcode means a later BackClicked will not raise CreditNoteCreated.
        /// </summary>
        public async Task CancelGoingToBilling()
        {
            await jSRuntime.InvokeVoidAsync("sessionStorage.removeItem", "CreditNoteBarcode");
        }

        /// <summary>
        /// Closes the page. The teardown steps are wrapped in an empty catch so that a timer not
        /// yet created cannot stop the close. Only a close from the page itself, and not from
        /// browser navigation, hands a created credit-note barcode to the parent.
        /// </summary>
        public async Task BackClicked(bool browserButtonClicked = false)
        {
            try
            {
                NavigationManager.LocationChanged -= HandleLocationChanged;
                ShowReplacement = false;
                _timer.Dispose();
            }
            catch { }

            if (!browserButtonClicked)
            {
                ShowReplacement = false;
                var value = await jSRuntime.InvokeAsync<string>("sessionStorage.getItem", "CreditNoteBarcode");
                if (value is not null)
                {
                    await CreditNoteCreated.InvokeAsync(value);
                }
            }
        }

        /// <summary>
        /// Every replacement line is reset to its OriginalQuantity, with amounts recalculated,
        /// before all of them go back to the original bill. SelectedLine ends on the last line
        /// moved.
        /// </summary>
        public void MoveAllLeft()
        {
            if (SelectedInputType == 5)
                SelectedInputType = 4;
            foreach (var item in ReplacementBill.InvoiceDetails)
            {
                SelectedLine = item;
                CalculateSelectedLine(SelectedLine.OriginalQuantity);
            }
            OriginalBill.InvoiceDetails.AddRange(ReplacementBill.InvoiceDetails);
            ReplacementBill.InvoiceDetails.Clear();
        }

        /// <summary>
        /// Moves the non-voided lines to the replacement. Clearing the original list afterwards
        /// also removes its voided lines from the original side.
        /// </summary>
        public void MoveAllRight()
        {
            if (SelectedInputType == 4)
                SelectedInputType = 5;
            ReplacementBill.InvoiceDetails.AddRange(OriginalBill.InvoiceDetails.Where(v => !v.IsVoided));
            OriginalBill.InvoiceDetails.RemoveAll(detail => detail.IsVoided);
            OriginalBill.InvoiceDetails.Clear();
        }

        /// <summary>
        /// Works only while a replacement line is selected. The line is restored to its full
        /// quantity before it goes back, and it stays selected under input type 4, so MoveRight can
        /// send it over again.
        /// </summary>
        public void MoveLeft()
        {
            if (SelectedInputType != 5 || SelectedLine is null)
                return;

            SelectedInputType = 4;
            CalculateSelectedLine(SelectedLine.OriginalQuantity);
            ReplacementBill.InvoiceDetails.Remove(SelectedLine);
            OriginalBill.InvoiceDetails.Add(SelectedLine);
        }

        /// <summary>
        /// Works only while an original-bill line is selected; voided lines are rejected with an
        /// error message.
        /// </summary>
        public void MoveRight()
        {
            try
            {
                if (SelectedInputType != 4)
                    return;

                if (SelectedLine.IsVoided)
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Cannot Replace Voided Items"));
                }

                SelectedInputType = 5;
                OriginalBill.InvoiceDetails.Remove(SelectedLine);
                ReplacementBill.InvoiceDetails.Add(SelectedLine);
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }

        /// <summary>
        /// Totals the non-voided lines of invoiceHeader, but always writes the results to
        /// ReplacementBill, the only header passed in by ReplaceClicked.
        /// </summary>
        public void UpdateinvoiceHeaderSummary(InvoiceHeaderViewModel invoiceHeader)
        {
            decimal newGrandTotal = 0, newTaxAmount = 0, newTaxInclusiveDiscountAmt = 0;
            if (!invoiceHeader.InvoiceDetails.IsNullOrEmpty())
            {
                newGrandTotal = invoiceHeader.InvoiceDetails.Where(det => !det.IsVoided).Sum(v => v.Amount + v.Tax);
                newTaxAmount = invoiceHeader.InvoiceDetails.Where(det => !det.IsVoided).Sum(v => v.Tax);
                // The tax-inclusive discount adds the line's tax rate onto each discount. For
                // example, a discount of 4 at 10 percent counts as 4.4, and a line with an amount
                // of 16 and tax of 1.6 adds 17.6 to the grand total.
                newTaxInclusiveDiscountAmt = invoiceHeader.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => (v.DiscountAmount.GetValueOrDefault(0.00M)) + (v.DiscountAmount.GetValueOrDefault(0.00M) * (v.TaxPercentage / 100)));
            }
            ReplacementBill.GrandTotal = newGrandTotal;
            ReplacementBill.TaxAmount = newTaxAmount;
            ReplacementBill.TaxInclusiveDiscountAmt = newTaxInclusiveDiscountAmt;
        }

        /// <summary>
        /// Switches product mode, which lets products be added by barcode without the
        /// original-quantity limit. When the mode is on, calling this turns it off. Turning it on
        /// needs credentials with the Products claim, or, without credentials, an active policy
        /// with id 42 when a profile is loaded. Either way the replacement bill is emptied.
        /// </summary>
        public async Task HasProductPerm(userAuth userAuth)
        {
            try
            {
                if (ShowProduct)
                {
                    ShowProduct = false;
                    ReplacementBill = new InvoiceHeaderViewModel();
                    return;
                }
                if (userAuth is not null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
                {
                    var canSellProduct = await PosPermissionService.CheckPerm(new CheckPermView
                    {
                        Id = userAuth.Username,
                        Password = userAuth.Password,
                        Claim = "Products"
                    });
                    ShowProduct = canSellProduct;
                    if (!ShowProduct)
                    {
                        throw new Exception(DictionaryService.ChosenDictionary["Not Authorized"]);
                    }
                }
                else
                {
                    if (posProfile is not null)
                    {
                        if (!posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 42 && policy.IsActive))
                        {
                            throw new Exception(DictionaryService.ChosenDictionary["Not Authorized"]);
                        }
                    }
                    ShowProduct = true;
                }
                ReplacementBill = new InvoiceHeaderViewModel();
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }

        /// <summary>
        /// Looks up the product in BillCode and adds it as a replacement line. A code such as
        /// "3*ABC" adds ABC with a quantity of 3. When the part before the star is not a number of
        /// at least 0.1, the quantity stays 1, but the code after the star is still used.
        /// </summary>
        public async Task GetProdcut()
        {
            try
            {
                if (string.IsNullOrEmpty(BillCode))
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("The barcode field is empty."));
                }

                var input = BillCode;
                decimal qty = 1;

                if (input.Contains('*'))
                {
                    // Splitting into at most two parts keeps any further star inside the product
                    // code.
                    var vals = input.Split('*', 2);
                    if (double.TryParse(vals.First(), out double q) && q >= 0.1)
                    {
                        qty = (decimal)q;
                        input = vals.Last();
                    }
                    else
                    {
                        input = vals.Last();
                    }
                }

                var product = await posProductService.GetProduct(input);
                if (product is null)
                {
                    BarcodeLine = string.Empty;
                    throw new ApplicationException(DictionaryService.ChosenDictionary["Product was not found"]);
                }
                product.Quantity = qty;

                HandleProductChosen(product);
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }

        /// <summary>
        /// Builds a replacement line from a product, starting a new pair of bills first if an
        /// invoice had been loaded, so product lines never join an invoice replacement.
        /// </summary>
        public void HandleProductChosen(ProductView product)
        {
            // The cast truncates, so a quantity of 2.5 becomes a line quantity of 2.
            int quantity = (int)product.Quantity;
            if (OriginalBill.Id != 0)
            {
                ReplacementBill = new InvoiceHeaderViewModel();
                OriginalBill = new InvoiceHeaderViewModel();
            }
            // A tax-inclusive price is turned into a net price before rounding to the company's
            // decimal places. For example, 110 with 10 percent tax becomes 100, and the line tax
            // is then 10 per unit.
            double price = (double)(product.IsTaxInclusive ? _HelperMethods.RoundValue(product.Price / (1 + product.Tax / 100), (int)CompanyInfo.DecimalPlaces) : _HelperMethods.RoundValue(product.Price, (int)CompanyInfo.DecimalPlaces));
            var productLine = new InvoiceDetailViewModel
            {
                ProductBarcodeId = product.Id,
                ProductCode = product.Barcode,
                ProductDescription = product.ProductName,
                ProductDescription2 = product.ProductName2,
                Price = (decimal)price,
                Quantity = quantity.ToString(),
                Amount = (decimal)price * (decimal)quantity,
                IsVoided = false,
                IsDiscountByPercent = false,
                RoyaltyPts = 0M,
                Tax = product.Tax / 100 * (decimal)price * (decimal)quantity,
                TaxPercentage = product.Tax,
                TaxId = product.TaxId,
                InvoiceHeaderId = ReplacementBill.Id,
                OriginalQuantity = quantity,
                ProductTypeId = product.ProductTypeId,
            };

            ReplacementBill.InvoiceDetails.Add(productLine);
        }

        /// <summary>
        /// Starts a timer that scrolls every 90 ms while the button is held, upward when id is 1
        /// and downward for any other id. Any earlier timer is stopped first, so only one runs at a
        /// time.
        /// </summary>
        public void mousedown(int id)
        {
            aTimer?.Stop();
            aTimer?.Dispose();
            aTimer = new System.Timers.Timer();
            aTimer.Interval = 90;
            aTimer.Elapsed += (id == 1) ? new ElapsedEventHandler(ScrollUp) : ScrollDown;
            aTimer.AutoReset = true;
            aTimer.Start();
        }

        public void mouseup()
        {
            aTimer?.Stop();
            aTimer?.Dispose();
        }
        /// <summary>
        /// Each instance of this page holds its own scroll timer.
        /// </summary>
        private System.Timers.Timer aTimer;

        /// <summary>
        /// Runs on a timer thread. The list on the replacement side ("2") scrolls while a
        /// replacement line is being edited; otherwise the original list ("1") scrolls.
        /// </summary>
        public async void ScrollUp(Object source, ElapsedEventArgs e)
        {
            string selectedLO = SelectedInputType == 5 ? "2" : "1";
            await jSRuntime.InvokeVoidAsync("ScrollTop", selectedLO);
        }

        public async void ScrollDown(Object source, ElapsedEventArgs e)
        {
            string selectedLO = SelectedInputType == 5 ? "2" : "1";
            await jSRuntime.InvokeVoidAsync("ScrollDown", selectedLO);
        }

        /// <summary>
        /// Toggles the on-screen keyboard and moves focus to it, or back to the main screen.
        /// </summary>
        public void ShowKeyboardEvent()
        {
            if (!ShowKeyboard)
            {
                ShowKeyboard = !ShowKeyboard;
                jSRuntime.InvokeVoidAsync("Focus", "Keyboard");
            }
            else
            {
                ShowKeyboard = !ShowKeyboard;
                jSRuntime.InvokeVoidAsync("Focus", "MainScreen");
            }
        }

        /// <summary>
        /// Used by SwitchLanguage before the chosen mode is saved.
        /// </summary>
        public void HandleLanguageChange()
        {
            DictionaryService.ChangeLanguage(false);
        }

        /// <summary>
        /// Toggles the options panel and moves focus to it or back to the barcode input.
        /// </summary>
        public void ShowOptionsEvent()
        {
            ShowOptions = !ShowOptions;
            if (ShowOptions)
            {
                jSRuntime.InvokeVoidAsync("Focus", "Options");
            }
            else
            {
                jSRuntime.InvokeVoidAsync("Focus", "Barcode-line");
            }
        }

        /// <summary>
        /// Opens the cash drawer. With credentials given, the user must hold the Open Drawer claim;
        /// with none, the drawer opens without a check.
        /// </summary>
        public async Task OpenPOSDrawer(userAuth userAuth = null)
        {
            try
            {
                if (userAuth is not null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
                {
                    var hasPermission = await PosPermissionService.CheckPerm(new CheckPermView
                    {
                        Id = userAuth.Username,
                        Password = userAuth.Password,
                        Claim = "Open Drawer"
                    });

                    if (!hasPermission)
                    {
                        throw new Exception(DictionaryService.ChosenDictionary["Not Authorized"]);
                    }
                }

                bool IsPrinterOffline = OpenDrawer();
                if (!IsPrinterOffline)
                {
                    ShowPrinterDialogBox = true;
                }
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }

        /// <summary>
        /// The focus target is chosen before the toggle, so closing the calculator returns focus to
        /// the barcode input. The options panel is closed either way.
        /// </summary>
        public void ShowCalculator()
        {
            string nextInput = ShowCalculatorDialog ? "Barcode-line" : "Calculator";
            ShowOptions = false;
            ShowCalculatorDialog = !ShowCalculatorDialog;
            jSRuntime.InvokeVoidAsync("Focus", nextInput);
        }

        /// <summary>
        /// Works like ShowCalculator, for the price-check dialog.
        /// </summary>
        public void ShowPriceCheckEvent()
        {
            string nextInput = ShowPriceCheckDialog ?
                "Barcode-line" : "PriceCheckDialog";
            ShowOptions = false;
            ShowPriceCheckDialog = !ShowPriceCheckDialog;
            jSRuntime.InvokeVoidAsync("Focus", nextInput);
        }

        /// <summary>
        /// Runs on the timer every two hours, so a logout can come up to about four hours after the
        /// last activity. For example, with activity at 0:30, the check at 2:00 sees 1.5 idle
        /// hours, and the check at 4:00 sees 3.5 hours and logs out.
        /// </summary>
        private async void CheckIdle(object? state)
        {
            try
            {
                var lastActivity = await sessionStorage.GetItemAsync<DateTime>("LastActivity");
                if (lastActivity.AddHours(2) < DateTime.Now)
                {
                    await PosShiftService.EndUserSession();
                    _timer.Dispose();
                    // Navigating to the root also fires HandleLocationChanged, which tears the
                    // page down.
                    NavigationManager.NavigateTo("/");
                }
            }
            catch (Exception)
            {
                // The page connection may already be closed.
            }
        }

        /// <summary>
        /// Fire-and-forget refresh of the activity time read by CheckIdle.
        /// </summary>
        private async void RecordActivity()
        {
            await sessionStorage.SetItemAsync("LastActivity", DateTime.Now);
        }

        /// <summary>
        /// Called from script; a false result closes the page without passing a credit note on and
        /// then goes to the root.
        /// </summary>
        [JSInvokable]
        public void NavigationCheckResult(bool result)
        {
            if (!result)
            {
                BackClicked(true);
                NavigationManager.NavigateTo("/");
            }
        }

        /// <summary>
        /// Pairs a command name with the text of its shortcut key.
        /// </summary>
        public class PosShortcutsReport
        {
            public string CommandName { get; set; }
            public string Shortcut { get; set; }
        }
    }
}
