/*
 * Drives the point-of-sale billing screen: after a permission check it restores the most recent
 * invoice, loads profile, category, currency, company, cashier, display and shortcut data, and
 * then starts the idle timer, session and pole display. Barcode input flows from the keyboard
 * handlers into EnterClicked, which parses an optional quantity prefix, handles loyalty cards and
 * quantity limits, and passes on to AddProduct to merge or add a line. Payments go through
 * ConfirmPayment or RedeemPoints, which record the payment and, once the balance is covered, mark
 * the invoice paid and run the stock update, loyalty points and printing together. Focus handlers
 * keep sending keyboard focus back to the barcode field whenever no dialog needs it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.TreeGrid;
using SoldaRa.PointOfSale.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldaRa.PointOfSale;
using GaldaTra.Common.Services;
using GridComponent = Syncfusion.Blazor.Grids.SfGrid<SoldaRa.PointOfSale.ViewModels.InvoiceDetailViewModel>;
using Newtonsoft.Json;
using Blazored.Toast.Configuration;
using Newtonsoft.Json.Linq;
using Syncfusion.Blazor.Lists;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.Components.BillingComponents;
using Syncfusion.Blazor.SplitButtons;
using Syncfusion.Blazor.Grids;
using PrintDocument = System.Drawing.Printing.PrintDocument;
using System.Drawing.Printing;
using PaperSize = System.Drawing.Printing.PaperSize;
using Blazored.Toast;

namespace GaldaTra.Common.Pages.Billing
{
    [Authorize]
    [Layout(typeof(BillingLoading))]
    [Route("/POS/Billing")]
    public partial class PosPageMin : CommonPOSFunctions
    {
        #region PosPageVariables
        /// <summary>
        /// Starts at 0, which matches the Id of the "All" entry that LoadUIData puts first in
        /// PosCategories.
        /// </summary>
        public int SelectedCategoryId { get; set; } = 0;
        public bool ShowConfirmationDialogBox { get; set; }
        public bool EndShiftWithStatus3 { get; set; } = false;
        public bool EndShiftWithStatus4 { get; set; } = false;
        public bool ProductSearchHasFocus { get; set; }
        public bool ShowReconcilDialogBox { get; set; }
        public bool ReconciliationTableDialogBox { get; set; }
        public bool ShowProductTagsButton { get; set; } = false;
        public bool ShowSimilarProductsPopup { get; set; } = false;
        /// <summary>
        /// The setter acts only on a real change; closing the dialog while the shift is already
        /// closed also runs OnDialogClose, so the close-shift flow continues once the PDF is
        /// dismissed.
        /// </summary>
        public bool ShowPDFDialog
        {
            get { return showPDFDialog; }
            set
            {
                if (showPDFDialog != value)
                {
                    showPDFDialog = value;
                    if (!value && UserShiftIsClosed)
                    {
                        OnDialogClose();
                    }
                }
            }
        }
        private bool showPDFDialog = false;
        public bool UserShiftIsClosed { get; set; } = false;
        #endregion
        #region PosPageMethods

        /// <summary>
        /// The permission check comes first so that a cashier without billing rights is sent away
        /// before any invoice or UI data is loaded.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var perm = await CheckBillingPagePerms();
            if (!perm) { return; }
            // A failure to fetch the recent invoice is swallowed, so the page still loads with
            // whatever invoice it already had; a restored invoice without a customer gets an empty
            // customer instead of null.
            try
            {
                var invoice = await PosInvoiceService.GetRecentInvoice();
                if (invoice != null)
                {
                    PosInvoice = invoice;
                    ActiveCustomer = PosInvoice.PosCustomer ?? new();
                }

            }
            catch { }
            // UI data is loaded before the render and before FinalizeInitialization, because the
            // timer, session and pole display steps rely on values such as PosDisplay set here.
            await LoadUIData();
            StateHasChanged();
            await FinalizeInitialization();
        }

        private async Task FinalizeInitialization()
        {
            //Storing LastActiveity after page loaded to avoid triggering the timer
            await sessionStorage.SetItemAsync("LastActivity", DateTime.Now);

            // Due time zero makes CheckIdle run right away, then every two hours after that.
            _timer = new Timer(CheckIdle, null, TimeSpan.Zero, TimeSpan.FromHours(2));
            await _SignalrConnectionHelper.ActivateSession();
            // The page subscribes to navigation changes so HandleLocationChanged can react when
            // the cashier leaves the billing route.
            NavigationManager.LocationChanged += HandleLocationChanged;

            await ConnectPoleDisplayIfConfigured();
        }

        /// <summary>
        /// Does nothing unless LoadUIData found display info for this machine; a null DeviceName
        /// falls back to "COM1", and the outcome is only written to the console, so a failed
        /// connection never stops the page.
        /// </summary>
        private async Task ConnectPoleDisplayIfConfigured()
        {
            if (PosDisplay == null)
                return;

            string port = PosDisplay.DeviceName ?? "COM1";
            bool connected = await PoleDisplayService.ConnectAsync(port);

            if (connected)
                Console.WriteLine("Pole display connected.");
            else
                Console.WriteLine("Failed to connect to pole display.");
        }

        private async Task LoadUIData()
        {
            posProfile = await PosProfileService.GetProfile();
            var whatsAppPolicies = await PosProfileService.GetCompanyWhatsAppPolicies();
            CompanyWhatsAppPolicy = whatsAppPolicies ?? new();
            InventoryProductsPolicies = await PosProfileService.GetInventoryProductsPolicy();
            // A synthetic "All" category with Id 0 and no level or parent is put ahead of the
            // server categories so the category filter always has a show-everything choice.
            var allCategory = new List<PosCategoryView>
            {
                new PosCategoryView { Id = 0, CategoryName = "All", ForeignCategoryName = "All", CategoryLevel = null, ParentId = null }
            };
            var itemsCategory = await posProductService.GetListOfCategories();
            PosCategories = allCategory.Concat(itemsCategory);

            Currencies = await PosProfileService.GetCurrencies();

            CompanyInfo = await CompanyService.GetCompanyInfo();
            TaxPercentage = CompanyInfo.SalesTaxPercentage;
            CashierInfo = await _HelperMethods.GetCashierInfo();
            PosDisplay = await _HelperMethods.GetUserMachineDisplayInfo();
            // AddRange appends to what posShortcuts already holds, and ToDictionary throws if two
            // shortcuts share a CommandName.
            posShortcuts.AddRange(await posShortcutsService.GetShortcuts());
            // Each command maps to its display text: the key is upper-cased and, when assignments
            // has a label for the (Alt, Ctrl, Shift) combination, that label is put in front, so a
            // key "s" with label L shows as "L + S".
            ShortcutsDictionary = posShortcuts.ToDictionary(
                                item => item.CommandName,
                                item =>
                                    {
                                        string displaykeys = item.KeyboardKey.ToUpper();
                                        if (assignments.TryGetValue((item.AltPressed, item.CtrlPressed, item.ShiftPressed), out var modifiers))
                                        {
                                            displaykeys = $"{modifiers ?? string.Empty} + {displaykeys}";
                                        }
                                        return displaykeys;
                                    });
            // Count can never be negative, so Index becomes the number of invoices already held by
            // _HelperMethods, which places the current invoice after them.
            Index = Math.Max(0, _HelperMethods.Invoices.Count); // Set index to count of invoices pragmatically
            PosPageHeader?.ReRender();

            // A stored tax column preference wins; on first use the current default is saved so
            // later sessions read the same value.
            if (await localStorageService.ContainKeyAsync("ShowTaxColumn"))
            {
                bool showTax = await localStorageService.GetItemAsync<bool>("ShowTaxColumn");
                TaxColumnIsOpen = showTax;
            }
            else
            {
                await localStorageService.SetItemAsync("ShowTaxColumn", TaxColumnIsOpen);
            }
        }

        /// <summary>
        /// Returns false both when the "Billing page" permission is missing and when fetching
        /// permissions throws; only the first case ends the session, disposes the timer and grid
        /// and goes back to the root page.
        /// </summary>
        private async Task<bool> CheckBillingPagePerms()
        {
            try
            {
                Perms = await PosPermissionService.GetUserPermissions();
                if (!Perms.ContainsKey("Billing page"))
                {
                    var txt = DictionaryService.GetDictionaryValue("Cashier Needs Explicit Role Permissions to Access the Billing Page");
                    toastService.ShowWarning(txt);

                    await PosShiftService.EndUserSession();
                    _timer?.Dispose();
                    ProductsGridComponent?.DisposeAsync();
                    NavigationManager.NavigateTo("/", false, false);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error validating session: {ex.Message}");
                return false;
            }

        }

        /// <summary>
        /// Only a visit with a Referrer looks for a credit note barcode left in browser
        /// sessionStorage; a non-empty barcode opens the replacement invoices dialog.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (string.IsNullOrEmpty(Referrer))
            {
                return;
            }
            var fetchedBarcode = await jSRuntime.InvokeAsync<string>("sessionStorage.getItem", "CreditNoteBarcode");
            CreditNoteBarcode = fetchedBarcode;

            if (string.IsNullOrEmpty(CreditNoteBarcode))
            {
                return;
            }
            ShowReplacementInvoices = true;
        }

        /// <summary>
        /// Focus goes to the barcode field once, on the first render, and hasFocus is set so later
        /// renders skip this; a JavaScript failure is shown as an application error instead of
        /// breaking the render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender && !hasFocus)
            {
                try
                {
                    await base.OnAfterRenderAsync(firstRender);

                    await jSRuntime.InvokeVoidAsync("focusElement", BarcodeLineElement);

                    hasFocus = true;
                }
                catch (Exception ex)
                {
                    SetApplicationError(ex.Message);
                }
            }
        }
        /// <summary>
        /// Leaves the selected invoice line so that keyboard input goes back to the barcode field;
        /// expected ApplicationExceptions are shown as messages, while anything else is also
        /// logged.
        /// </summary>
        public async Task BarcodeLineClicked()
        {
            try
            {
                await UnFocusFromLine(null);
            }
            catch (ApplicationException ex)
            {
                SetApplicationError(ex.Message);
            }
            catch (Exception ex)
            {
                await SetAndLogError(ex);
            }
        }
        /// <summary>
        /// Used by the on-screen keyboard: when the barcode already holds a "*" quantity prefix the
        /// typed text is appended, so "3*" plus "123" becomes "3*123"; otherwise the typed text
        /// replaces it.
        /// </summary>
        public async Task keyboardEnterClicked(string Barcode)
        {
            BarcodeLine = BarcodeLine.Contains("*") ? BarcodeLine + Barcode : Barcode;
            await EnterClicked();
        }

        /// <summary>
        /// Enter and NumpadEnter are both accepted; while the error or printer dialog is open,
        /// Enter only closes those dialogs and submits nothing.
        /// </summary>
        public async Task keyboardEnterClicked(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                if (ShowErrorDialog || ShowPrinterDialogBox)
                {
                    ShowErrorDialog = false;
                    ShowPrinterDialogBox = false;
                    return;
                }
                await EnterClicked();
            }
        }
        /// <summary>
        /// An invoice with a status above 1, or none at all, is replaced by a fresh one before
        /// scanning, so a new scan never adds to a finished invoice.
        /// </summary>
        public async Task EnterClicked()
        {
            if (PosInvoice == null || PosInvoice.StatusId > 1)
            {
                PosInvoice = new InvoiceHeaderViewModel();
                Index = _HelperMethods.Invoices.Count; // Return index to count of invoices value after invoice clear
            }
            try
            {
                // While an invoice line is selected, Enter only leaves the line and the barcode
                // text is not read.
                if (LineIsSelected)
                {
                    await UnFocusFromLine(null);
                }
                else
                {
                    // The finally block below clears BarcodeLine on every path, including this
                    // error and the early returns.
                    if (string.IsNullOrEmpty(BarcodeLine))
                    {
                        BarcodeLine = string.Empty;
                        throw new ApplicationException(DictionaryService.GetDictionaryValue("The barcode field requires your attention. Kindly provide the necessary information"));
                    }

                    //Customer Loyalty
                    if (CheckLoyaltyBarcodeString(BarcodeLine))
                    {
                        // Loyalty barcodes are used as customer cards only while policy 31 is
                        // active and the invoice already has lines; when the policy is not active
                        // the same text falls through and is looked up as a product.
                        if (posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 31 && policy.IsActive))
                        {
                            if (PosInvoice.InvoiceDetails.Count == 0)
                                throw new ApplicationException(DictionaryService.GetDictionaryValue("No InvoiceDetails have been entered"));
                            var customer = await posCustomerService.CustomerDetails(BarcodeLine);
                            // A card that finds no customer opens the customer dialog with an
                            // error and clears the active customer instead of keeping the previous
                            // one.
                            if (customer == null)
                            {
                                CustomerErrorMessage = DictionaryService.GetDictionaryValue("Customer Not Found");
                                ShowCustomerDialogBox = true;
                                ActiveCustomer = new();
                            }
                            else
                            {
                                ActiveCustomer = customer;
                            }
                            BarcodeLine = string.Empty;
                            return;
                        }
                    }
                    decimal itemQuantity = decimal.One;
                    // Splits only at the first "*": "3*123" gives quantity 3 and barcode "123",
                    // and "2*5*X" gives quantity 2 and barcode "5*X". A prefix that does not parse
                    // or is below 0.1, as in "0.05*123", keeps quantity 1 but still drops the
                    // prefix, leaving "123".
                    if (BarcodeLine.Contains('*'))
                    {
                        string[] parts = BarcodeLine.Split('*', 2);
                        if (double.TryParse(parts.First(), out double result) && result >= 0.1)
                        {
                            itemQuantity = (decimal)result;
                            BarcodeLine = parts.Last();
                        }
                        else
                        { BarcodeLine = BarcodeLine.Contains('*') ? parts.Last() : BarcodeLine; }
                    }
                    //Check here to avoid adding complicated logics so that the product does not exist and redirect evrythig to error message
                    if (itemQuantity > 100000)
                        throw new ApplicationException(DictionaryService.ChosenDictionary.GetValueOrDefault("The quantity entered is invalid."));
                    else
                        Quantity = itemQuantity;

                    // A MaximumQtyPermissible of 0 turns this limit off; above the limit, a
                    // cashier without "Quantity Supervision" gets the product auth dialog and the
                    // product is not added here.
                    if (posProfile.MaximumQtyPermissible != 0)
                    {
                        if (itemQuantity > posProfile.MaximumQtyPermissible && !_HelperMethods.CheckCashierPermission(Perms, "Quantity Supervision"))
                        {
                            ShowProductAuthDialog = true;
                            ProductAuthDialog = 1;
                            return;
                        }
                    }
                    await AddProduct();
                }
            }
            catch (ApplicationException ex)
            {
                SetApplicationError(ex.Message);
            }
            catch (Exception ex)
            {
                await SetAndLogError(ex);
            }
            finally
            {
                BarcodeLine = string.Empty;
            }

            // Runs after every path that gets past the try, including handled errors, so the lines
            // container is always scrolled to the newest line.
            await jSRuntime.InvokeVoidAsync("scrollContainerToBottom", "lines");

        }

        /// <summary>
        /// userAuth carries a supervisor's approval when this is called again from the auth dialog;
        /// it is checked first and then kept in TempAuth for the following steps.
        /// </summary>
        public async Task AddProduct(userAuth userAuth = null)
        {
            try
            {
                await CheckPermission(userAuth, "Quantity Supervision");
                TempAuth = userAuth ?? null;

                // When a policy 5 entry exists and is not active, scanning a code that already has
                // a non-voided line raises that line's quantity instead of adding a new one; the
                // code is compared ignoring case.
                if (posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 5 && !policy.IsActive))
                {
                    var currntDetail = PosInvoice.InvoiceDetails.FirstOrDefault(v => v.ProductCode.ToUpper() == BarcodeLine.ToUpper() && !v.IsVoided) ?? new();

                    // The fallback new() has Id 0, so a zero Id here means no matching line was
                    // found.
                    if (currntDetail.Id != 0)
                    {
                        await ProductLineClicked(currntDetail);
                        // The line is selected first because QtyOperationClicked acts on the
                        // selected line; BarcodeLineClicked then deselects it so scanning can go
                        // on.
                        QtyOperationClicked(Quantity);
                        UpdateinvoiceHeaderSummary(PosInvoice);
                        await BarcodeLineClicked();
                        BarcodeLine = string.Empty;
                        return;
                    }

                }

                var PosProduct = await posProductService.GetProduct(BarcodeLine);
                if (PosProduct == null)
                {
                    throw new ApplicationException(DictionaryService.GetDictionaryValue("Product was not found"));
                }
                if (PosProduct != null && PosProduct.IsDisabled)
                {
                    throw new ApplicationException(DictionaryService.GetDictionaryValue("Product is Deactivated! it is Not Meant to be Sold"));
                }
                // Products of type 2 or 5 under an active policy 37 are not added right away; they
                // are held in SelectedProduct and the price change dialog takes over from there.
                if ((PosProduct?.ProductTypeId == 2 || PosProduct?.ProductTypeId == 5)
                && posProfile != null && posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 37 && policy.IsActive))
                {
                    SelectedProduct = PosProduct;
                    BarcodeLine = string.Empty;
                    StateHasChanged();
                    ShowpriceChangeDialog = true;
                    return;
                }
                await AddProductToDetails(PosProduct);
            }
            catch (ApplicationException ex)
            {
                SetApplicationError(ex.Message);
            }
            catch (Exception ex)
            {
                await SetAndLogError(ex);
            }
        }

        /// <summary>
        /// Builds a cash payment in the chosen currency, keeping its Id, rate and name on the line,
        /// and submits it at once through ConfirmPayment.
        /// </summary>
        public async Task OnCurrencyTypeSelected(Currency currency)
        {
            NewPaymentLine.PaymentTypeName = "Cash";
            NewPaymentLine.PaymentTypeId = 20;
            NewPaymentLine.CurrencyId = currency.Id;
            NewPaymentLine.Rate = currency.Rate;
            NewPaymentLine.CurrencyName = currency.CurrencyName;

            await ConfirmPayment();
        }
        /// <summary>
        /// PaymentTypeId is read with .Value, so a profile payment without a type Id throws before
        /// any payment is sent.
        /// </summary>
        public async Task OnPaymentTypeSelected(PosProfilePaymentView posProfilePaymentView)
        {
            NewPaymentLine.PaymentTypeName = posProfilePaymentView.PaymentTypeName;
            NewPaymentLine.PaymentTypeId = posProfilePaymentView.PaymentTypeId.Value;
            await ConfirmPayment();
        }

        /// <summary>
        /// A line passed in from the payment dialog replaces NewPaymentLine; otherwise the line
        /// already filled in by the currency or payment-type handlers is used.
        /// </summary>
        public async Task ConfirmPayment(InvoicePaymentView? DialogueNewPaymentLine = null)
        {
            try
            {
                if (DialogueNewPaymentLine != null)
                {
                    NewPaymentLine = DialogueNewPaymentLine;
                }

                // Dialogs are closed and the page re-rendered before the payment call, so the
                // cashier sees them close while the request is running.
                ShowPaymentDialog = false;
                ShowCurrencies = false;
                BarcodeLine = string.Empty;
                StateHasChanged();

                // The line returned by the service replaces the local one before it is added, so
                // the invoice holds the saved version of the payment.
                NewPaymentLine = await PosInvoiceService.AddPayment(NewPaymentLine);
                PosInvoice.InvoicePayments ??= new();
                PosInvoice.InvoicePayments.Add(NewPaymentLine);

                // The balance is rounded to the company's decimal places before the check, so a
                // leftover smaller than the last shown digit does not keep the invoice open.
                if (_HelperMethods.RoundValue(Balance, (int)CompanyInfo.DecimalPlaces) <= 0)
                {
                    ShowNewPaymentDialogue = false;
                    ShowPrinterSpinnerDialogBox = true;
                    StateHasChanged();
                    PosInvoice.StatusId = 2; // Paid
                    // The last character of the barcode is replaced with "2", so "ABC1" becomes
                    // "ABC2"; an empty or null barcode becomes an empty string.
                    PosInvoice.Barcode = PosInvoice.Barcode?.Length > 0 ? PosInvoice.Barcode.Remove(PosInvoice.Barcode.Length - 1) + 2 : string.Empty;
                    // Stock update, loyalty points and printing are started together and awaited
                    // as a group; the invoice list gets a Clone of the invoice and a flag telling
                    // whether policy 1 is active.
                    var addInvoiceTask = PosInvoiceService.AddInvoiceToList(PosInvoice.Clone(), posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 1 && policy.IsActive));
                    var addCustomerPtsTask = AddCustomerPts(PosInvoice.InvoiceGuid, PosInvoice.InvoiceDate);
                    var printTask = Print(PosInvoice);

                    try
                    {
                        // WhenAll throws if any of the three tasks fails; the catch then reports
                        // each failed task on its own, so a stock or points failure only shows a
                        // warning and the sale still completes.
                        await Task.WhenAll(new[] { addInvoiceTask, addCustomerPtsTask, printTask });
                    }
                    catch (Exception )
                    {
                        // Check results of each task
                        if (addInvoiceTask.IsFaulted)
                        {
                            Console.WriteLine("Warning: Failed to add invoice to the list.");  
                            toastService.ShowWarning(DictionaryService.GetDictionaryValue("Updating stock is currently unavailable"));
                        }
                        if (addCustomerPtsTask.IsFaulted)
                        {
                            Console.WriteLine("Warning: Failed to add customer points.");

                            toastService.ShowWarning(DictionaryService.GetDictionaryValue("Failed to add customer loyalty points."));
                        }
                    }

                    // Show printer dialog box if printing failed
                    if (!printTask.Result)
                    {
                        ShowPrinterDialogBox = true;
                        StateHasChanged();
                    }
                    PosPageHeader?.ReRender();
                    ShowPrinterSpinnerDialogBox = false;
                    StateHasChanged();
                }


            }
            catch (Exception ex)
            {
                // Any other failure in recording the payment is passed to the error component with
                // a message asking the cashier to retry the payment or redo the invoice.
                await ErrorComponent.ProcessError(ex, DictionaryService.GetDictionaryValue("Unexpected Behaviour: Please retry the payment or cancel the invoice and redo it again"));
            }
            finally
            {
                // The spinner is hidden here as well, so it never stays on screen after an
                // exception.
                ShowPrinterSpinnerDialogBox = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Pays part of the invoice with loyalty points as payment type 22 for the amount in
        /// PointsInfo, then ends the sale the same way ConfirmPayment does once the rounded balance
        /// reaches zero.
        /// </summary>
        public async Task RedeemPoints(RedeemPointsView PointsInfo)
        {

            try
            {
                ShowCustomerDialogBox = false;
                var pay = new InvoicePaymentView()
                {
                    Id = 0,
                    InvoiceHeaderId = PosInvoice.Id,
                    PaymentTypeId = 22,
                    PaymentTypeName = "Loyalty Points",
                    Amount = PointsInfo.Amount
                };

                pay = await PosInvoiceService.AddPayment(pay);
                PosInvoice.InvoicePayments ??= new();
                PosInvoice.InvoicePayments.Add(pay);

                if (_HelperMethods.RoundValue(Balance, (int)CompanyInfo.DecimalPlaces) <= 0)
                {
                    ShowNewPaymentDialogue = false;
                    ShowPrinterSpinnerDialogBox = true;
                    StateHasChanged();
                    PosInvoice.StatusId = 2; // Paid
                    PosInvoice.Barcode = PosInvoice.Barcode?.Length > 0 ? PosInvoice.Barcode.Remove(PosInvoice.Barcode.Length - 1) + 2 : string.Empty;

                    // Unlike ConfirmPayment, the invoice itself is passed to AddInvoiceToList here
                    // instead of a Clone.
                    var addInvoiceTask = PosInvoiceService.AddInvoiceToList(PosInvoice, posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 1 && policy.IsActive));
                    var addCustomerPtsTask = AddCustomerPts(PosInvoice.InvoiceGuid, PosInvoice.InvoiceDate);
                    var printTask = Print(PosInvoice);

                    try
                    {
                        await Task.WhenAll(new[] { addInvoiceTask, addCustomerPtsTask, printTask });
                    }
                    catch (Exception)
                    {
                        // Check results of each task
                        if (addInvoiceTask.IsFaulted)
                        {
                            Console.WriteLine("Warning: Failed to add invoice to the list.");
                            toastService.ShowWarning(DictionaryService.ChosenDictionary.GetValueOrDefault("Updating stock is currently unavailable", "Updating stock is currently unavailable"));
                        }
                        if (addCustomerPtsTask.IsFaulted)
                        {
                            Console.WriteLine("Warning: Failed to add customer points.");

                            toastService.ShowWarning(DictionaryService.ChosenDictionary.GetValueOrDefault("Failed to add customer loyalty points.", "Failed to add customer loyalty points."));
                        }
                    }

                    // Show printer dialog box if printing failed
                    if (!printTask.Result)
                    {
                        ShowPrinterDialogBox = true;
                        StateHasChanged();
                    }
                    PosPageHeader?.ReRender();
                    ShowPrinterSpinnerDialogBox = false;
                    StateHasChanged();
                }

                return;


            }
            catch (Exception ex)
            {
                // Errors here are written to the console and shown as a toast instead of going
                // through the error component.
                Console.WriteLine($"Error during payment confirmation: {ex.InnerException}");
                toastService.ShowError(DictionaryService.ChosenDictionary.GetValueOrDefault("Please retry the payment or cancel the invoice and redo it again", "Please retry the payment or cancel the invoice and redo it again"));
            }
            finally
            {
                ShowPrinterSpinnerDialogBox = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Switches the product search focus flag; when search loses focus, hasFocus is reset so
        /// SetFocusAsync does not skip the barcode field.
        /// </summary>
        public async void ShiftFocus()
        {
            ProductSearchHasFocus = !ProductSearchHasFocus;
            if (!ProductSearchHasFocus)
            {
                hasFocus = false;
                await SetFocusAsync();
            }           
        }
        public void OnFocusIn(FocusEventArgs e)
        {
            hasFocus = true;
        }
        /// <summary>
        /// Every time the barcode field loses focus it tries to take focus back after
        /// SetFocusAsync's delay; errors from that attempt are ignored.
        /// </summary>
        public async Task OnFocusOutAsync(FocusEventArgs e)
        {
            hasFocus = false;
            try
            {
                await SetFocusAsync();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The one-second wait lets any dialog opened by the click that caused the blur become
        /// visible, so the check below can see it and leave focus where it is.
        /// </summary>
        public async Task SetFocusAsync()
        {
            await Task.Delay(1000);
            // Focus is not taken back while any button's auth dialog is open, the field already
            // has focus, product search or a selected line is active, or any of the listed dialogs
            // is shown.
            if (new List<PosButton>() { VoidButton, HoldButton, ReplaceButton, RefundButton, CancelButton, DiscountButton, RetrieveRefundButton, DrawerButton }.Any(b => b != null && b._isAuthDialogVisible) ||
                hasFocus || ShowOptions || ShowPriceCheckDialog || ShowCalculatorDialog || ShowKeyboard || ShowDiscountModal || ShowHoldedInvoices || ShowReplacementInvoices ||
                ShowProductAuthDialog || ShowIssuedPerformaInvoices || ProductSearchHasFocus || LineIsSelected || ShowCommentsDialog || ShowpriceChangeDialog ||
                ShowNewPaymentDialogue || ShowCustomerDialogBox || ShowCustomServiceDialog)
                return;
            // hasFocus is set before the JavaScript call so another call during the await does not
            // focus again; errors from the call are ignored.
            hasFocus = true;
            try
            {
                await jSRuntime.InvokeVoidAsync("Focus", "Barcode-line");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A null search becomes an empty string, and the product tags button shows only while
        /// there is search text.
        /// </summary>
        public void SearchProduct(string SearchString)
        {
            ProductName = SearchString ?? string.Empty;
            ShowProductTagsButton = !string.IsNullOrEmpty(SearchString);
        }

        /// <summary>
        /// Replaces the current invoice with a fresh one if it is missing or already past status 1,
        /// then asks the service for a payment for the credit note barcode and applies it through
        /// ReplaceClicked.
        /// </summary>
        public async void RetrievalConfirmed(string CreditNoteBarcode)
        {
            try
            {
                ShowReplacementInvoices = false;

                //when invoice is discarded it becomes == null
                if (PosInvoice == null || PosInvoice.StatusId > 1)
                {
                    PosInvoice = new();
                }
                // A fresh invoice still has Id 0, so the request then carries 0 as the invoice Id.
                var replaceReq = new ReplacementReqView()
                {
                    Barcode = CreditNoteBarcode,
                    Id = PosInvoice?.Id ?? 0,
                };
                var addedPayment = await PosInvoiceService.AddReplacedPayment(replaceReq);
                await ReplaceClicked(addedPayment);
                StateHasChanged();
            }
            catch (ApplicationException ex)
            {
                SetApplicationError(ex.Message);
            }
            catch (Exception ex)
            {
                await SetAndLogError(ex);
            }
        }
        #endregion
    }
}
