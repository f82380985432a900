/*
 * Point-of-sale billing logic, shared as a Blazor component base: it holds the invoice on screen
 * (PosInvoice), the line being edited (SelectedLine, with a clone in SelectedLineCopy) and many
 * dialog flags, and it works out every total from the invoice's non-voided lines. User actions
 * such as numpad keys, keyboard shortcuts, discounts, payments, refunds, hold, cancel and void
 * change the local invoice first and then call PosInvoiceService. An edited line must be committed
 * through UnFocusFromLine before most invoice actions. Credentials checked by the permission
 * helpers are kept in TempAuth so that later service calls can send them. The print methods call
 * InitializeSharedDataAsync first and then either send a bitmap to the printer or save a PDF
 * through the browser.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Microsoft.JSInterop.Implementation;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Components.BillingComponents;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Shared;
using System.Security.Claims;
using System.Timers;
using SoldaRa.Shared.Enums;
using PointOfSale.Client.Helpers;
using Neodynamic.Blazor;
using Blazored.Toast.Services;
using Neodynamic.Blazor.Responses;
using Blazored.Toast.Configuration;
using Syncfusion.Blazor.Grids;
using System.Runtime.CompilerServices;
using System.Drawing.Printing;
using Microsoft.IdentityModel.Tokens;
using System.Text.Json;
using POSBase = GaldaTra.Common.Components.BillingComponents.POSBase;
using System.Text.RegularExpressions;
using GaldaTra.Common.ViewModels.POS;
using PosProfileView = SoldaRa.PointOfSale.ViewModels.PosProfileView;
using PosCustomerView = SoldaRa.PointOfSale.ViewModels.PosCustomerView;
using PosCustomerPtsView = SoldaRa.PointOfSale.ViewModels.PosCustomerPtsView;

namespace GaldaTra.Common.Pages.Billing
{
    /// <summary>
    /// Derives from ComponentBase so that a page inheriting it gets the injected services, the
    /// cascading error component and StateHasChanged; every member belongs to one page instance
    /// except the static ones (posProfile, CompanyInfo, ShowOptions, aTimer).
    /// </summary>
    public class CommonPOSFunctions : ComponentBase
    {
        /// <summary>
        /// Two printing services are injected: PrintingService holds printer settings, profile,
        /// print type and shift details, while IPrintingService checks the printer connection,
        /// prints bytes and opens the cash drawer.
        /// </summary>
        [Inject]
        public PrintingService PrintingService { get; set; } 

        [Inject]
        public IPrintingService PrintingServices { get; set; }
        [Inject]
        public PosProductService posProductService { get; set; }
       
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public BillingProfileService PosProfileService { get; set; }
        [Inject]
        public BillingPermissionService PosPermissionService { get; set; }
        [Inject]
        public IJSRuntime jSRuntime { get; set; }

        [Inject]
        public PosShiftInvoiceService PosInvoiceService { get; set; }
        
        [Inject]
        public PosUserShiftService PosShiftService { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject]
        public BillingCompanyService CompanyService { get; set; }

        [Inject]
        public BillingShortcutsService posShortcutsService { get; set; }
        [Inject]
        public IAppSessionStorageService sessionStorage { get; set; }

        [Inject]
        public IAppLocalStorageService localStorageService { get; set; }
        [Inject]
        public SignalrConnectionHelper _SignalrConnectionHelper { get; set; }

        [Inject]
        public PosCustomerService posCustomerService { get; set; }

        [Inject]
        public BillingHelperMethods _HelperMethods { get; set; }

        [Inject]
        public IToastService toastService { get; set; }

        [Inject]
        public JSPrintManager jSPrintManager { get; set; }

        [Inject]
        public InvoiceBitmapHelper _InvoiceBitmapHelper { get; set; }
        [Inject]
        public POSConnectivityHelper _ConnectivityHelper { get; set; }
        [Inject]
        public IPoleDisplayService PoleDisplayService  { get; set; }
        
        /// <summary>
        /// Supplied by an ancestor component; SetAndLogError passes exceptions to it, so it must be
        /// cascaded before that method runs.
        /// </summary>
        [CascadingParameter]
        public Error ErrorComponent { get; set; }
        /// <summary>
        /// Bound from the query-string parameter named Referrer when the page is opened.
        /// </summary>
        [SupplyParameterFromQuery]
        [Parameter]
        public string Referrer { get; set; } = string.Empty;
        /// <summary>
        /// Text of the barcode entry line, used in several roles: numpad buffer when no line is
        /// selected, 1-based line number for VoidClicked, payment amount for HandlePayClicked, and
        /// 13-character scale barcode for CalculateScaleProductAmountOrWeight.
        /// </summary>
        public string BarcodeLine { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Set by ReplaceClicked from the returned payment that carries a credit note.
        /// </summary>
        public string OldBarcode { get; set; } = string.Empty;
        public string CustomerErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Holds the literal type name PosPageMin as a string.
        /// </summary>
        public string Origin { get; set; } = nameof(PosPageMin);
        public string CreditNoteBarcode { get; set; } = string.Empty;
        /// <summary>
        /// UnFocusFromLine sets this to 2 just before it opens the product authorisation dialog for
        /// a quantity above the profile maximum.
        /// </summary>
        public int ProductAuthDialog { get; set; } = 1;
        /// <summary>
        /// Credentials captured by the discount and retrieve handlers; HandleDiscountConfirmation
        /// and AddProductToDetails send them to the invoice service, and several methods reset it
        /// to an empty object after use.
        /// </summary>
        public userAuth TempAuth { get; set; } = new userAuth();
        /// <summary>
        /// Cashier permissions, read by CheckCashierPermission when deciding whether a large
        /// quantity needs supervision.
        /// </summary>
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Key captions for the on-screen numpad, in the order they are laid out.
        /// </summary>
        public List<string> NumPad { get; set; } = new List<string>()
        {
            "1","2","3","4","5","6","7","8","9",".","0","*"
        };

        /// <summary>
        /// Idle-check timer; HandleExit and CheckIdle dispose it when the session ends.
        /// </summary>
        public System.Threading.Timer? _timer;
        public ElementReference BarcodeLineElement;
        private const string EscapeKey = "Escape";

        /// <summary>
        /// Maps an (Alt, Ctrl, Shift) flag triple to the modifier's name; only combinations with
        /// exactly one modifier pressed have an entry, so a lookup for (true, true, false) finds
        /// nothing.
        /// </summary>
        public readonly Dictionary<(bool, bool, bool), string> assignments = new Dictionary<(bool, bool, bool), string>()
        {
            [(true, false, false)] = "Alt",
            [(false, true, false)] = "Ctrl",
            [(false, false, true)] = "Shift"
        };

        /// <summary>
        /// Invoice on screen; hold, cancel, retrieve, history browsing and sync each replace the
        /// whole object rather than editing it.
        /// </summary>
        public InvoiceHeaderViewModel PosInvoice { get; set; } = new InvoiceHeaderViewModel();
        public PosCustomerView ActiveCustomer { get; set; } = new PosCustomerView();
        public Dictionary<string, string> ShortcutsDictionary { get; set; } = new();
        public InvoicePaymentView NewPaymentLine { get; set; } = new InvoicePaymentView();

        public IEnumerable<Currency> Currencies { get; set; } = new List<Currency>();

        /// <summary>
        /// Loyalty points of the current invoice; a line with null RoyaltyPts counts as zero and
        /// voided lines are left out.
        /// </summary>
        public decimal TotalRoyaltyPoints => PosInvoice.InvoiceDetails
                                                         .Where(v => !v.IsVoided)
                                                         .Sum(v => v.RoyaltyPts ?? 0.0M);
        /// <summary>
        /// Static, so every instance of this class in the process reads and writes the same profile
        /// and company settings.
        /// </summary>
        public static PosProfileView posProfile { get; set; } = new PosProfileView();
        public static CompanyView CompanyInfo { get; set; } = new CompanyView();

        /// <summary>
        /// Remaining amount due, rounded to the company's decimal places. For example, a Total of
        /// 21.00 with 25.00 paid gives -4.00, which the refund checks treat as change owed.
        /// </summary>
        public decimal Balance => Math.Round((Total - TotalPayments), (int)CompanyInfo.DecimalPlaces);
        /// <summary>
        /// Tax-inclusive gross before discounts: each non-voided line contributes Price × quantity
        /// × (1 + TaxPercentage/100); a line whose quantity is empty or not a number contributes
        /// zero.
        /// </summary>
        public decimal GrossAmount
        {
            get
            {
                decimal invoiceTotal = 0.0M;
                if (PosInvoice != null && PosInvoice.InvoiceDetails != null)
                {
                    invoiceTotal = PosInvoice.InvoiceDetails
                                             .Where(v => !v.IsVoided)
                                             .Sum(v =>
                                             {
                                                 if ((!string.IsNullOrEmpty(v.Quantity) && decimal.TryParse(v.Quantity, out decimal numericQuantity)))
                                                 {
                                                     // For example, price 10 and quantity "2" at 5% tax
                                                     // give 20 + 1 = 21.
                                                     var subtotal = v.Price * numericQuantity;
                                                     var taxValue = subtotal * (v.TaxPercentage / 100);
                                                     return subtotal + taxValue;
                                                 }

                                                 return decimal.Zero; // Default value if quantity is null or whitespace
                                             });
                }

                // Rounding happens once, on the grand sum, unlike SubTotal, which rounds each
                // line.
                return Math.Round(invoiceTotal, (int)CompanyInfo.DecimalPlaces);
            }
        }
        public decimal SubTotal
        {
            get
            {
                // Returns zero when there is no invoice, no line list or an empty list, before any
                // line is parsed.
                if (PosInvoice?.InvoiceDetails == null || PosInvoice?.InvoiceDetails.Count == 0)
                {
                    return decimal.Zero;
                }
                InvoiceHeaderViewModel? invoice = PosInvoice;
                return invoice?.InvoiceDetails
                             .Where(v => !v.IsVoided)
                             .Sum(v =>
                             {
                                 // An unparseable quantity becomes zero. Each line is rounded
                                 // before summing, and Math.Round rounds halves to even by
                                 // default, so 3 × 3.335 = 10.005 becomes 10.00 at two places.
                                 var quantity = decimal.TryParse(v.Quantity, out var numericQuantity) ? numericQuantity : decimal.Zero;
                                 return Math.Round(v.Price * quantity, (int)CompanyInfo.DecimalPlaces);
                             }) ?? decimal.Zero;
            }
        }
        public decimal SubTotalAfterDiscount
        {
            get
            {
                // Net of line discounts only when the retail price is tax-inclusive; otherwise the
                // discount term is 0 and the result equals the unrounded line sum.
                return Math.Round(PosInvoice?.InvoiceDetails?
                                              .Where(v => !v.IsVoided)
                                              .Sum(v =>
                                              {
                                                  var invoiceSubTotal = v.Price * (decimal.TryParse(v.Quantity, out var numericQuantity) ? numericQuantity : decimal.Zero);
                                                  var lineDiscountAmount = InventoryProductsPolicies.RetailPriceIsTaxInclusive ? v.DiscountAmount : 0;
                                                  // With the tax-inclusive policy on, a line whose
                                                  // DiscountAmount is null yields null, and Sum over
                                                  // nullable decimals skips it; price 10 × 2 with a
                                                  // discount of 3 yields 17.
                                                  return lineDiscountAmount == null ? null : (invoiceSubTotal - lineDiscountAmount);
                                              }) ?? decimal.Zero, (int)CompanyInfo.DecimalPlaces);
            }
        }
        /// <summary>
        /// Line Amount is already net of discount (see CalculateLine), so Total is net amount plus
        /// tax over non-voided lines, rounded once.
        /// </summary>
        public decimal Total =>
            Math.Round(PosInvoice?.InvoiceDetails?
            .Where(v => !v.IsVoided)
            .Sum(v => v.Amount + v.Tax) ?? decimal.Zero, (int)CompanyInfo.DecimalPlaces);
        /// <summary>
        /// Unlike Total, each line's tax is rounded before summing and the sum itself is not
        /// rounded again.
        /// </summary>
        public decimal TotalTax =>
            PosInvoice?.InvoiceDetails?
            .Where(v => !v.IsVoided)
            .Sum(v => Math.Round(v.Tax, (int)CompanyInfo.DecimalPlaces)) ?? decimal.Zero;
        /// <summary>
        /// Null discounts are skipped by Sum, so an invoice with no discounts gives zero.
        /// </summary>
        public decimal TotalDisocunt =>
            PosInvoice?.InvoiceDetails?
            .Where(v => !v.IsVoided)
            .Sum(v => v.DiscountAmount) ?? decimal.Zero;
        /// <summary>
        /// Adds each line's tax on its discount; for example, a discount of 2 at 5% tax gives 2.10.
        /// </summary>
        public decimal TotalDisocuntWithTax =>
    PosInvoice?.InvoiceDetails?
        .Where(v => !v.IsVoided)
        .Sum(v =>
        {
            var discountAmount = v.DiscountAmount;

            var taxAmount = v.DiscountAmount * (v.TaxPercentage / 100);

            return discountAmount + taxAmount;
        }) ?? decimal.Zero;

        /// <summary>
        /// double.Parse throws on an empty or non-numeric quantity, so every non-voided line must
        /// hold a parseable quantity when this is read.
        /// </summary>
        public double TotalQuantities =>
            PosInvoice?.InvoiceDetails?
            .Where(v => !v.IsVoided)
            .Sum(v => double.Parse(v.Quantity)) ?? 0;
        /// <summary>
        /// Converts each payment to base currency before adding; a null Rate counts as 1. For
        /// example, Amount 20 plus ExtraAmount 5 at rate 3.75 gives 93.75.
        /// </summary>
        public decimal TotalPayments
        {
            get
            {
                if (PosInvoice != null)
                {
                    if (PosInvoice?.InvoicePayments != null)
                    {
                        decimal total = 0.0m;
                        foreach (InvoicePaymentView v in PosInvoice.InvoicePayments)
                        {
                            var rate = v.Rate ?? 1.0m;
                            total += (v.Amount + v.ExtraAmount) * rate;
                        }
                        return Math.Round(total, (int)CompanyInfo.DecimalPlaces);
                    }
                }
                return 0.0m;
            }
        }
        public bool ShowPaymentDialog { get; set; }
        public bool ShowCommentsDialog { get; set; }
        public bool ShowDiscountModal { get; set; }
        public bool ShowCalculatorDialog { get; set; }
        public bool ShowPriceCheckDialog { get; set; }
        public int Index { get; set; }
        public bool ShowKeyboard { get; set; }
        public bool ShowCurrencies { get; set; }
        /// <summary>
        /// Static, so the options menu state is shared by every instance.
        /// </summary>
        public static bool ShowOptions { get; set; }
        public bool ShowHoldedInvoices { get; set; }
        public bool ShowIssuedPerformaInvoices { get; set; }
        public bool ShowReplacementInvoices { get; set; }
        public bool ShowNewPaymentDialogue { get; set; }
        /// <summary>
        /// Checks voided lines too, unlike the totals above, and a null PosInvoice.InvoiceDetails
        /// would throw here.
        /// </summary>
        public bool LinesHaveDicounts => PosInvoice.InvoiceDetails
            .Any(v => v.DiscountAmount != null && v.DiscountAmount > 0);
        public bool LineIsSelected { get; set; }
        public bool ShowErrorDialog { get; set; }
        public bool ShowPrinterDialogBox { get; set; }
        public bool ShowProductAuthDialog { get; set; }
        public bool hasFocus { get; set; }
        public bool TaxColumnIsOpen { get; set; }
        public bool ShowCustomerDialogBox { get; set; }
        public bool ShowPrinterSpinnerDialogBox { get; set; }
        public bool ShowSpinnerBox { get; set; }
        public bool AddNewCustomerOnly { get; set; }
        public bool ShowCustomServiceDialog { get; set; }

        public decimal Quantity { get; set; }
        public decimal TaxPercentage { get; set; }
        public List<PosShortcutsView> posShortcuts { get; set; } = new();
        public InventoryProductsPolicyView InventoryProductsPolicies { get; set; } = new();
        public WhatsAppPolicyView CompanyWhatsAppPolicy { get; set; } = new();
        /// <summary>
        /// Keys never treated as shortcuts by IsValidShortcutKey, whatever modifiers are held.
        /// </summary>
        private readonly HashSet<string> functionKeys = new HashSet<string> { "F1", "F4", "F5", "F7", "F11", "F12" };
        /// <summary>
        /// Line currently being edited by the numpad, +/- or backspace; it is a reference into
        /// PosInvoice.InvoiceDetails until CancelDetails replaces it with a clone.
        /// </summary>
        public InvoiceDetailViewModel? SelectedLine { get; set; } = null;
        /// <summary>
        /// Clone taken when a line is selected; CancelDetails restores from it and CalculateLine
        /// uses its points and original quantity to rescale loyalty points.
        /// </summary>
        public InvoiceDetailViewModel? SelectedLineCopy { get; set; } = null;
        public ProductView SelectedProduct { get; set; } = new ProductView();
        /// <summary>
        /// Button component references; ExecutePosShortcut clicks these instead of calling the
        /// handlers directly, so a shortcut goes through the same button flow as a tap.
        /// </summary>
        public PosButton VoidButton { get; set; }
        public PosButton HoldButton { get; set; }
        public PosButton ReplaceButton { get; set; }
        public PosButton RefundButton { get; set; }
        public PosButton CancelButton { get; set; }
        public PosButton DiscountButton { get; set; }
        public PosButton RetrieveRefundButton { get; set; }
        public PosButton DrawerButton { get; set; }
        public PosButton RetrievePerformaButton { get; set; }
        public PosPageHeader PosPageHeader { get; set; }
        public ProductsGrid ProductsGridComponent { get; set; }
        /// <summary>
        /// When set, AddProductToDetails writes line and balance text to the pole display and
        /// HandleExit disconnects it.
        /// </summary>
        public MachineDeviceView? PosDisplay { get; set; } = null;
        public bool ShowpriceChangeDialog { get; set; }
        /// <summary>
        /// Shows a message in the error dialog without logging; use SetAndLogError when the
        /// exception should also reach the error component.
        /// </summary>
        public void SetApplicationError(string message)
        {
            ErrorMessage = message;
            HandleDialogBoxes();
            jSRuntime.InvokeVoidAsync("ICQ");
        }
        /// <summary>
        /// Also sends the exception to the cascading error component, which therefore must not be
        /// null.
        /// </summary>
        public async Task SetAndLogError(Exception ex)
        {
            ErrorMessage = ex.Message;
            HandleDialogBoxes();
            await ErrorComponent.ProcessError(ex);
            jSRuntime.InvokeVoidAsync("ICQ");
        }
        /// <summary>
        /// Hides both spinners so the error dialog is not shown under a busy indicator.
        /// </summary>
        public void HandleDialogBoxes()
        {
            ShowSpinnerBox = false;
            ShowPrinterSpinnerDialogBox = false;
            ShowErrorDialog = true;
        }

        /// <summary>
        /// Stores the new state in local storage under "ShowTaxColumn" so that it survives a
        /// reload.
        /// </summary>
        public async Task ChangeTaxColumn()
        {
            TaxColumnIsOpen = !TaxColumnIsOpen;
            await localStorageService.SetItemAsync<bool>("ShowTaxColumn", TaxColumnIsOpen);
        }
        /// <summary>
        /// Awaited by the button's event callback, which then redraws the page with the dialog. The
        /// dialog stays closed while offline, or when the invoice has status 2 or no lines.
        /// </summary>
        public async Task CustomerDialogBox()
        {
            if (PosInvoice.StatusId == 2 || PosInvoice.InvoiceDetails.IsNullOrEmpty())
            {
                return;
            }
            if (!await _ConnectivityHelper.IsOnline())
            {
                return;
            }
            ShowCustomerDialogBox = true;
            // Clears any message left from an earlier customer lookup so that the reopened dialog
            // starts clean.
            CustomerErrorMessage = string.Empty;
        }
        /// <summary>
        /// Validates and commits the selected line's edited quantity; callers run it before acting
        /// on the whole invoice. It returns without doing anything when no line with a product code
        /// is selected, and it throws an ApplicationException with a translated message when the
        /// quantity is invalid.
        /// </summary>
        public async Task UnFocusFromLine(userAuth? userAuth = null)
        {
            if (!LineIsSelected || SelectedLine == null || string.IsNullOrEmpty(SelectedLine?.ProductCode))
            {
                return;
            }
            // Rejects empty text, "0" and text ending in a dot, such as "3.", which a numpad entry
            // can leave behind.
            if (string.IsNullOrWhiteSpace(SelectedLine.Quantity) || SelectedLine.Quantity == "0" || SelectedLine.Quantity.EndsWith("."))
            {
                throw new ApplicationException(DictionaryService.ChosenDictionary.GetValueOrDefault("The quantity entered is invalid."));
            }
            // 100000 is the hard ceiling whatever the profile allows; 100001 is rejected and
            // 100000 passes.
            if (double.TryParse(SelectedLine.Quantity, out double result) && result > 100000)
            {
                throw new ApplicationException(DictionaryService.ChosenDictionary.GetValueOrDefault("The quantity entered is invalid."));
            }
            if (!double.TryParse(SelectedLine.Quantity, out double valueQty))
            {
                throw new ApplicationException(
                    DictionaryService.ChosenDictionary.GetValueOrDefault("The quantity entered is not a valid number.")
                );
            }
            // A MaximumQtyPermissible of 0 means no profile limit. With a maximum of 50 and an
            // entry of 60, a cashier without "Quantity Supervision" gets the authorisation dialog,
            // and the line stays selected and unsaved.
            if (double.TryParse(SelectedLine.Quantity, out double enteredQuantity) && enteredQuantity > posProfile.MaximumQtyPermissible && posProfile.MaximumQtyPermissible != 0 && !_HelperMethods.CheckCashierPermission(Perms, "Quantity Supervision"))
            {
                ProductAuthDialog = 2;
                ShowProductAuthDialog = true;
                NumpadkeyPressCount = 0;
                return;
            }
            // The counter is reset after saving so that the next numpad key on a newly selected
            // line replaces the quantity instead of appending to it.
            await UpdateDetails();
            NumpadkeyPressCount = 0;
        }
        /// <summary>
        /// Sends the selected line to the invoice service and then always deselects it.
        /// SelectedLine must be set, because the service call happens before any null check.
        /// </summary>
        public async Task UpdateDetails(userAuth? userAuth = null)
        {
            InvoiceDetailViewModel product = await PosInvoiceService.UpdateDetail(SelectedLine, userAuth, "Billing page");

            if (LineIsSelected && SelectedLine != null)
            {
                // The quantity comes from the service's returned line, not the local one;
                // OriginalQuantity and the timestamp change only when that value differs. For
                // example, 2 → "3" sets OriginalQuantity to 3.
                if (decimal.TryParse(product.Quantity, out var newQuantity)
                && SelectedLine.OriginalQuantity != newQuantity)
                {
                    SelectedLine.OriginalQuantity = newQuantity;
                    SelectedLine.CreatedOrUpdatedAt = DateTime.Now;
                }
            }

            // The line is deselected even when nothing changed, so the next numpad key goes to
            // BarcodeLine.
            LineIsSelected = false;
            SelectedLine = null;
        }
        /// <summary>
        /// True when the input has at least four characters, the third- and second-last pair is
        /// "PB", and it ends in "01" or "02"; for example, "1234PB01" passes and "1234PB03" does
        /// not.
        /// </summary>
        public bool CheckLoyaltyBarcodeString(string inputString)
        {
            return inputString.Length >= 4 && inputString.Substring(inputString.Length - 4, 2) == "PB"
                   && (inputString.Substring(inputString.Length - 2, 2) == "01"
                   || inputString.Substring(inputString.Length - 2, 2) == "02");
        }
        /// <summary>
        /// Discards a quantity edit: the saved copy replaces SelectedLine, and the matching invoice
        /// line, found by Id, is reset to its original quantity and recalculated. SelectedLineCopy
        /// must not be null.
        /// </summary>
        public void CancelDetails(userAuth? userAuth = null)
        {
            // After this, SelectedLine is a fresh clone rather than the object in the invoice
            // list, which is why the invoice line is looked up by Id below.
            SelectedLine = SelectedLineCopy.Clone();
            InvoiceDetailViewModel? _detail = PosInvoice.InvoiceDetails.FirstOrDefault(p => p.Id == SelectedLine.Id);

            if (_detail != null)
            {
                // For example, a line edited from 2 to 7 goes back to "2", and its amount and tax
                // are recomputed from that.
                _detail.Quantity = SelectedLine.OriginalQuantity.ToString();
                CalculateLine(_detail);
                StateHasChanged();
            }
        }
        /// <summary>
        /// Recomputes amount, tax and loyalty points from the text quantity, which decimal.Parse
        /// requires to be numeric. For example, price 10, quantity "3", discount 2 and tax 5% give
        /// an Amount of 28 and a Tax of 1.4.
        /// </summary>
        public void CalculateLine(InvoiceDetailViewModel invoiceDetail)
        {
            decimal quantity = decimal.Parse(invoiceDetail.Quantity);
            invoiceDetail.Amount = invoiceDetail.Price * quantity;
            // The discount is taken off before tax, so tax is charged on the discounted amount.
            invoiceDetail.Amount -= invoiceDetail.DiscountAmount ?? 0;
            invoiceDetail.Tax = invoiceDetail.Amount * (invoiceDetail.TaxPercentage / 100);

            if (invoiceDetail.RoyaltyPts != null && SelectedLineCopy != null)
            {
                // Points are rescaled per unit from the copy taken at selection, and a zero
                // original quantity is treated as 1 to avoid dividing by zero. For example, 6
                // points over 2 units at a new quantity of 3 gives 9.
                SelectedLineCopy.OriginalQuantity = SelectedLineCopy.OriginalQuantity == decimal.Zero ? decimal.One : SelectedLineCopy.OriginalQuantity;
                decimal? unitPoints = SelectedLineCopy.RoyaltyPts / SelectedLineCopy.OriginalQuantity;
                invoiceDetail.RoyaltyPts = unitPoints * quantity;
            }
        }
        /// <summary>
        /// Converts a tax-inclusive discount to its pre-tax value before recalculating; for
        /// example, 10.5 at 5% tax becomes 10.5 / 1.05 = 10, and the line tax then applies to the
        /// discounted amount.
        /// </summary>
        public void CalculateDiscountLine(InvoiceDetailViewModel invoiceDetail)
        {
            invoiceDetail.DiscountAmount /= ((invoiceDetail.TaxPercentage / 100) + 1);
            CalculateLine(invoiceDetail);
        }
        /// <summary>
        /// Ends the cashier session and tears down connections and timers. With BypassSyncCheck
        /// false it stops early when the header is missing or reports unsynced data.
        /// browserButtonClicked is true when the browser has already navigated, which suppresses
        /// the final NavigateTo.
        /// </summary>
        public async Task HandleExit(bool browserButtonClicked = false, bool BypassSyncCheck = true)
        {
            try
            {
                if (!BypassSyncCheck)
                {
                    if (PosPageHeader is null || await PosPageHeader.CheckSyncBeforeLogout() == true)
                    {
                        return;
                    }
                }
                await PosShiftService.EndUserSession();
                // The handler is removed before any navigation, so the NavigateTo below cannot
                // call HandleExit again through HandleLocationChanged.
                NavigationManager.LocationChanged -= HandleLocationChanged;
                try
                {
                    // A failed logout ping is ignored so that the rest of the teardown still runs.
                    await _SignalrConnectionHelper.LogoutPing();
                }
                catch (System.Exception)
                {

                }
                _ConnectivityHelper.StopMonitoringInternetState();
                await sessionStorage.RemoveItemAsync("billingToken");
                await sessionStorage.RemoveItemAsync("LoginLogId");
                // Both the idle timer and the products grid are released here; the grid's
                // DisposeAsync is started without being awaited.
                _timer?.Dispose();
                ProductsGridComponent?.DisposeAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error during logout process: {ex.Message}");
            }
           // Disconnection runs in its own try block so that it is attempted even if the logout
           // steps above threw.
           try
           {
                await _SignalrConnectionHelper.DisconnectConnection();
           }
           catch (Exception ex)
           {
                Console.WriteLine($"Error while disconnecting SignalR: {ex.Message}");
           }
        
            if (PosDisplay is not null)
            {
                await PoleDisplayService.DisconnectAsync();
            }
            // When the browser's own navigation started the exit, the page is already moving to
            // "/", so only a programmatic exit navigates.
            if (!browserButtonClicked)
            {
                NavigationManager.NavigateTo("/", false, replace: false);
            }
           
        }
        /// <summary>
        /// Subscribed to NavigationManager.LocationChanged. Any navigation whose path is empty or
        /// "/" counts as leaving the billing page and runs HandleExit with browserButtonClicked set
        /// to true.
        /// </summary>
        public void HandleLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            var uri = new Uri(e.Location);
            // Check if the path is empty or "/"
            if (string.IsNullOrEmpty(uri.AbsolutePath) || uri.AbsolutePath == "/")
            {
                // HandleExit is started without being awaited; unsubscribing right after stops a
                // second root navigation from running it again.
                HandleExit(browserButtonClicked: true);
                NavigationManager.LocationChanged -= HandleLocationChanged;
            }
        }
        /// <summary>
        /// Prints the on-screen invoice again by choosing the receipt type from StatusId: statuses
        /// 1 and 2 use Print, 3 uses PrintHoldInvoice, 6 uses PrintReplacementReceipt, and any
        /// other status raises an error. A failed print shows the printer dialog.
        /// </summary>
        public async Task RePrintinvoice()
        {
            try
            {
                if (PosInvoice == null || string.IsNullOrEmpty(PosInvoice?.Barcode))
                {
                    return;
                }

                // Statuses 1 and 7 can be reprinted only when profile policy 4 is active.
                if (PosInvoice.StatusId == 1 || PosInvoice.StatusId == 7)
                {
                    if (!posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 4 && policy.IsActive))
                    {
                        throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Printing of the invoice is not possible until payment is made."));
                    }
                }
                ShowPrinterSpinnerDialogBox = true;
                bool printStatus = false;
                // Marks the invoice as a reprint before it is passed to the print methods, which
                // clone it into the print request.
                PosInvoice.IsRePrint = true;
                switch (PosInvoice.StatusId)
                {
                    case 1:
                    case 2:
                        printStatus = await Print(PosInvoice);
                        break;
                    case 3:
                        printStatus = await PrintHoldInvoice(PosInvoice);
                        break;
                    case 6:
                        printStatus = await PrintReplacementReceipt(PosInvoice);
                        break;
                    default:
                        throw new Exception("The Invoice with Status '" + InvoiceStatuses.GetStatusName(PosInvoice.StatusId) + "' Cannot be Printed");
                }
                ShowPrinterSpinnerDialogBox = false;
                if (!printStatus)
                {
                    ShowPrinterDialogBox = true;
                }
            }
            catch (Exception ex)
            {
                ShowPrinterSpinnerDialogBox = false;
                SetApplicationError(ex.Message);
            }
            finally
            {
                ShowPrinterSpinnerDialogBox = false;
            }
        }
        /// <summary>
        /// Opens the cash drawer. A full username and password are checked against the "Open
        /// Drawer" claim, while missing credentials skip the check. A false result from OpenDrawer
        /// shows the printer dialog.
        /// </summary>
        public async Task OpenPOSDrawer(userAuth? userAuth = null)
        {
            try
            {
                if (userAuth != null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
                {
                    CheckPermView checkUser = new CheckPermView()
                    {
                        Id = userAuth.Username,
                        Password = userAuth.Password,
                        Claim = "Open Drawer"
                    };
                    if (!await PosPermissionService.CheckPerm(
                        checkUser
                    ))
                    {
                        throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Not Authorized"));
                    }
                }
                if (!OpenDrawer())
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
        /// Adds a credit-note payment returned from the replacement screen to the current invoice;
        /// the payment is copied field by field from InvoicereturnedpaymentView.
        /// </summary>
        public async Task ReplaceClicked
            (InvoicereturnedpaymentView invoicePaymentReturned)
        {
            InvoicePaymentView invoicePayment = new InvoicePaymentView()
            {
                Id = invoicePaymentReturned.Id,
                InvoiceHeaderId = invoicePaymentReturned.InvoiceHeaderId,
                PaymentTypeId = invoicePaymentReturned.PaymentTypeId,
                PaymentTypeName = invoicePaymentReturned.PaymentTypeName,
                Amount = invoicePaymentReturned.Amount,
                Rate = invoicePaymentReturned.Rate,
                CurrencyId = invoicePaymentReturned.CurrencyId,
                CurrencyName = invoicePaymentReturned.CurrencyName,
                ReturnInvoiceBarcode = invoicePaymentReturned.ReturnInvoiceBarcode,  
            };
            OldBarcode = invoicePaymentReturned.OldBarcode;
            PosInvoice.InvoicePayments ??= new List<InvoicePaymentView>();
            // An unsaved invoice (Id 0) is created first so that the payment can carry its new
            // header Id and be posted through AddPayment. Otherwise the payment is only appended
            // locally.
            if (PosInvoice.Id == 0)
            {
                await CreateInvoice();
                invoicePayment.InvoiceHeaderId = PosInvoice.Id;
                InvoicePaymentView payment = await PosInvoiceService.AddPayment(invoicePayment);
                PosInvoice.InvoicePayments.Add(payment);
            }
            else
            {
                PosInvoice.InvoicePayments.Add(invoicePayment);
            }
            // Takes the credit note's customer only when the invoice has none yet, and tells the
            // service about the association.
            if (PosInvoice.PosCustomer == null && invoicePaymentReturned.PosCustomer != null)
            {
                PosInvoice.PosCustomer = invoicePaymentReturned.PosCustomer;
                PosInvoice.PosCustomerId = invoicePaymentReturned.PosCustomer.Id;
                await PosInvoiceService.AddCustomerToInvoice(PosInvoice);
                toastService.ShowSuccess(DictionaryService.GetDictionaryValue("The Customer is Automatically Associated From The Credit Note"));
                
            }
            TempAuth = new userAuth();
        }
        /// <summary>
        /// Settles an invoice paid with a credit note when nothing remains due. Only
        /// ApplicationException is caught and shown; other exceptions propagate, though the finally
        /// block still hides the spinner.
        /// </summary>
        public async Task RefundClicked(userAuth userAuth)
        {
            try
            {
                // Closes the confirmation that HandlePayClicked opened, whatever the outcome
                // below.
                ShowRefundConfirmation = false;

                // Requires a zero or negative balance and at least one payment; for example, a
                // Balance of 0.50 is rejected.
                if (Balance > 0m || PosInvoice.InvoicePayments.IsNullOrEmpty())
                {
                    throw new ApplicationException(DictionaryService.GetDictionaryValue("Cannot Refund or Settle with Remaining Balance"));
                }
                if (PosInvoice.StatusId > 1)
                {
                    throw new ApplicationException(DictionaryService.GetDictionaryValue("The Invoice Has Been Processed"));
                }
                await UnFocusFromLine();
                var creditNote = PosInvoice.InvoicePayments?.FirstOrDefault(v => v.PaymentTypeName == "Credit Note" && v.PaymentTypeId == 21);
                if (creditNote == null)
                {
                    throw new ApplicationException(DictionaryService.GetDictionaryValue("The credit note you are looking for could not be found."));
                }
                // A negative balance means money would go back to the customer, which policy 10
                // blocks when it is present but inactive.
                if (posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 10 && policy.IsActive == false)
                && Balance < 0)
                {
                    throw new ApplicationException(DictionaryService.GetDictionaryValue("Whole Amount can't be refunded"));
                }
                ShowPrinterSpinnerDialogBox = true;
                var creditNoteInvoice = await PosInvoiceService.GetInvoiceByGuid(creditNote.ReturnInvoiceBarcode);
                // The credit note's age in days is compared with the profile's RefundExpiryPeriod.
                // For example, a note 31 days old with a period of 30 blocks a negative-balance
                // refund, but still allows one that settles exactly to zero.
                if ((DateTime.Now - creditNoteInvoice.InvoiceDate).TotalDays > posProfile.RefundExpiryPeriod
                && Balance < 0)
                {
                    throw new ApplicationException(DictionaryService.ChosenDictionary.GetValueOrDefault("Refund Period Exceeded! Whole Amount can't be refunded"));
                }

                PosInvoice.StatusId = 2;
                // Replaces the barcode's last character with "2", since the byte is appended as
                // its decimal text; "ABC1" becomes "ABC2".
                PosInvoice.Barcode = PosInvoice.Barcode.Remove(PosInvoice.Barcode.Length - 1) + (byte)2;

                // The refund and the list update run concurrently, and points and printing start
                // only after both finish.
                Task refundTask = PosInvoiceService.Refund(creditNote);
                Task addToListTask = PosInvoiceService.AddInvoiceToList(
                    PosInvoice, posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 1 && policy.IsActive == true));
                await Task.WhenAll(refundTask, addToListTask);

                // AddCustomerPts resets ActiveCustomer; the print task receives PosInvoice itself.
                Task addCustomerPts = AddCustomerPts(PosInvoice.InvoiceGuid, PosInvoice.InvoiceDate);
                Task<bool> printTask = Print(PosInvoice);
                await Task.WhenAll(addCustomerPts, printTask);
                ActiveCustomer = new PosCustomerView();
                ShowPrinterSpinnerDialogBox = false;
                if (!printTask.Result)
                {
                    ShowPrinterDialogBox = true;
                }
            }
            catch (ApplicationException ex)
            {
                SetApplicationError(ex.Message);
            }
            finally
            {
                ShowPrinterSpinnerDialogBox = false;
            }


        }
        /// <summary>
        /// Records loyalty points for the active customer. Nothing is recorded when the customer
        /// has no barcode, when payments are null, or when any payment has type 22. ActiveCustomer
        /// is reset to a new object in every case.
        /// </summary>
        public async Task AddCustomerPts(string Guid, DateTime TransactionDate)
        {
            if (ActiveCustomer != null)
            {
                if (!string.IsNullOrEmpty(ActiveCustomer?.Barcode))
                {
                    if (PosInvoice.InvoicePayments != null)
                    {
                        if (!PosInvoice.InvoicePayments.Any(v => v.PaymentTypeId == 22))
                        {
                            // NetAmount is the sum of non-voided line amounts before tax; the
                            // points come from TotalRoyaltyPoints.
                            PosCustomerPtsView newPoints = new()
                            {
                                Id = 0,
                                PosCustomersId = ActiveCustomer.Id,
                                NetAmount = PosInvoice.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Amount),
                                PtsReceived = TotalRoyaltyPoints,
                                InvoiceHeaderGuid = Guid,
                                TransactionDate = TransactionDate,
                            };
                            await posCustomerService.AddCustomerPoints(newPoints);
                        }
                    }
                }
            }
            ActiveCustomer = new PosCustomerView();
        }
        /// <summary>
        /// Adds the operation (1 or -1) to the selected line's quantity and recalculates it. Lines
        /// with a discount cannot be changed this way.
        /// </summary>
        public void QtyOperationClicked(decimal operation)
        {
            if (!LineIsSelected || SelectedLine == null)
            {
                return;
            }
            if (SelectedLine.DiscountAmount > 0)
            {
                SetApplicationError(DictionaryService.GetDictionaryValue("Cant Update an Invoice With a Discount"));
                return;
            }
            // "1" is the floor for the minus key; a fractional quantity such as "1.5" minus 1
            // gives 0.5, which the check below also rejects.
            if (operation == -1 && SelectedLine.Quantity == "1")
            {
                return;
            }
            if (decimal.TryParse(SelectedLine.Quantity, out decimal result))
            {
                result += operation;
                // Any result below 1 is ignored, leaving the quantity unchanged.
                if (result >= 1)
                {
                    SelectedLine.Quantity = result.ToString();
                    CalculateLine(SelectedLine);
                }
            }
        }
        /// <summary>
        /// Number of numpad keys pressed since a line was selected or committed; 0 means the next
        /// key replaces the quantity instead of extending it.
        /// </summary>
        private int NumpadkeyPressCount = 0;
        /// <summary>
        /// Sends a numpad key either to BarcodeLine, when no line is selected, or to the selected
        /// line's quantity. The first key replaces the quantity and later keys append.
        /// </summary>
        public void NumPadClicked(string value)
        {
            if (!LineIsSelected || SelectedLine == null)
            {
                BarcodeLine += value;
                return;
            }
            if (SelectedLine.DiscountAmount > 0)
            {
                SetApplicationError(DictionaryService.GetDictionaryValue("Cant Update an Invoice With a Discount"));
                return;
            }
            string? currentQuantity = SelectedLine.Quantity;
            if (value == ".")
            {
                if (currentQuantity.Contains("."))
                {
                    return;
                }

                // A dot as the first key makes "3" into "3." but "12" into "0."; after earlier
                // keys it is appended as typed. No recalculation happens until a digit follows.
                SelectedLine.Quantity = NumpadkeyPressCount > 0 ? currentQuantity + value : currentQuantity.Length == 1 ? currentQuantity + "." : "0.";
            }
            else
            {
                // For example, with the quantity "1": key "5" gives "5", and a following "2" gives
                // "52". Text that does not parse as a number is ignored.
                currentQuantity = NumpadkeyPressCount > 0 ? currentQuantity + value : value;
                if (!double.TryParse(currentQuantity, out var parsedQuantity))
                {
                    return;
                }
                // The parsed value is written back, so "05" is stored as "5".
                SelectedLine.Quantity = parsedQuantity.ToString();
                CalculateLine(SelectedLine);
            }
            NumpadkeyPressCount++;
        }
        /// <summary>
        /// Removes the last character from the selected line's quantity, or from BarcodeLine when
        /// no line is selected. Discounted lines are left alone.
        /// </summary>
        public void BackSpaceClicked()
        {
            if (LineIsSelected && SelectedLine != null)
            {
                if (string.IsNullOrEmpty(SelectedLine.Quantity))
                {
                    return;
                }
                if (SelectedLine.DiscountAmount > 0)
                {
                    return;
                }
                SelectedLine.Quantity = SelectedLine.Quantity.Remove(SelectedLine.Quantity.Length - 1);
                // Only whole-number results are recalculated: "12" becomes "1" and the amount is
                // recomputed, while "1.5" becomes "1." and keeps its previous amount.
                if (!int.TryParse(SelectedLine.Quantity, out var parsedQuantity))
                {
                    return;
                }
                SelectedLine.Amount = SelectedLine.Price * parsedQuantity;
                // Tax here uses the page-level TaxPercentage property, not the line's own
                // TaxPercentage.
                SelectedLine.Tax = SelectedLine.Amount * (TaxPercentage / 100);
                return;
            }
            if (string.IsNullOrEmpty(BarcodeLine))
            {
                return;
            }
            BarcodeLine = BarcodeLine.Remove(BarcodeLine.Length - 1);
        }
        /// <summary>
        /// Empties the selected line's quantity, or BarcodeLine when no line is selected;
        /// UnFocusFromLine later rejects an empty quantity.
        /// </summary>
        public void ClearClicked()
        {
            if (LineIsSelected && SelectedLine != null)
            {
                if (string.IsNullOrEmpty(SelectedLine.Quantity))
                {
                    return;
                }
                if (SelectedLine.DiscountAmount > 0)
                {
                    return; 
                }
                SelectedLine.Quantity = string.Empty;
                return;
            }
            if (string.IsNullOrEmpty(BarcodeLine))
            {
                return;
            }
            BarcodeLine = string.Empty;
        }
        /// <summary>
        /// Returns the selected line's 1-based position as text, or an empty string; for example,
        /// the third line gives "3".
        /// </summary>
        public string GetSelectedLine()
        {
            if (LineIsSelected && SelectedLine != null)
            {
                return (PosInvoice.InvoiceDetails.IndexOf(SelectedLine) + 1).ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Cancels the open invoice through the service with the supplied credentials and then
        /// replaces it with a blank one. Only statuses 1 and 7, on an invoice already saved (Id not
        /// 0), go ahead.
        /// </summary>
        public async Task Cancel(userAuth userAuth)
        {
            try
            {
                if (PosInvoice.StatusId != 1 && PosInvoice.StatusId != 7)
                {
                    return;
                }
                if (PosInvoice.Id == 0)
                {
                    return;
                }
                if (PosInvoice.StatusId > 1)
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Invoice has been " + InvoiceStatuses.GetStatusName(PosInvoice.StatusId)));
                }
                await UnFocusFromLine();
                ShowSpinnerBox = true;
                // The local status is set to 4 after the service call, and the barcode is taken
                // from the invoice the service returns.
                InvoiceHeaderViewModel voidedInvoice = await PosInvoiceService.CancelInvoice(PosInvoice, userAuth);
                PosInvoice.StatusId = 4;
                PosInvoice.Barcode = voidedInvoice.Barcode;
                ShowPaymentDialog = false;
                if (PosInvoice.InvoicePayments != null)
                {
                    // When any payment has type 22, a negative points entry described as "Points
                    // Redemption" is written using the invoice's PtsDistribution, or zero when
                    // that is null.
                    if (PosInvoice.InvoicePayments.Any(v => v.PaymentTypeId == 22))
                    {
                        PosCustomerPtsView newPoints = new()
                        {
                            Id = 0,
                            PosCustomersId = ActiveCustomer.Id,
                            NetAmount = PosInvoice?.InvoiceDetails?
                            .Where(v => !v.IsVoided)
                            .Sum(v => v.Amount) ?? decimal.Zero,
                            PtsReceived = PosInvoice.PtsDistribution != null
                            ? PosInvoice.PtsDistribution.PtsReceived * -1 : decimal.Zero,
                            TransactionDate = PosInvoice.InvoiceDate,
                            Description = "Points Redemption",
                            InvoiceHeaderGuid = PosInvoice.InvoiceGuid,
                        };
                        await posCustomerService.AddCustomerPoints(newPoints);
                    }
                }
                PosInvoice = new InvoiceHeaderViewModel();
                ActiveCustomer = new PosCustomerView();
                ShowSpinnerBox = false;
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        /// <summary>
        /// Puts a saved, open invoice on hold through the service, prints a hold receipt and clears
        /// the screen for a new sale.
        /// </summary>
        public async Task Hold(userAuth userAuth)
        {
            try
            {
                if (PosInvoice.Id == 0)
                {
                    return;
                }
                if (PosInvoice.StatusId > 1)
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Invoice has been " + InvoiceStatuses.GetStatusName(PosInvoice.StatusId))); ;
                }
                ShowPrinterSpinnerDialogBox = true;
                await UnFocusFromLine();
                // The status is set to 3 before HoldInvoice is called, so the service receives the
                // invoice already marked as held.
                PosInvoice.StatusId = 3;
                InvoiceHeaderViewModel holdedInvoice = await PosInvoiceService.HoldInvoice(PosInvoice, userAuth, "Get hold receipt");
                PosInvoice.Barcode = holdedInvoice.Barcode;
                ShowPrinterSpinnerDialogBox = true;
                bool printStatus = await PrintHoldInvoice(PosInvoice);
                ShowPrinterSpinnerDialogBox = false;
                if (!printStatus)
                {
                    ShowPrinterDialogBox = true;
                }
                PosInvoice = new InvoiceHeaderViewModel();
                ShowPaymentDialog = false;
                ActiveCustomer = new PosCustomerView();
                ShowPrinterSpinnerDialogBox = false;
            }
            catch (Exception ex)
            {
                ShowPrinterSpinnerDialogBox = false;
                SetApplicationError(ex.Message);
            }
        }
        public async Task VoidClicked(userAuth userAuth)
        {
            try
            {
                if (!string.IsNullOrEmpty(BarcodeLine))
                {
                    // The pattern allows spaces, but int.Parse must still accept the text;
                    // anything it rejects throws and is shown as an error.
                    if (Regex.IsMatch(BarcodeLine, "^[0-9 ]+$"))
                    {
                        if (int.Parse(BarcodeLine) <= PosInvoice.InvoiceDetails.Count())
                        {
                            var detail = PosInvoice.InvoiceDetails[int.Parse(BarcodeLine) - 1];
                            await ProductLineClicked(detail);
                            BarcodeLine = string.Empty;
                        }
                    }

                }
                if (!LineIsSelected || SelectedLine == null)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(SelectedLine.Quantity) || string.IsNullOrEmpty(SelectedLine.Quantity) || SelectedLine.Quantity == "0")
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("The quantity entered is invalid."));
                }
                await PosInvoiceService.VoidDetail(SelectedLine, userAuth, "Void");
                // The line is kept in the list and flagged, so totals skip it while line numbering
                // stays the same.
                SelectedLine.IsVoided = true;
                SelectedLine = null;
                LineIsSelected = false;
                if (!PosInvoice.InvoiceDetails.IsNullOrEmpty())
                {
                    UpdateinvoiceHeaderSummary(PosInvoice);
                }
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        /// <summary>
        /// Starts a repeating 90 ms timer that scrolls the "lines" element up when id is 1 and down
        /// otherwise, until mouseup stops it.
        /// </summary>
        public void mousedown(int id)
        {
            aTimer = new System.Timers.Timer();
            aTimer.Interval = 90;
            aTimer.Elapsed += id == 1 ? ScrollUp : ScrollDown;
            aTimer.AutoReset = true;
            aTimer.Start();
        }

        // Mouse button is released.
        public void mouseup()
        {
            aTimer?.Stop();
            aTimer?.Dispose();
        }
        /// <summary>
        /// Static, so all instances share a single scroll timer; mousedown replaces it without
        /// stopping the previous one.
        /// </summary>
        public static System.Timers.Timer? aTimer;
        /// <summary>
        /// Steps back through the helper's ordered invoice history. It is blocked at Index 0 and,
        /// because &amp;&amp; binds tighter than ||, also when the open invoice (status 1) has
        /// lines.
        /// </summary>
        public void MoveUp()
        {
            if (Index <= 0 || PosInvoice.StatusId == 1 && PosInvoice.InvoiceDetails.Count > 0)
            {
                return;
            }
            --Index;
            PosInvoice = _HelperMethods.OrderedInvoices.ElementAt(Index);
        }
        /// <summary>
        /// Steps forward through the history. From the last index (Count - 1), it shows a blank
        /// invoice instead; for example, with 5 invoices, Index 4 gives a new invoice.
        /// </summary>
        public void MoveDown()
        {
            if (PosInvoice.StatusId == 1 || _HelperMethods.Invoices.Count == 0)
            {
                return;
            }
            if (Index >= _HelperMethods.Invoices.Count - 1)
            {
                PosInvoice = new InvoiceHeaderViewModel();
                return;
            }

            ++Index;
            PosInvoice = _HelperMethods.OrderedInvoices.ElementAt(Index);
        }
        /// <summary>
        /// Timer callback, so async void; the exception is caught here because nothing awaits this
        /// method.
        /// </summary>
        public async void ScrollUp(object? source, ElapsedEventArgs e)
        {
            try
            {
                await jSRuntime.InvokeVoidAsync("ScrollTop", "lines");
            }
            catch (Exception)
            {
            }
        }
        public async void ScrollDown(object? source, ElapsedEventArgs e)
        {
            try
            {
                await jSRuntime.InvokeVoidAsync("ScrollDown", "lines");
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Applies a discount after the discount dialog confirms. With no line number, a percent
        /// discount goes on every non-voided line; with a line number, a fixed amount goes on that
        /// 1-based line. It is rejected once any payment exists.
        /// </summary>
        public async void HandleDiscountConfirmation(InvoiceDiscountView invoiceDiscount)
        {
            try
            {
                if (!PosInvoice.InvoicePayments.IsNullOrEmpty())
                {
                    throw new Exception("Cannot Add Discount After The Payment Has Started");
                }
                invoiceDiscount.InvoiceId = PosInvoice.Id;
                // Set provisionally; UpdateinvoiceHeaderSummary below overwrites it with the
                // summed line discounts.
                PosInvoice.TaxInclusiveDiscountAmt = invoiceDiscount.Amount;

                if (invoiceDiscount.Line == null)
                {
                    // Percent of the tax-inclusive gross, later converted to pre-tax: price 10 × 2
                    // at 5% tax and 10% off gives 21 × 0.1 = 2.1, then 2.1 / 1.05 = 2, leaving an
                    // Amount of 18 and a Tax of 0.9.
                    foreach (InvoiceDetailViewModel detail in PosInvoice.InvoiceDetails.Where(r => !r.IsVoided).ToList())
                    {
                        var amount = detail.Price * decimal.Parse(detail.Quantity);
                        var taxAmount = amount * (detail.TaxPercentage / 100);
                        detail.DiscountAmount = (amount + taxAmount) * (invoiceDiscount.Percent / 100);
                        detail.IsDiscountByPercent = invoiceDiscount.ByPercent;
                        CalculateDiscountLine(detail);
                    }
                }
                else
                {
                    // Line is 1-based. A null or voided line throws, and a number past the end
                    // makes ElementAt throw.
                    var Detail = PosInvoice.InvoiceDetails.ElementAt(invoiceDiscount.Line.Value - 1);
                    if (Detail?.IsVoided ?? true)
                    {
                        throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Discount Cannot be Applied to Voided Lines"));
                    }
                    invoiceDiscount.DetailId = Detail.Id;
                    Detail.DiscountAmount = invoiceDiscount.Amount;
                    Detail.IsDiscountByPercent = invoiceDiscount.ByPercent;
                    CalculateDiscountLine(Detail);
                }
                if (!PosInvoice.InvoiceDetails.IsNullOrEmpty())
                {
                    UpdateinvoiceHeaderSummary(PosInvoice);
                }
                // TempAuth carries the credentials DiscountClicked captured, and it is cleared
                // after the call.
                await PosInvoiceService.DiscountInvoice(PosInvoice, TempAuth, "Discount");
                TempAuth = new userAuth();

            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        /// <summary>
        /// Checks the discount permission and opens or closes the discount modal, moving focus to
        /// the dialog or back to the entry line. Only statuses 1 and 7 go ahead, and the invoice
        /// needs lines and no payments.
        /// </summary>
        public async Task DiscountClicked(userAuth? userAuth = null)
        {
            try
            {
                if (PosInvoice.StatusId != 1 && PosInvoice.StatusId != 7)
                {
                    return;
                }
                await UnFocusFromLine();
                if (userAuth != null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
                {
                    CheckPermView checkUser = new CheckPermView()
                    {
                        Id = userAuth.Username,
                        Password = userAuth.Password,
                        Claim = "Discount"
                    };
                    bool UserIsAuthorized = await PosPermissionService.CheckPerm(
                        checkUser
                    );
                    // The credentials are stored before the authorisation result is checked, so
                    // HandleDiscountConfirmation can send them with the discount.
                    TempAuth ??= new();
                    TempAuth.Username = userAuth.Username;
                    TempAuth.Password = userAuth.Password;
                    if (!UserIsAuthorized)
                    {
                        throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Not Authorized"));
                    }
                }
                await UnFocusFromLine();
                if (PosInvoice.InvoiceDetails.IsNullOrEmpty())
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("No InvoiceDetails have been entered"));
                }
                if (!PosInvoice.InvoicePayments.IsNullOrEmpty())
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Payment processing has commenced."));
                }
                // Toggles instead of opening, so a second press closes the modal.
                ShowDiscountModal = !ShowDiscountModal;
                jSRuntime.InvokeVoidAsync("Focus", ShowDiscountModal ? "Discount" : "Barcode-line");
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        /// <summary>
        /// Keyboard entry point: a digit or dot goes to the numpad when a line is selected, and
        /// other keys are looked up as shortcuts. Each call that does not return early records
        /// activity for the idle check.
        /// </summary>
        public async Task ExecuteShortcut(KeyboardEventArgs e)
        {
            // The check reads only the first character of the key name, so any key name starting
            // with a digit also counts.
            if (IsDigitOrDecimalKey(e) && LineIsSelected)
            {
                NumPadClicked(e.Key[0].ToString());
                return;
            }
            else if (IsValidShortcutKey(e))
            {
                await ExecutePosShortcut(e);
            }
            else if (e.Key == EscapeKey)
            {
                ShowPrinterDialogBox = false;
                ShowErrorDialog = false;
            }
            RecordActivity();
        }
        /// <summary>
        /// Same as ExecuteShortcut but without numpad routing, and only shortcuts whose CommandName
        /// matches dialogBox (compared in upper case) can fire.
        /// </summary>
        public async Task ExecuteDialogShortcut(KeyboardEventArgs e, string dialogBox)
        {
            if (IsValidShortcutKey(e))
            {
                await ExecutePosShortcut(e, dialogBox.ToUpper());
            }
            else if (e.Key == EscapeKey)
            {
                ShowPrinterDialogBox = false;
                ShowErrorDialog = false;
            }
            RecordActivity();
        }
        private bool IsDigitOrDecimalKey(KeyboardEventArgs keyboardEvent)
        {
            return keyboardEvent.Key != null && (char.IsDigit(keyboardEvent.Key[0]) || keyboardEvent.Key[0] == '.');
        }

        /// <summary>
        /// The two branches together reduce to the key not being in functionKeys. For example,
        /// Enter or Ctrl+S pass, while F5 or Ctrl+F5 do not.
        /// </summary>
        private bool IsValidShortcutKey(KeyboardEventArgs keyboardEvent)
        {
            return (keyboardEvent.AltKey || keyboardEvent.CtrlKey || keyboardEvent.ShiftKey) && !functionKeys.Contains(keyboardEvent.Key)
                || (!keyboardEvent.AltKey && !keyboardEvent.CtrlKey && !keyboardEvent.ShiftKey && !functionKeys.Contains(keyboardEvent.Key));
        }
        /// <summary>
        /// Finds a configured shortcut whose modifier flags match exactly and whose key matches
        /// without regard to case, optionally limited to one command name. The shortcut then runs
        /// only if PosPageMin declares a public method named by its Action.
        /// </summary>
        private async Task ExecutePosShortcut(KeyboardEventArgs e, string commandName = null)
        {
            var key = e.Key?.ToUpper();
            var shortcut = posShortcuts.FirstOrDefault(v => v.ShiftPressed == e.ShiftKey && v.AltPressed == e.AltKey && v.CtrlPressed == e.CtrlKey && v.KeyboardKey.ToUpper() == key && (commandName == null || v.CommandName.ToUpper() == commandName));

            if (shortcut != null)
            {
                var methodInfo = typeof(PosPageMin).GetMethod(shortcut.Action);
                if (methodInfo != null)
                {
                    // Actions that need credentials or confirmation are routed through their
                    // button component, and +/- map to QtyOperationClicked with 1 or -1.
                    switch (shortcut.Action)
                    {
                        case "VoidClicked":
                            await VoidButton.OnButtonClick();
                            break;
                        case "Hold":
                            await HoldButton.OnButtonClick();
                            break;
                        case "ReplaceClicked":
                            await ReplaceButton.OnButtonClick();
                            break;
                        case "Cancel":
                            await CancelButton.OnButtonClick();
                            break;
                        case "DrawerButtonClicked":
                            await DrawerButton.OnButtonClick();
                            break;
                        case "DiscountClicked":
                            await DiscountButton.OnButtonClick();
                            break;
                        case "RefundClicked":
                            await RefundButton.OnButtonClick();
                            break;
                        case "HandleRetrieveClicked":
                            await RetrieveRefundButton.OnButtonClick();
                            break;
                        case "HandleRetrievePerformaClicked":
                            await RetrievePerformaButton.OnButtonClick();
                            break;
                        case "AddQtyOperationClicked":
                            QtyOperationClicked(1);
                            break;
                        case "MinusQtyOperationClicked":
                            QtyOperationClicked(-1);
                            break;
                        default:
                            // Any other action is called by reflection with no arguments, so it
                            // must name a parameterless method; a method with parameters makes
                            // Invoke throw.
                            methodInfo.Invoke(this, null);
                            break;
                    }
                    // The entry line is cleared only when a shortcut actually ran.
                    BarcodeLine = string.Empty;
                }
            }
        }

        /// <summary>
        /// Opens the customer dialog in add-only mode. An invoice with status 2 or without lines is
        /// ignored.
        /// </summary>
        public void ShowAddNewCustomer()
        {
            if (PosInvoice.StatusId == 2 || PosInvoice.InvoiceDetails.IsNullOrEmpty())
            {
                return;
            }
            ShowOptions = false;
            AddNewCustomerOnly = true;
            ShowCustomerDialogBox = true;
            StateHasChanged();
        }
        /// <summary>
        /// The focus target is chosen from the state before toggling: opening focuses the dialog,
        /// and closing returns focus to the entry line.
        /// </summary>
        public void ShowPriceCheckEvent()
        {
            string elementId = ShowPriceCheckDialog ? "Barcode-line" : "PriceCheckDialog";
            ShowOptions = false;
            ShowPriceCheckDialog = !ShowPriceCheckDialog;
            jSRuntime.InvokeVoidAsync("Focus", elementId);
        }
        public void ShowKeyboardEvent()
        {
            var elementId = ShowKeyboard ? "Barcode-line" : "Keyboard";
            ShowOptions = false;
            ShowKeyboard = !ShowKeyboard;
            jSRuntime.InvokeVoidAsync("Focus", elementId);
        }
        public void ShowServiceEvent()
        {
            ShowOptions = false;
            ShowCustomServiceDialog = true;
        }
        public void ShowOptionsEvent()
        {
            ShowOptions = !ShowOptions;
            jSRuntime.InvokeVoidAsync("Focus", ShowOptions ? "Options" : "Barcode-line");
        }
        public void CloseErrorScreens()
        {
            ShowOptions = !ShowOptions;
            jSRuntime.InvokeVoidAsync("Focus", ShowOptions ? "Options" : "Barcode-line");
        }
        public void ShowCalculator()
        {
            ShowOptions = false;
            ShowCalculatorDialog = !ShowCalculatorDialog;
        }
        /// <summary>
        /// HandleLanguageChange runs first, so the stored "Mode" flag reflects the language after
        /// the switch.
        /// </summary>
        public async void SwitchLanguage()
        {
            HandleLanguageChange();
            await localStorageService.SetItemAsync<bool>("Mode", !DictionaryService.IsEnglish);
        }
        /// <summary>
        /// Checks the "Refund" permission when credentials are given and opens the replacement
        /// invoice list with an empty credit-note barcode. It has no try block, so validation and
        /// authorisation failures propagate to the caller.
        /// </summary>
        public async Task HandleReplacedInvoiceClickedAsync(userAuth userAuth)
        {
            await UnFocusFromLine();
            if (userAuth != null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
            {
                CheckPermView checkUser = new()
                {
                    Id = userAuth.Username,
                    Password = userAuth.Password,
                    Claim = "Refund"
                };
                bool UserIsAuthorized = await PosPermissionService.CheckPerm(
                    checkUser
                );
                TempAuth ??= new();
                TempAuth.Username = userAuth.Username;
                TempAuth.Password = userAuth.Password;
                if (!UserIsAuthorized)
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Not Authorized"));
                }
            }
            CreditNoteBarcode = string.Empty;
            ShowReplacementInvoices = true;
        }
        public void HandleLanguageChange()
        {
            DictionaryService.ChangeLanguage(false);
            ShowOptions = false;
        }
        /// <summary>
        /// Timer callback for idle logout. When the stored LastActivity is more than two hours old
        /// (for example, 2 hours 1 minute), the session is ended and the page goes to "/". Errors
        /// are swallowed.
        /// </summary>
        public async void CheckIdle(object? state)
        {
            try
            {
                var dateTime = await sessionStorage.GetItemAsync<DateTime>("LastActivity");

                if (dateTime.AddHours(2) < DateTime.Now)
                {
                    await PosShiftService.EndUserSession();
                    _timer?.Dispose();
                    ProductsGridComponent?.DisposeAsync();
                    NavigationManager.NavigateTo($"/", false, false);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Stamps the current time under "LastActivity" in session storage; CheckIdle compares
        /// against this value.
        /// </summary>
        public async void RecordActivity()
        {
            try
            {
                await sessionStorage.SetItemAsync("LastActivity", DateTime.Now);
            }
            catch (System.Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Opens the held-invoice list after checking the "Get hold receipt" permission. It refuses
        /// while an open invoice (status 1 or 7) already has a GUID.
        /// </summary>
        public async Task HandleRetrieveClicked(userAuth userAuth)
        {
            try
            {
                if (PosInvoice.StatusId == 1 || PosInvoice.StatusId == 7)
                {
                    if (!string.IsNullOrEmpty(PosInvoice.InvoiceGuid))
                    {
                        throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Kindly complete your current transaction before proceeding further."));
                    }
                }
                if (userAuth != null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
                {
                    CheckPermView checkUser = new CheckPermView()
                    {
                        Id = userAuth.Username,
                        Password = userAuth.Password,
                        Claim = "Get hold receipt"
                    };
                    bool userIsAuthorized = await PosPermissionService.CheckPerm(checkUser);
                    TempAuth ??= new();
                    TempAuth.Username = userAuth.Username;
                    TempAuth.Password = userAuth.Password;
                    if (!userIsAuthorized)
                    {
                        throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Not Authorized"));
                    }
                }
                ShowHoldedInvoices = true;
                ShowOptions = false;
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        /// <summary>
        /// Loads the chosen held invoice onto the screen and closes the list; a null choice shows a
        /// not-found error instead.
        /// </summary>
        public void HandleEditClicked(InvoiceHeaderViewModel invoiceHeaderView)
        {
            try
            {
                if (invoiceHeaderView == null)
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("The invoice you are looking for could not be found."));
                }
                ShowHoldedInvoices = false;
                ShowOptions = false;
                PosInvoice = invoiceHeaderView;
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        /// <summary>
        /// Like HandleRetrieveClicked, but for proforma invoices with the "Get Performa Invoice"
        /// claim, and only status 1 blocks it.
        /// </summary>
        public async Task HandleRetrievePerformaClicked(userAuth userAuth)
        {
            try
            {
                if (PosInvoice.StatusId == 1 && !string.IsNullOrEmpty(PosInvoice.InvoiceGuid))
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Kindly complete your current transaction before proceeding further."));
                }
                if (userAuth != null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
                {
                    CheckPermView checkUser = new CheckPermView()
                    {
                        Id = userAuth.Username,
                        Password = userAuth.Password,
                        Claim = "Get Performa Invoice"
                    };
                    bool userIsAuthorized = await PosPermissionService.CheckPerm(checkUser);
                    TempAuth ??= new();
                    TempAuth.Username = userAuth.Username;
                    TempAuth.Password = userAuth.Password;
                    if (!userIsAuthorized)
                    {
                        throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Not Authorized"));
                    }
                }
                ShowIssuedPerformaInvoices= true;
                ShowOptions = false;
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        public void HandleEditPerformaClicked(InvoiceHeaderViewModel invoiceHeaderView)
        {
            try
            {
                if (invoiceHeaderView == null)
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("The invoice you are looking for could not be found."));
                }
                ShowHoldedInvoices = false;
                ShowOptions = false;
                PosInvoice = invoiceHeaderView;
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        /// <summary>
        /// Enforces the "Billing page" claim; with missing credentials no check is made. It throws
        /// a plain Exception, while CheckPermission throws ApplicationException.
        /// </summary>
        public async Task CheckBillingPagePermission(userAuth? userAuth)
        {
            if (userAuth != null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
            {
                CheckPermView checkUser = new CheckPermView()
                {
                    Id = userAuth.Username,
                    Password = userAuth.Password,
                    Claim = "Billing page"
                };
                if (!await PosPermissionService.CheckPerm(
                    checkUser
                ))
                {
                    throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("Not Authorized"));
                }
            }
        }
        /// <summary>
        /// Checks any claim by name. ApplicationException lets handlers that catch that type show
        /// the message without logging it.
        /// </summary>
        public async Task CheckPermission(userAuth? userAuth, string ClaimName)
        {
            if (userAuth != null && !string.IsNullOrEmpty(userAuth.Username) && !string.IsNullOrEmpty(userAuth.Password))
            {
                CheckPermView checkUser = new CheckPermView()
                {
                    Id = userAuth.Username,
                    Password = userAuth.Password,
                    Claim = ClaimName
                };
                if (!await PosPermissionService.CheckPerm(checkUser))
                {
                    throw new ApplicationException(DictionaryService.ChosenDictionary.GetValueOrDefault("Not Authorized"));
                }
            }
        }
        /// <summary>
        /// Removes tax from a tax-inclusive price and rounds to one place more than the company
        /// uses; for example, 11.50 at 15% becomes 10.000 with 2 company places.
        /// </summary>
        public double CalculateProductPriceNoTax(ProductView product)
        {
            var priceNoTax = product.IsTaxInclusive
            ? _HelperMethods.RoundValue(product.Price / (1 + (product.Tax / 100)), CompanyInfo.DecimalPlaces + 1)
            : _HelperMethods.RoundValue(product.Price, CompanyInfo.DecimalPlaces + 1);
            return (double)priceNoTax;
        }
        /// <summary>
        /// Returns zero unless profile policy 34 is active; otherwise, percent / 100 × pre-tax
        /// price × Quantity, so 2% of 10 × 3 gives 0.6.
        /// </summary>
        public double CalculateRoyaltyPoints(double productPriceNoTax, double? RoyaltyPtsPercentage)
        {
            if (!posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 31 && policy.IsActive))
            {
                return 0;
            }
            var royaltyPts = (RoyaltyPtsPercentage ?? 0) / 100 * productPriceNoTax * (double)Quantity;
            return royaltyPts;
        }
        /// <summary>
        /// Builds a new unsaved line (Id 0) for the current invoice from a product. Scale products
        /// (BarcodeTypeId 2) take quantity and amount from the scanned barcode; other products use
        /// the Quantity property.
        /// </summary>
        public InvoiceDetailViewModel CreateInvoiceDetail(ProductView product, double productPriceNoTax, double points)
        {
            double calcAmount = 0;
            double calculatedWeight = 0;
            bool isScaleProduct =  product.BarcodeTypeId == 2;

            if (isScaleProduct)
            {
                (calcAmount, calculatedWeight) = CalculateScaleProductAmountOrWeight(product);
            }

            // The first element of the scale tuple always becomes the line quantity and the second
            // the line amount, whatever the tuple names say.
            string quantity = isScaleProduct ? calcAmount.ToString() : Quantity.ToString();
            double amount = isScaleProduct ? calculatedWeight : (productPriceNoTax * (double)Quantity);
            // Tax is on the pre-tax price times the quantity; for example, 10 × 3 at 5% gives 1.5.
            decimal tax = isScaleProduct 
                ? (product.Tax / 100) * (decimal)productPriceNoTax * (decimal)calcAmount 
                : (product.Tax / 100) * (decimal)productPriceNoTax * (decimal)Quantity;

            return new InvoiceDetailViewModel
            {
                Id = 0,
                InvoiceHeaderId = PosInvoice.Id,
                ProductBarcodeId = product.Id,
                ProductCode = product.Barcode ?? string.Empty,
                ProductDescription = product.ProductName,
                ProductDescription2 = product.ProductName2,
                Price = (decimal)productPriceNoTax,
                Quantity = quantity,
                Amount = (decimal)amount,
                Tax = tax,
                TaxPercentage = product.Tax,
                TaxId = product.TaxId ?? 0,
                ProductTypeId = product.ProductTypeId,
                RoyaltyPts = (decimal)_HelperMethods.RoundValue(points, 3),
                DiscountAmount = product.DiscountAmount
            };
        }
        /// <summary>
        /// Reads a 13-character scale barcode from BarcodeLine: five digits starting at index 7
        /// divided by 1000. For example, "2100001012505" gives "01250" → 1.25. Any other length
        /// throws.
        /// </summary>
        public (double Quantity, double Amount) CalculateScaleProductAmountOrWeight(ProductView product)
        {
            if (BarcodeLine.Length != 13)
            {
                throw new Exception(DictionaryService.ChosenDictionary.GetValueOrDefault("The Barcode Does Not Conform to The Designated PLU Barcode Standards"));
            }
            var valueWeight = BarcodeLine.Substring(7, 5);
            var decimalCount = "3";

            double weight = 0;
            if (int.TryParse(decimalCount.ToString(), out var decimalPlaces))
            {
                var denominator = Math.Pow(10, decimalPlaces);
                var scaleWeight = double.Parse(valueWeight) / denominator;
                weight = double.Parse(scaleWeight.ToString("N" + decimalPlaces.ToString()));
            }

            // With PrintWeight the value is a weight, so the line amount is price × weight; for
            // example, 1.25 at 8 gives (1.25, 10).
            if (product.PrintWeight)
            {
                var productPriceNoTax = CalculateProductPriceNoTax(product);
                var amount = weight;
                var quantity = productPriceNoTax * amount;
                return (amount, quantity);
            }

            // Handle the case when PrintWeight is false
            var priceNoTax = CalculateProductPriceNoTax(product);

            //If the scale barcode price is Tax-inclusive, we need to remove tax to get the price wihtout taxx
            if (product.IsBarcodeTaxInclusive)
            {
                // Otherwise the value is a price: tax is removed when the barcode price includes
                // it, and quantity is price divided by unit price. For example, 1.25 at 25% tax
                // gives 1.00, and at a unit price of 4 that is a quantity of 0.25.
                var scalePriceTaxInclusive = _HelperMethods.RoundValue(weight / (1 + ((double)product.Tax / 100)), (int)CompanyInfo.DecimalPlaces);
                var inclusiveQuantity = _HelperMethods.RoundValue(scalePriceTaxInclusive / priceNoTax, 4);
                return (inclusiveQuantity, scalePriceTaxInclusive);
            }

            // Get the difference in price per kg in order to get quantity
            var scalePrice = _HelperMethods.RoundValue(weight, (int)CompanyInfo.DecimalPlaces);
            // For example, a barcode price of 1.25 at a unit price of 5 gives a quantity of 0.25,
            // rounded to four places.
            var scaleQuantity = _HelperMethods.RoundValue(scalePrice / priceNoTax, 4);
            return (scaleQuantity, scalePrice);
        }
        /// <summary>
        /// Adds the line to the invoice. The first line of an unsaved invoice creates the whole
        /// invoice, and later lines are created one at a time through the service.
        /// </summary>
        public async Task UpdateInvoiceAndCreateIfNeeded(InvoiceDetailViewModel line, userAuth userAuth)
        {
            await CheckBillingPagePermission(userAuth);
            if (PosInvoice.Id == 0)
            {
                PosInvoice.InvoiceDetails ??= new List<InvoiceDetailViewModel>();
                PosInvoice.InvoiceDetails.Add(line);
                // The invoice returned by the service replaces the local one, which gives it its
                // Id for later CreateDetail calls.
                PosInvoice = await PosInvoiceService.CreateInvoice(PosInvoice, userAuth, "Billing page");
            }
            else
            {
                InvoiceDetailViewModel? invoiceDetail = await PosInvoiceService.CreateDetail(line, userAuth, "Billing page");

                // Only a line the service returns is added, so a null result leaves the local list
                // unchanged.
                if (invoiceDetail != null)
                {
                    PosInvoice.InvoiceDetails.Add(invoiceDetail);
                }
            }
        }
        /// <summary>
        /// Creates the invoice without credentials, as ReplaceClicked does before adding its first
        /// payment.
        /// </summary>
        public async Task CreateInvoice()
        {
            PosInvoice = await PosInvoiceService.CreateInvoice(PosInvoice, null, "Billing page");
        }
        public void HandleException(Exception e)
        {
            BarcodeLine = string.Empty;
            SetApplicationError(e.Message);
        }
        /// <summary>
        /// Main add-to-sale path: price without tax, loyalty points, build line, apply any preset
        /// discount, save, refresh header totals, then update the pole display. Any failure clears
        /// BarcodeLine and shows the message.
        /// </summary>
        public async Task AddProductToDetails(ProductView product)
        {
            try
            {
                var productPriceNoTax = CalculateProductPriceNoTax(product);
                var royaltyPts = CalculateRoyaltyPoints(productPriceNoTax, (double)(product.RoyalityPtsPercentage ?? 0));
                InvoiceDetailViewModel line = CreateInvoiceDetail(product, productPriceNoTax, royaltyPts);
                // A product's preset discount is treated as tax-inclusive and converted before the
                // line is saved.
                if (line.DiscountAmount > 0)
                {
                    CalculateDiscountLine(line);
                }
                await UpdateInvoiceAndCreateIfNeeded(line, TempAuth);
                BarcodeLine = string.Empty;
                if (!PosInvoice.InvoiceDetails.IsNullOrEmpty())
                {
                    UpdateinvoiceHeaderSummary(PosInvoice);
                }

                // For example, a line of 10.50 and a balance of 31.50 are shown as "10.50
                // <currency>" and "31.50 <currency>".
                if (PosDisplay is not null)
                {
                    // Display both line amount and total for onscreen pole display
                    var lineValue = _HelperMethods.RoundValueString(line.Amount + line.Tax, CompanyInfo.DecimalPlaces) + " " + CompanyInfo.CurrencyName;
                    var totalValue = _HelperMethods.RoundValueString(Balance, CompanyInfo.DecimalPlaces) + " " + CompanyInfo.CurrencyName;

                    await PoleDisplayService.DisplayTextAsync(lineValue, totalValue);
                }
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }
        /// <summary>
        /// Builds a custom service line from the default service product using the entered name,
        /// price and discount. One unit is added, with no credentials sent.
        /// </summary>
        public async Task AddCustomServiceToDetails(ProductView CustomService)
        {
            var service = await posProductService.GetDefaultService();
            service.ProductName = CustomService.ProductName;
            service.ProductName2 = string.Empty;
            service.Price = CustomService.Price;
            service.DiscountAmount = CustomService.DiscountAmount;
            // A tax-inclusive custom price gets a tax rate of 0, so the entered price is used as
            // the whole amount.
            if (CustomService.IsTaxInclusive)
            {
                service.Tax = 0;
            }
            else
            {
                service.Tax = service.Tax;
            }
            TempAuth = null;
            Quantity = decimal.One;
            // When the screen shows a finished invoice (status above 1), a new one is started and
            // the history index moves past its end.
            if (PosInvoice.StatusId > 1)
            {
                PosInvoice = new InvoiceHeaderViewModel();
                Index = _HelperMethods.Invoices.Count;
            }
            await AddProductToDetails(service);
        }
        /// <summary>
        /// Selects a line for editing on an open invoice (status 1 or 7); voided lines are ignored.
        /// Switching from another line saves that line first through UpdateDetails.
        /// </summary>
        public async Task ProductLineClicked(InvoiceDetailViewModel line)
        {
            try
            {
                if (PosInvoice.StatusId != 1 && PosInvoice.StatusId != 7)
                {
                    return;
                }
                if (line.IsVoided)
                {
                    return;
                }
                // An emptied quantity on the previous line blocks the switch, so it cannot be
                // saved as empty.
                if (SelectedLine != null && SelectedLine != line)
                {
                    if (string.IsNullOrEmpty(SelectedLine.Quantity))
                    {
                        throw new ApplicationException("The quantity entered is invalid.");
                    }
                    await UpdateDetails();
                }
                NumpadkeyPressCount = 0;
                LineIsSelected = true;
                SelectedLine = line;
                // The clone made here is what CancelDetails restores from and what CalculateLine
                // uses for points per unit.
                SelectedLineCopy = line.Clone();
            }
            catch (ApplicationException e)
            {
                SetApplicationError(e.Message);
            }
            catch (Exception e)
            {
                await SetAndLogError(e);
            }
        }

        public bool ShowRefundConfirmation { get; set; }

        /// <summary>
        /// Decides what the pay action opens for an open invoice (status 1): refund confirmation,
        /// the new-payment dialog, or the payment dialog for the amount typed in BarcodeLine.
        /// </summary>
        public async Task HandlePayClicked()
        {
            try
            {
                if (PosInvoice.StatusId != 1)
                {
                    return;
                }
                await UnFocusFromLine();
                // UnFocusFromLine may have opened the authorisation dialog for a large quantity;
                // payment waits until that is resolved.
                if (ShowProductAuthDialog)
                {
                    return;
                }
                // A credit note with no lines and nothing owed goes straight to refund
                // confirmation, before the empty-invoice check.
                if (Balance <= 0
                    && PosInvoice.InvoiceDetails.Count == 0
                    && PosInvoice.InvoicePayments != null
                    && PosInvoice.InvoicePayments
                        .Any(v => v.PaymentTypeName == "Credit Note" && v.PaymentTypeId == 21))
                {
                    ShowRefundConfirmation = true;
                    return;
                }
                if (PosInvoice.InvoiceDetails.Count == 0)
                {
                    throw new ApplicationException(DictionaryService.ChosenDictionary["No InvoiceDetails have been entered"]);
                }
                if (Balance <= 0
                && PosInvoice.InvoicePayments != null
                && PosInvoice.InvoicePayments
                    .Any(v => v.PaymentTypeName == "Credit Note" && v.PaymentTypeId == 21))
                {
                    ShowRefundConfirmation = true;
                    return;
                }
                if (Balance <= 0)
                {
                    return;
                }
                // With policy 19 active, the amount is entered in the new-payment dialog instead
                // of being read from BarcodeLine.
                if (posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 19 && policy.IsActive == true))
                {
                    NewPaymentLine = new InvoicePaymentView();
                    ShowNewPaymentDialogue = true;
                    return;
                }
                bool isAmountParsed;
                decimal amountParsed;
                isAmountParsed = decimal.TryParse(BarcodeLine, out amountParsed);
                // The amount must be a positive plain decimal; "50" and "12.5" pass, while "-5",
                // "1e3" and "5." fail the pattern.
                if (string.IsNullOrEmpty(BarcodeLine) ||
                    !decimal.TryParse(BarcodeLine, out decimal amount) ||
                    amount <= 0 || !Regex.IsMatch(BarcodeLine, @"^\d+(\.\d+)?$") ||
                    !isAmountParsed)
                {
                    throw new ApplicationException(DictionaryService.ChosenDictionary["Amount is null"]);
                }
                NewPaymentLine = new InvoicePaymentView()
                {
                    Amount = amountParsed,
                    InvoiceHeaderId = PosInvoice.Id
                };
                ShowPaymentDialog = true;
            }
            catch (ApplicationException ex1)
            {
                SetApplicationError(ex1.Message);
            }
            catch (Exception ex)
            {
                await SetAndLogError(ex);
            }
        }
        public void CommentsDialogBox()
        {
            if (PosInvoice.StatusId > 1 || PosInvoice.InvoiceDetails.IsNullOrEmpty())
            {
                return;
            }
            ShowCommentsDialog = !ShowCustomerDialogBox;
        }
        public async Task OpenServiceDialogBox()
        {
            try
            {
                await UnFocusFromLine();
                ShowCustomServiceDialog = true;
            }
            catch (Exception ex)
            {
                SetApplicationError(ex.Message);
            }
        }
        /// <summary>
        /// Recomputes GrandTotal, TaxAmount and discount from the given invoice's non-voided lines
        /// but writes them to PosInvoice; every caller here passes PosInvoice itself.
        /// </summary>
        public void UpdateinvoiceHeaderSummary(InvoiceHeaderViewModel invoiceHeader)
        {
            decimal grandTotal = 0.0M;
            decimal taxAmount = 0.0M;
            decimal discoundAmount = 0.0M;
            if (!invoiceHeader.InvoiceDetails.IsNullOrEmpty())
            {
                grandTotal = invoiceHeader.InvoiceDetails.Where(det => !det.IsVoided).Sum(v => v.Amount + v.Tax);
                taxAmount = invoiceHeader.InvoiceDetails.Where(det => !det.IsVoided).Sum(v => v.Tax);
                // With tax-inclusive retail prices the discount includes its tax; for example, 2
                // at 5% gives 2.10, otherwise 2.00.
                discoundAmount = invoiceHeader.InvoiceDetails.Where(det => !det.IsVoided).Sum(v => (v.DiscountAmount ?? 0) + (InventoryProductsPolicies.RetailPriceIsTaxInclusive == true ? (v.DiscountAmount ?? 0) * (v.TaxPercentage / 100): 0));
            }
            PosInvoice.GrandTotal = grandTotal;
            PosInvoice.TaxAmount = taxAmount;
            PosInvoice.TaxInclusiveDiscountAmt = discoundAmount;
        }
        public void GoToReplacementPage()
        {
            ShowOptions = false;
            ShowReplacementInvoices = true;
        }
        public bool ShowReplacementDialgueBox { get; set; }
        public void CreateCreditNote()
        {
            ShowReplacementDialgueBox = true;
        }
        public async Task ClickRefundButton()
        {
            await RefundButton.OnButtonClick();
        }

        #region Print Section
        /// <summary>
        /// Opens the cash drawer through the configured printer, or "Cash" when no printer name is
        /// set. Any exception is written to the console and reported as false.
        /// </summary>
        public bool OpenDrawer()
        {
            try
            {
                var printSettings = PrintingService.PrinterSettings ;
                var outcome = PrintingServices.OpenDrawer(printSettings.PrinterName ?? "Cash");
                return outcome;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// User claims, loaded once and then reused for the shift, date, user and machine fields on
        /// every receipt.
        /// </summary>
        private IEnumerable<Claim> _userClaims;
        /// <summary>
        /// Lazily loads the printer settings, profile, shift details, claims and company info that
        /// the print methods need. Each item is fetched only while it is still null.
        /// </summary>
        private async Task InitializeSharedDataAsync()
        {
            if (PrintingService.PrinterSettings == null)
            {
                await PrintingService.PopulatePrinterSettings();
                // The WhatsApp send decision is set only when the printer settings are first
                // loaded.
                PrintingService.WhatsAppInvoice.DoSendInvoice = CompanyWhatsAppPolicy.DoSendCustomerInvoice && CompanyWhatsAppPolicy.IsSessionActive;
            }

            PrintingService.PosProfile ??= await PosProfileService.GetProfile();
            PrintingService.ShiftDeatils ??= await _HelperMethods.GetCashierInfo();

            _userClaims ??= await _HelperMethods.GetUserClaimsAsync();
            CompanyInfo ??= await CompanyService.GetCompanyInfo();
        }

        /// <summary>
        /// Print Invoice and Print Paperless according to the invoice print type
        /// </summary>
        public async Task<bool> Print(InvoiceHeaderViewModel invoiceHeaderView)
        {
            try
            {
                // Must run first, since the print request below reads the profile, shift details
                // and claims it loads.
                await InitializeSharedDataAsync();
                var printSettings = PrintingService.PrinterSettings ?? new PrinterView();

                var printType = PrintingService.InvoicePrintType ?? new PrintType { Print = true };

                var whatsAppReceiptType = PrintingService.WhatsAppInvoice ?? new WhatsAppInvoiceDecisionType { DoSendInvoice = false };

                // process WhatsApp send independently
                if (CompanyWhatsAppPolicy.DoSendCustomerInvoice && PosInvoice.PosCustomerId is > 0)
                {
                    // The WhatsApp send uses PosInvoice, not the invoice passed in, and runs even
                    // when printing later fails. It is started without being awaited.
                    if (!string.IsNullOrEmpty(PosInvoice.Barcode) && whatsAppReceiptType.DoSendInvoice)
                    {
                        try
                        {
                            PosInvoiceService.SendInvoiceViaWhatsApp(PosInvoice.Barcode, (int)PosInvoice.PosCustomerId);
                            toastService.ShowSuccess(DictionaryService.GetDictionaryValue("Invoice has been send through WhatsApp Successfully"));
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }

                // A printer is required only when a physical print is wanted; paperless-only
                // output continues without one.
                if (!PrintingServices.IsPrinterConnected(printSettings.PrinterName) && (printType.Print || printType.Both))
                {
                    return false;
                }
                // The invoice is cloned into the request; any claim that is missing falls back to
                // a default value.
                var dto = new PrintRequest
                {
                    InvoiceHeaderView = invoiceHeaderView.Clone(),
                    PrinterView = printSettings,
                    CompanyInfoView = CompanyInfo,
                    PosProfile = PrintingService.PosProfile,
                    IsArabic = CompanyInfo.LanguageId == 1 ? false : true,
                    ShiftId = _userClaims?.FirstOrDefault(c => c.Type == "shiftId")?.Value ?? "N/A",
                    Date = _userClaims?.FirstOrDefault(c => c.Type == "date")?.Value ?? DateTime.UtcNow.ToString("yyyy-MM-dd"),
                    UserName = _userClaims?.FirstOrDefault(c => c.Type == "unique_name")?.Value ?? "Unknown",
                    MachineName = _userClaims?.FirstOrDefault(c => c.Type == "machine")?.Value ?? Environment.MachineName,
                    SellerName = PrintingService.PosProfile.Header,
                    ShiftDetails = PrintingService.ShiftDeatils,
                    Trn = PrintingService.PosProfile.Footer
                };

                // Prints NumberOfPrints copies (default 1) and then opens the drawer.
                if (printType.Print || printType.Both)
                {
                    var bytes = await _InvoiceBitmapHelper.CreateReceipt(dto.IsArabic,
                            dto.InvoiceHeaderView, dto.PrinterView, dto.PosProfile,
                            dto.CompanyInfoView, dto.SellerName, dto.Trn, dto.UserName, dto.MachineName, IsEmailInvoicePrinting: false);
                    int n = dto.PosProfile.NumberOfPrints ?? 1; // Handle 'null'
                    await PrintingServices.PrintAsync(dto.PrinterView.PrinterName ?? "CASH", bytes, n, dto.PrinterView.Margins);
                    PrintingServices.OpenDrawer(dto.PrinterView.PrinterName ?? "CASH");
                }
               
                if (printType.Paperless || printType.Both)
                {
                    byte[] bytes;
                    // Paperless output is an A4 document or the receipt bitmap, depending on the
                    // printer setting, and is saved as "INV-<barcode>.pdf" through the browser.
                    if (printSettings.IsPaperlessA4)
                    {
                        bytes = await _InvoiceBitmapHelper.GetA4Recipt(dto.IsArabic, dto.CompanyInfoView, dto.InvoiceHeaderView, dto.PosProfile, dto.UserName);
                    }
                    else
                    {
                        bytes = await _InvoiceBitmapHelper.CreateReceipt(dto.IsArabic,
                             dto.InvoiceHeaderView, dto.PrinterView, dto.PosProfile,
                             dto.CompanyInfoView, dto.SellerName, dto.Trn, dto.UserName, dto.MachineName, IsEmailInvoicePrinting: false);
                    }
                    await FileUtil.SaveAs(jSRuntime, "INV-" + dto.InvoiceHeaderView.Barcode + ".pdf", bytes);
                }
              
                return true;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole("Print", "commonposfunctions", ex.Message, ex.InnerException, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Prints the given replacement invoice. 
        /// </summary>
        /// <param name="invoiceHeaderView">The invoice header view model to print</param>
        /// <returns>True if successful, false otherwise</returns>
        public async Task<bool> PrintReplacementReceipt(InvoiceHeaderViewModel invoiceHeaderView)
        {
            await InitializeSharedDataAsync();
            var printSettings = PrintingService.PrinterSettings ?? new PrinterView();
            // The printer is required unless the paperless flag is set. That flag sends output to
            // a PDF instead of the printer.
            if (!PrintingServices.IsPrinterConnected(printSettings.PrinterName) && printSettings.IsPrintPaperless != true)
            {
                return false;
            }
            // First throws when a claim is missing, and this happens outside the try block, so the
            // exception reaches the caller instead of returning false.
            var Dto = new PrintRequest
            {
                InvoiceHeaderView = invoiceHeaderView.Clone(),
                PrinterView = printSettings,
                CompanyInfoView = CompanyInfo,
                PosProfile = PrintingService.PosProfile,
                IsArabic = CompanyInfo.LanguageId == 1 ? false : true,
                ShiftId = _userClaims?.First(c => c.Type.Equals("shiftId")).Value ?? "N/A",
                Date = _userClaims?.First(c => c.Type.Equals("date")).Value ?? DateTime.UtcNow.ToString("yyyy-MM-dd"),
                UserName = _userClaims?.First(c => c.Type.Equals("unique_name")).Value ?? "Unknown",
                MachineName = _userClaims?.First(c => c.Type.Equals("machine")).Value ?? Environment.MachineName,
                SellerName = PrintingService.PosProfile.Header,
                ShiftDetails = PrintingService.ShiftDeatils,
                Trn = PrintingService.PosProfile.Footer
            };

            try
            {
                var bytes = await _InvoiceBitmapHelper.CreateCreditNoteReceipt(
                    Dto.IsArabic, Dto.InvoiceHeaderView, Dto.PrinterView, Dto.PosProfile,
                    Dto.CompanyInfoView, Dto.SellerName, Dto.Trn, Dto.UserName, Dto.MachineName);

                // In paperless mode the receipt is saved as a PDF and nothing is printed or
                // opened.
                if (printSettings.IsPrintPaperless == true)
                {
                    await FileUtil.SaveAs(jSRuntime, "INV-" + Dto.InvoiceHeaderView.Barcode + ".pdf", bytes);
                    return true;
                }
                int n = Dto.PosProfile.NumberOfPrints ?? 1; // Handle 'null'
                await PrintingServices.PrintAsync(Dto.PrinterView.PrinterName ?? "CASH", bytes, n, Dto.PrinterView.Margins);
                PrintingServices.OpenDrawer(Dto.PrinterView.PrinterName ?? "CASH");
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Print hold invoice from database
        /// </summary>
        public async Task<bool> PrintHoldInvoice(InvoiceHeaderViewModel invoiceHeaderView)
        {
            await InitializeSharedDataAsync();

            var printSettings = PrintingService.PrinterSettings ?? new PrinterView();
            // Hold receipts need a connected printer; there is no paperless path.
            if (!PrintingServices.IsPrinterConnected(printSettings.PrinterName))
            {
                return false;
            }
            // Only the barcode is sent, and the receipt bitmap is built from it by
            // CreateHoldReceipt.
            var Dto = new PrintHoldRequest
            {
                InvoiceBarcode = invoiceHeaderView.Barcode,
                PrinterView = printSettings,
                CompanyInfoView = CompanyInfo,
                IsArabic = CompanyInfo.LanguageId == 1 ? false : true,
                ShiftId = _userClaims?.First(c => c.Type.Equals("shiftId")).Value ?? "N/A",
                Date = _userClaims?.First(c => c.Type.Equals("date")).Value ?? DateTime.UtcNow.ToString("yyyy-MM-dd"),
                UserName = _userClaims?.First(c => c.Type.Equals("unique_name")).Value ?? "Unknown",
                MachineName = _userClaims?.First(c => c.Type.Equals("machine")).Value ?? Environment.MachineName,
                SellerName = PrintingService.PosProfile.Header,
                ShiftDetails = PrintingService.ShiftDeatils,
                Trn = PrintingService.PosProfile.Footer
            };
            try
            {
                var bytes = await _InvoiceBitmapHelper.CreateHoldReceipt(
                    Dto.IsArabic, Dto.InvoiceBarcode, Dto.PrinterView,
                    Dto.CompanyInfoView, Dto.SellerName, Dto.Trn, Dto.UserName, Dto.MachineName);

                // Always prints exactly one copy, whatever the profile's NumberOfPrints says.
                await PrintingServices.PrintAsync(Dto.PrinterView.PrinterName ?? "CASH", bytes, 1, Dto.PrinterView.Margins);
                PrintingServices.OpenDrawer(Dto.PrinterView.PrinterName ?? "CASH");
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
        #endregion
        #region Force Refresh After Sync
        /// <summary>
        /// Reloads after a sync: the history index moves past the end, the most recent invoice and
        /// its customer are shown, and the page redraws. Errors are swallowed.
        /// </summary>
        public async Task UpdateAfterSync()
        {
            try
            {
                Index = _HelperMethods.Invoices.Count;
                InvoiceHeaderViewModel? lastInvoice = await PosInvoiceService.GetRecentInvoice();
                if (lastInvoice != null)
                {
                    PosInvoice = lastInvoice;
                    ActiveCustomer = PosInvoice.PosCustomer ?? new PosCustomerView();
                }
                StateHasChanged();
            }
            catch (System.Exception)
            {
            }
        } 
        #endregion
    }
}
