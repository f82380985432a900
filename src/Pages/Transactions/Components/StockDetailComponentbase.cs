/*
 * Drives a stock transaction screen that edits one GrnHeader and its StockDetails lines for GRNs,
 * delivery notes, purchase returns and sale returns, choosing rules by DocumentTypeId.
 * Initialization loads the dictionary, currencies, user locations and transaction policies, then
 * builds a blank header or loads a saved one, and CheckDocumentStatus turns the loaded status into
 * edit flags. Product lines are filled through AutoFill, which looks up the typed code, prices the
 * line through SetPrice and the stock summary, applies tax and reference data, and recalculates
 * totals with CalculateValues and CalculateTaxAmount. Saving, posting, unposting, finalizing and
 * deleting go through GrnService and then reload the header from the server. The flags isNew,
 * IsApproved, IsChangesHappend, EnableHeaderEdit and EnableDetailsEdit are shared by the Check*
 * methods that decide which buttons the page shows.
 */
using SoldaRa.Shared.Extensions;
using SoldaRa.Shared.Helpers;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Partners;
using GaldaTra.Common.ViewModels.Products;
using ChangeArgs = Syncfusion.Blazor.Buttons.ChangeArgs<bool?>;
using SoldaRa.Shared.ViewModels;
using System;
using GaldaTra.Blazor.Shared.Services;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;
using BeforeBatchSaveArgs = Syncfusion.Blazor.Grids.BeforeBatchSaveArgs<GaldaTra.Common.ViewModels.Documents.GrnDetail>;
using SoldaRa.Application.Shared.Custom_Exceptions;
using SoldaRa.Shared.SharedClasses;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Pages.Products.CreateProducts;
using GaldaTra.Common.Components.Utilities;

//This is a base used by all transactions including DLs, GRNs, PurchaseReturns ,SaleReturn
namespace GaldaTra.Common.Pages.Transactions.Components
{
    /// <summary>
    /// Page base bound to GrnHeader and GrnDetail; members such as DetailsGrid, Perms, currencies,
    /// CurrencyRate, ChoosenCurrency, ChoosenLocation and the policy flags come from
    /// CommonTransactionFunctions and are read and written here.
    /// </summary>
    public class StockDetailComponentbase : CommonTransactionFunctions<GrnHeader, GrnDetail>
    {
        /// <summary>
        /// Zero puts the page in new-document mode in OnInitializedAsync; any other value is loaded
        /// through GrnService.getSingleGrnHeader.
        /// </summary>
        [Parameter]
        public int DocumentId { get; set; }
        /// <summary>
        /// Reference number of a source document to copy from; RetrieveStockHeader does nothing
        /// while it is null.
        /// </summary>
        [Parameter]
        public string RetrieveReferenceNumber { get; set; }

        [Inject]
        public GaldaTra.Common.Services.DictionaryService DictionarySrv { get; set; }
        [Inject]
        public GaldaTra.Common.Services.General.CurrencyService CurrencyService { get; set; }
        [Inject]
        public GaldaTra.Common.Services.Documents.GrnService GrnService { get; set; }
        [Inject]
        public UserLocationAccessService UserLocationAccessService { get; set; }
        [Inject]
        public HttpClientHelper httpClientHelper { get; set; }
        [Inject]
        SharedAuthService SharedAuthService { get; set; }



        #region PROPERTIES
            /// <summary>
            /// Screen translations loaded once at initialization; TranslateTxt falls back to the
            /// key itself when a text has no entry.
            /// </summary>
            public Dictionary<string, string> PODictionary { get; set; } = new(); 
            /// <summary>
            /// The document being edited; it is replaced wholesale after every save, reload,
            /// retrieval or server-side header change, so never keep a reference to an old
            /// instance.
            /// </summary>
            public GrnHeader Header { get; set; } = new GrnHeader();
             
            /// <summary>
            /// The source document a return was built from; CheckDetailInReference and
            /// ValidateInsertedDetails read its lines and quantities to limit what can be returned.
            /// </summary>
            public GrnHeader ReferencedHeader { get; set; } = new GrnHeader();
            /// <summary>
            /// The company's main currency, or the first currency when the active company's
            /// currency is not in the list.
            /// </summary>
            public Currencies UserCurrency { get; set; } = new Currencies();
            /// <summary>
            /// The line that the product search modal, the new-code callback and row selection
            /// write back into, so SaveSearchedProduct and NewProductCode must only run after this
            /// has been set.
            /// </summary>
            public GrnDetail PODetailToEdit { get; set; } = new GrnDetail();
            public List<Currencies> PartnerCurrencies { get; set; } = new List<Currencies>();
            public SfTooltip ActionTooltip { get; set; } = new SfTooltip();
            //These properties are used to auto export orders of the chosen products in the grid
            public ProductExcel productExcelParameters { get; set; } = new ProductExcel();


            //Determine remaining controls to show according to page mode (if new mode or edit mode)
            public bool RenderPage { get; set; } = false;
            /// <summary>
            /// True until the first successful save; it changes the meaning of the permission
            /// checks (ADD versus EDIT) and routes SaveBatchHandler to create rather than update.
            /// </summary>
            public bool isNew { get; set; }
            /// <summary>
            /// Set by CheckDocumentStatus for locked statuses and by posting or auto-posting; while
            /// true the page is read-only.
            /// </summary>
            public bool IsApproved { get; set; } = false;
            /// <summary>
            /// Marks unsaved edits; while set, post, unpost, finalize, delete and return buttons
            /// stay hidden so those actions never run on an unsaved header.
            /// </summary>
            public bool IsChangesHappend { get; set; }

            /// <summary>
            /// Backing flag that is combined with the state flags in the getter, so the button
            /// hides whenever the document is new, approved or changed regardless of what was last
            /// assigned.
            /// </summary>
            private bool _hideEditButton = false;
            public bool HideEditButton
            {
                // Example: after a line edit IsChangesHappend is true, so the getter returns true
                // even if _hideEditButton is false.
                get => _hideEditButton || IsApproved || isNew || IsChangesHappend;
                set
                {
                    // Asking to hide while any locking state holds just stores true; otherwise the
                    // assigned value is stored as is.
                    if (value == true && (IsApproved || isNew || IsChangesHappend))
                    {
                        _hideEditButton  = true;
                    }
                    else
                    {
                        _hideEditButton = value;
                    }

                    //that means the document can be edited now
                    if(!_hideEditButton)
                    {
                        // Clearing the flag also switches both edit modes off, so EndEdit leaves
                        // the page read-only; OnEditClicked enables editing before assigning true,
                        // which keeps the modes on.
                        EnableDetailsEdit = false;
                        EnableHeaderEdit = false;
                    }

                }
            }
            public bool ShowSaveButton 
            {
                get
                {
                    // The save button appears exactly while the edit button is hidden, except for
                    // approved documents that cannot be saved.
                    return HideEditButton && !IsApproved;
                }
            }


            /// <summary>
            /// Header controls are editable only while this is true; new documents start with it
            /// set, and CheckDocumentStatus clears it for locked statuses or missing permissions.
            /// </summary>
            public bool EnableHeaderEdit { get; set; } = false;
            /// <summary>
            /// Gates line editing, F9 product search, price editing and row deletion.
            /// </summary>
            public bool EnableDetailsEdit { get; set; } = false;

                
            public bool ShowLoader { get; set; } 
            public bool ShowReturns { get; set; }

        #endregion

        #region Rendering controls
        /// <summary>
        /// Called from DetailInfoChanged after every line recalculation, so any value change hides
        /// the action buttons until saving.
        /// </summary>
        public void ChangeHappened()
        {
            IsChangesHappend = true;
        }

        public bool ShowRightButtons()
        {
            // The right-hand buttons show only when neither header nor details are in edit mode.
            if(!EnableDetailsEdit && !EnableHeaderEdit) 
                return true; 
            return false;
        }
        public bool CheckShowPost()
        { 
            // Posting needs a saved, unchanged, not yet approved document and the POST permission.
            if(!IsApproved)
            {
                if(!isNew && !IsChangesHappend)
                {
                    if (Perms.ContainsKey("POST")) { return true; }
                }
            }
            return false;
        }
        public bool CheckShowUnPost()
        {
            // Status 8 is the value Post() writes; unposting also needs an approved, saved,
            // unchanged document and the UnPost permission key.
            if(Header.DocumentStatusId == 8)
            {
                if (IsApproved)
                {
                    if (!isNew && !IsChangesHappend)
                    {
                        if (Perms.ContainsKey("UnPost")) { return true; }
                    }
                }
            }
            return false;
        }
        public bool CheckMakeInvoice()
        {
            // Only delivery notes and GRNs can be finalized, matching the list FinalizeDocument
            // accepts.
            if (!IsDLNorGRN())
                return false;
            if (Header.DocumentStatusId == 8)
            {
                if (IsApproved)
                {
                    if (!isNew && !IsChangesHappend)
                    {
                        if (Perms.ContainsKey("FINALIZE")) { return true; }
                    }
                }
            }
            return false;
        }
        public bool IsDLNorGRN()
        {
            var Types = new List<byte>
            {
                DocumentTypes.DeliveryNote,
                DocumentTypes.GRN
            };
            // Compares against the header's own type, not the page's DocumentTypeId.
            if (Types.Contains(Header.DocumentTypeId))
                return true;
            return false;
        }

        public bool CheckShowDelete()
        {
            // Deletion is offered only for saved, unchanged documents still at status 1, the
            // status newly retrieved documents and failed posts are set to.
            if (Perms.ContainsKey("DELETE"))
                if (!IsChangesHappend)
                    if (Header.DocumentStatusId == 1)
                        if (!isNew)
                        {
                            return true;
                        }
            return false;
        }

        public bool CheckShowPurchaseReturn()
        {
            if (Header.DocumentStatusId == 8)
            {
                if (IsApproved)
                {
                    if (!isNew && !IsChangesHappend)
                    {
                        // A purchase return can only be started from a GRN in the same posted,
                        // approved and unchanged state.
                        if (Header.DocumentTypeId == DocumentTypes.GRN)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public bool CheckShowSalesReturn()
        {
            if (Header.DocumentStatusId == 8)
            {
                if (IsApproved)
                {
                    if (!isNew && !IsChangesHappend)
                    {
                        // A sale return can only be started from a delivery note in that same
                        // state.
                        if (Header.DocumentTypeId == DocumentTypes.DeliveryNote)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool CheckShowDuplicate()
        {
            // Return documents cannot be duplicated because their lines depend on a referenced
            // document.
            if (Perms.ContainsKey("ADD"))
            {
                if (!IsReturnDocument())
                {

                    return true;
                }
            }

            return false;
        }

        public bool CheckEnableHeaderEdit()
        {
            // A document built from a reference never allows header edits, whatever the edit flags
            // say.
            if (!Header.DocumentRefNumber.IsNullOrEmpty())
                return false;
            if (!EnableHeaderEdit)
                return false;

            if (IsApproved)
                return false;

            return true;
        }
        public bool AllowDeleteSelectedRows()
        {
            // Null-conditional access means this returns false before the grid has rendered.
            if (DetailsGrid?.SelectedRecords.Count > 0)
            {
                if(EnableDetailsEdit == true)
                {
                    return true;
                }
            }


            return false;
        }

        public string GetQtyColumnTitle()
        {
            // Keyed on the page's document type; the same title is reused in the quantity
            // validation messages of ValidateInsertedDetails.
            switch (DocumentTypeId)
            {
                case DocumentTypes.GRN:
                    return "Received Qty";
                case DocumentTypes.PurchaseReturn:
                case DocumentTypes.SaleReturnFromPos:
                    return "Returned Qty";
                case DocumentTypes.DeliveryNote:
                    return "Outgoing Qty";
                default:
                    return "Qty";
            }
        }

        public void PartnerIsSelected(bool arg)
        {
            // Line editing follows partner selection: choosing a partner enables it, clearing one
            // disables it.
            EnableDetailsEdit = arg;
        }

        public string TranslateTxt(string Txt)
        {
            return PODictionary.GetValueOrDefault(Txt, Txt);
        }

        #endregion

        #region References Stuff

        public IEnumerable<GrnHeader> HeadersUseReference { get; set; }

        /// <summary>
        /// Filled by SetDiscountPercentageFromAmount for display of the header discount as a
        /// percentage.
        /// </summary>
        public double? DiscountPercentageFromAmount { get; set; }

        #endregion

        #region Child component References

        public SearchProductComponent SearchModal { get; set; }
        public ExpiryProductBarcodeSelect ExpiryProductBarcodeSelect { get; set; }
        public CreateProductDialog CreateProductDialogRef { get; set; }
        public PrintReport PrintReportComp { get; set; }


        #endregion

        #region Open Dialogs
        public void OpenReferencedTransactionDialog()
        {
            // Opens the source document of a return using the id and type held in
            // ReferencedHeader.
            OpenEntryModal(ReferencedHeader.Id, ReferencedHeader.DocumentTypeId);
        }

        public async Task OpenAddNewProductDialog()
        {
            // Sale documents (delivery notes and sale returns) show price fields in the
            // new-product dialog; purchase-side documents do not.
            bool ShowPriceFields = DocumentTypeId == DocumentTypes.DeliveryNote || DocumentTypeId == DocumentTypes.SaleReturnFromPos;
            await CreateProductDialogRef.OpenDialogFromTransactions(Header.SupplierId, ShowPriceFields);
        }
        #endregion
        protected override async Task OnInitializedAsync()
        {
            try
            {
                ShowLoader = true;
                // The dictionary is awaited first so later messages can be translated; the
                // currency, location and policy requests after it run concurrently.
                PODictionary = await DictionarySrv.GetScreenDictionaryAsync(4);
                var TaskToReturnCurrencies = CurrencyService.GetCurrencies();
                var LocationsTask = UserLocationAccessService.GetUserLocations(isInventoryOnly: false);
                var PoliciesTask = GetPolicies();


                var CurrenciesFromDB = await TaskToReturnCurrencies;
                currencies = CurrenciesFromDB.ToList();
                PartnerCurrencies = currencies.ToList();
                await SharedAuthService.GetActiveUserCompany();
                // If the company's main currency id is not found, the first currency is used; an
                // empty currency list would make First() throw.
                UserCurrency = currencies.FirstOrDefault(x => x.Id == (SharedAuthService?.ActiveCompany.MainCurrencyId)) ?? currencies.First();
                UserLocations = (await LocationsTask).ToList();

                // New mode: the header is built from the user's currency, the default location (or
                // the first one) and a price method chosen by document side.
                if (DocumentId == 0)
                {
                    isNew = true;
                    EnableHeaderEdit = true;
                    SetChoosenCurrency(UserCurrency.Id);
                    ChoosenLocation = UserLocations.FirstOrDefault(x => x.IsDefault) ?? UserLocations.First();

                    Header = new GrnHeader()
                    {
                        DocumentDate = DateTime.Now,
                        CurrencyId = ChoosenCurrency.Id,
                        DocumentTypeId = DocumentTypeId,
                        DocumentTypeName = DocumentTypes.DocumentName(DocumentTypeId),
                        TargetLocationId = ChoosenLocation.LocationId,
                        PriceRetrieveMethodId = IsSaleDocument() ? (byte)PriceRetrieveMethodsList.RetailPrice : (byte)PriceRetrieveMethodsList.CompanyAverageCostPrice,
                    };
                    // A reference number passed to a new page triggers an immediate retrieval of
                    // the source document.
                    if (!RetrieveReferenceNumber.IsNullOrEmpty())
                    {
                        await RetrieveFromReference();
                    }
                }
                else
                {
                    // Existing document: the currency and location are taken from the saved
                    // header, and each line gets the current currency rate before its values are
                    // recalculated.
                    Header = await GrnService.getSingleGrnHeader(DocumentId);
                    SetChoosenCurrency(Header.CurrencyId);
                    SetChoosenLocation(Header.TargetLocationId);
                    // Checks the page's document type against the loaded header's type; the
                    // handling lives in the base class.
                    CheckPageDocTypeAndEntryDocType(Header.DocumentTypeId);
                    Header.StockDetails.ForEach(x =>
                    {
                        x.CurrencyRate = CurrencyRate;
                        CalculateValues(x);
                    });
                }
                // For return documents tied to a source, the source header is loaded so reference
                // checks have data to compare against.
                if (Header.DocumentRefNumber != null)
                {
                    if (DocumentTypeId == DocumentTypes.PurchaseReturn || DocumentTypeId == DocumentTypes.SaleReturnFromPos)
                    {
                        RetrieveReferenceNumber = Header.ReferenceNumber;
                        ReferencedHeader = await GrnService.getGrnByRefNumber(Header.DocumentRefNumber);
                    }
                }

                // Format strings depend on decimal places, e.g. a currency with 3 decimal places
                // gets the format for 3 digits; the chosen currency and the user currency can
                // differ.
                NumberFormatString = GetFormatString(ChoosenCurrency.DecimalPlaces);
                UserCurrencyFormat = GetFormatString(UserCurrency.DecimalPlaces);

                // Policies must be loaded before rendering because return, negative-stock, expiry
                // and auto-post rules all read them.
                await PoliciesTask;
                CheckDocumentStatus();

                RenderPage = true;
                ShowLoader = false;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Reads four transaction policies from the transaction policy group; any missing group or
        /// policy makes that flag false.
        /// </summary>
        public async Task GetPolicies()
        {
            var allPolicies = await PolicyService.GetAllPolicies();
            var policyGroup = allPolicies.FirstOrDefault(f => f.Id == PolicyGroups.TransactionPolicies);
            AllowReturnsWithoutReference = policyGroup?.Policies?.FirstOrDefault(p => p.Id == TransactionPolicies.AllowReturnWithoutReference)?.PolicyValue ?? false;
            AllowNegativeStock = policyGroup?.Policies?.FirstOrDefault(p => p.Id == TransactionPolicies.AllowNegativeStock)?.PolicyValue ?? false;
            AllowSellingExpiredProducts = policyGroup?.Policies?.FirstOrDefault(p => p.Id == TransactionPolicies.AllowSellingExpiredProducts)?.PolicyValue ?? false;
            AutoPostWhenSaving = policyGroup?.Policies?.FirstOrDefault(p => p.Id == TransactionPolicies.AutoPostTransactionsFromScreen)?.PolicyValue ?? false;
        }

        #region Navigation and Entry Retrieve
        public bool IsRetrieveAllProducts { get; set; } = false;
        /// <summary>
        /// A new return document shows an empty page until a source is retrieved, unless the policy
        /// allows returns without a reference.
        /// </summary>
        public bool IsShowEmptyPage()
        {
            if (IsReturnDocument())
                if (isNew)
                    if (!ReturnRetrieved && !AllowReturnsWithoutReference)
                    {
                        return true;
                    }
            return false;
        }
        /// <summary>
        /// Set only after a retrieval succeeds; warning paths in RetrieveStockHeader return before
        /// it is set, so the empty page stays.
        /// </summary>
        public bool ReturnRetrieved { get; set; } = false;
        public async Task RetrieveFromReference()
        {
            // Only return documents can copy from a reference; other types just get an
            // informational toast.
            if (Header.DocumentTypeId == DocumentTypes.PurchaseReturn || Header.DocumentTypeId == DocumentTypes.SaleReturnFromPos)
            {
                await RetrieveStockHeader();
            }
            else
            {
                _ToastService.ShowInfo(TranslateTxt("Cannot be retrieved"));
            }
        }
        /// <summary>
        /// Replaces the reference number before retrieving, so a new source can be loaded into the
        /// same page.
        /// </summary>
        public async Task ReRetrieveData(string refNumber)
        {
            RetrieveReferenceNumber = refNumber;
            await RetrieveFromReference();
        }
        public async Task RetrieveButtonClicked()
        {
            await RetrieveFromReference();
            if (DetailsGrid != null)
                await DetailsGrid.Refresh();
        }
        public async Task RetrieveStockHeader()
        {
            // A source is accepted only if it exists, sits at a location the user can access, and
            // has Approved status.
            if (RetrieveReferenceNumber != null)
            {
                try
                {
                    var res = await GrnService.getGrnByRefNumber(RetrieveReferenceNumber);
                    if (res == null || !UserLocations.Any(x => x.LocationId == res.TargetLocationId) || res.DocumentStatusId != DocumentStatuss.Approved)
                    {
                        _ToastService.ShowWarning(TranslateTxt("Cannot find document"));
                        return;
                    }
                    // Sale returns must come from delivery notes and purchase returns from GRNs; a
                    // mismatch gets the same warning as a missing document.
                    if (DocumentTypeId == DocumentTypes.SaleReturnFromPos && res.DocumentTypeId != DocumentTypes.DeliveryNote)
                    {
                        _ToastService.ShowWarning(TranslateTxt("Cannot find document"));
                        return;
                    }
                    if (DocumentTypeId == DocumentTypes.PurchaseReturn && res.DocumentTypeId != DocumentTypes.GRN)
                    {
                        _ToastService.ShowWarning(TranslateTxt("Cannot find document"));
                        return;
                    }
                    // Sale return lines are made positive, e.g. a stored quantity of -3 becomes 3,
                    // going through decimal for Math.Abs.
                    if(Header.DocumentTypeId == DocumentTypes.SaleReturnFromPos)
                        res.StockDetails.ForEach(x => x.Qty = (double)Math.Abs((decimal)x.Qty));
                    // Header and ReferencedHeader each come from their own GetClone call so
                    // editing the new document does not change the reference data.
                    this.Header = res.GetClone();
                    this.ReferencedHeader = res.GetClone();
                    var curr = currencies.First(x => x.Id == res.CurrencyId);
                    // The currency is applied before the header fields are reset, which also
                    // copies its rate to every cloned line.
                    ChangeInCurrency(curr);
                    // Resetting id, type, date, status and reference number turns the clone into a
                    // new unsaved document linked to its source through DocumentRefNumber.
                    Header.Id = 0;
                    Header.DocumentTypeId = DocumentTypeId;

                    Header.DocumentDate = DateTime.Now;
                    Header.DocumentStatusId = 1;
                    Header.DocumentRefNumber = res.ReferenceNumber;
                    Header.PriceRetrieveMethodId = 4;
                    Header.VoucherRefId = null;
                    Header.AdditionalCosts = null;

                    Header.ReferenceNumber = string.Empty;
                    _ToastService.ShowSuccess(TranslateTxt("Document retrieved successfully"));
                    IsChangesHappend = true;
                    // Retrieving all products leaves the lines read-only; otherwise the user edits
                    // the retrieved lines.
                    EnableDetailsEdit = !IsRetrieveAllProducts;
                    if (IsRetrieveAllProducts)
                    {
                        // Zeroed ids make the lines save as new records, and OrderedQty keeps each
                        // source quantity as the ceiling that ValidateInsertedDetails enforces.
                        Header.StockDetails.ForEach(x => x.Id = 0);
                        if(Header.StockServiceDetails != null)
                            Header.StockServiceDetails.ForEach(x => x.Id = 0);
                        Header.StockDetails.ForEach(x => { x.OrderedQty = x.Qty; CalculateValues(x); });
                    }
                    else
                    {
                        // When picking lines manually, return documents still keep the source
                        // lines with the same reset; other types start with no lines and no
                        // service lines.
                        if (Header.DocumentTypeId == DocumentTypes.SaleReturnFromPos || Header.DocumentTypeId == DocumentTypes.PurchaseReturn)
                            Header.StockDetails.ForEach(x => { x.Id = 0; x.OrderedQty = x.Qty; CalculateValues(x); });
                        else
                            Header.StockDetails.Clear();
                        if(Header.StockServiceDetails != null)
                            Header.StockServiceDetails.Clear();    
                    }

                    if (DetailsGrid != null)
                        await DetailsGrid.Refresh();
                }
                catch (Exception)
                {
                    throw;
                }
                ReturnRetrieved = true;
            }
            else
            {
                return;
            }
        }

        #endregion

        #region Handlers
        public void CheckDocumentStatus() 
        {
            // Approved, 21, Finalized and Invoiced statuses all lock the document; the method
            // returns early so no permission warning is shown for them.
            if (Header.DocumentStatusId == DocumentStatuss.Approved ||
                Header.DocumentStatusId == 21 ||
                Header.DocumentStatusId == DocumentStatuss.Finalized ||
                Header.DocumentStatusId == DocumentStatuss.Invoiced)
            {
                EnableHeaderEdit = false;
                EnableDetailsEdit = false;
                IsApproved = true;
                return;
            }
            IsApproved = false;
            if (!isNew)
            {
                // An empty permission map skips the check; otherwise saved documents need EDIT and
                // new ones need ADD to stay editable.
                if (Perms.Count!=0 && !Perms.ContainsKey("EDIT"))
                {
                    EnableHeaderEdit = false;
                    EnableDetailsEdit = false;

                    _ToastService.ShowWarning(TranslateTxt("Note: you dont have edit privilege"));
                }
            }
            else
            {
                if (Perms.Count != 0 && !Perms.ContainsKey("ADD"))
                {
                    EnableHeaderEdit = false;
                    EnableDetailsEdit = false;

                    _ToastService.ShowWarning(TranslateTxt("Note: you dont have add privilege"));
                }

            }
        }

        public bool EnablePriceEdit()
        {
            // Prices are editable only in detail-edit mode, and for documents tied to a reference
            // never; return documents also need the returns-without-reference policy.
            if (!EnableDetailsEdit)
                return false;
            if (DocumentTypeId == DocumentTypes.PurchaseReturn || DocumentTypeId == DocumentTypes.SaleReturnFromPos)
            {
                if (!AllowReturnsWithoutReference)
                    return false;
            }
            if (!Header.DocumentRefNumber.IsNullOrEmpty())
                return false;
            return true;
        }

        public bool IsSaleDocument()
        {
            // Sale-side types price lines from Price; all other types use UnitCost, which
            // CalculateValues, AmountChanged and validation follow.
            return DocumentTypeId == DocumentTypes.DeliveryNote || DocumentTypeId == DocumentTypes.SaleReturnFromPos;
        }
        public bool IsReturnDocument()
        {
            return DocumentTypeId == DocumentTypes.PurchaseReturn || DocumentTypeId == DocumentTypes.SaleReturnFromPos;
        }

        public void OnEditClicked()
        {
            // Edit modes are enabled before HideEditButton is assigned true, because assigning
            // false there would switch them back off.
            EnableDetailsEdit = true;
            EnableHeaderEdit = true;
            HideEditButton = true;
            StateHasChanged();
        }

        public async Task Discard()
        {
            // Discarding a new document rebuilds the same blank header as initialization; a saved
            // one is reloaded from the server and recalculated with the current rate.
            if (isNew)
            {
                this.EnableHeaderEdit = true;
                IsChangesHappend = false;
                SetChoosenCurrency(UserCurrency.Id);
                ChoosenLocation = UserLocations.FirstOrDefault(x => x.IsDefault) ?? UserLocations.First();
                this.Header = new GrnHeader()
                {
                    DocumentDate = DateTime.Now,
                    CurrencyId = this.ChoosenCurrency.Id,
                    DocumentTypeId = this.DocumentTypeId,
                    DocumentTypeName = DocumentTypes.DocumentName(DocumentTypeId),
                    TargetLocationId = ChoosenLocation.LocationId,
                    PriceRetrieveMethodId = this.IsSaleDocument() ? (byte)PriceRetrieveMethodsList.RetailPrice : (byte)PriceRetrieveMethodsList.CompanyAverageCostPrice,
                };
            }
            else
            {
                this.Header = await GrnService.getSingleGrnHeader(Header.Id);
                Header.StockDetails.ForEach(x => { x.CurrencyRate = CurrencyRate; CalculateValues(x); });
                IsChangesHappend = false;
                EndEdit();
            }
        }

        /// <summary>
        /// Runs header and line checks, commits grid edits, creates or updates the document
        /// (auto-posting when the policy says so), reloads the saved header and leaves edit mode;
        /// it returns false on any failed check or service error.
        /// </summary>
        public async Task<bool> SaveBatchHandler(string SuccessMsg = "", bool Postonly = false)
        {
            if (Header.DocumentDate == null)
            {
                _ToastService.ShowWarning(TranslateTxt("Please choose date"));
                return false;
            }
            // An empty document or any line without a product code stops the save, naming the
            // first such line when there is one.
            if (Header.StockDetails.Any(x => x.ProductCode.IsNullOrEmpty()) || Header.StockDetails.Count == 0)
            {
                var firstEmptyDetail = Header.StockDetails.FirstOrDefault(p => p.ProductCode.IsNullOrEmpty());
                if (firstEmptyDetail != null)
                {
                    var msg = $"Please check ([{TranslateTxt("Product")}]) at row: [{firstEmptyDetail.LineNumber}]";
                    _ToastService.ShowWarning(PODictionary.ReplaceAndTranslateTxt2(msg));
                    return false;
                }
                else
                {
                    _ToastService.ShowWarning(TranslateTxt("Please add products"));
                    return false;
                }
            }

            // Duplicates and line validation run before the grid edits are committed; both call
            // EndEditAsync themselves first.
            if (await HasDuplicates())
                return false;

            if (!await ValidateInsertedDetails())
            {
                return false;
            }

            try
            {
                await DetailsGrid.EndEditAsync();
                await DetailsGrid.CloseEditAsync();
            }
            catch (Exception)
            {
                throw;
            }

            try
            {
                if (isNew)
                {
                    // New documents with auto-post enabled are saved and posted in one call and
                    // become approved at once.
                    if (AutoPostWhenSaving)
                    {
                        var HeadTohMack = await GrnService.SaveAndPost(Header);
                        var serverReturnHeader = await GrnService.getSingleGrnHeader(HeadTohMack.Id);
                        Header = serverReturnHeader;
                        IsApproved = true;

                    }
                    else
                    {
                        var grnid = await GrnService.CreateGrnHeader(Header);
                        var serverReturnHeader = await GrnService.getSingleGrnHeader(grnid.Id);
                        Header = serverReturnHeader;
                    }
                    // Without EDIT permission the freshly created document is locked just as an
                    // approved one would be.
                    if (!Perms.ContainsKey("EDIT"))
                    {
                        EnableHeaderEdit = false;
                        EnableDetailsEdit = false;
                        IsApproved = true;
                        _ToastService.ShowWarning(TranslateTxt("Note: you dont have edit privilege"));
                    }
                    isNew = false;
                    // Passes the new id to the base class once the document exists on the server.
                    AfterAddNewEntry(Header.Id);
                    StateHasChanged();
                }
                else
                {
                    // Post() passes Postonly so this branch is skipped and the status it set goes
                    // through the plain update call.
                    if(AutoPostWhenSaving && !Postonly)
                    {
                        await GrnService.SaveAndPost(Header);
                        var serverReturnHeader = await GrnService.getSingleGrnHeader(Header.Id);
                        Header = serverReturnHeader;
                        EnableHeaderEdit = false;
                        IsApproved = true;
                    }
                    else
                    {
                        await GrnService.UpdateGrnHeaderAndDetails(Header);
                        var serverReturnHeader = await GrnService.getSingleGrnHeader(Header.Id);
                        Header = serverReturnHeader;
                    }


                }

            }
            catch (Exception)
            {
                // Any service failure returns false without a toast here; Post() relies on this to
                // restore the status.
                return false;
            }

            _ToastService.ShowSuccess(SuccessMsg.IsNullOrEmpty() ? TranslateTxt("Document Saved") : SuccessMsg);

            await DetailsGrid.CloseEditAsync();

            // The reloaded lines need the current rate and recalculated values because the server
            // copy does not carry them as shown on screen.
            Header.StockDetails.ForEach(x => { x.CurrencyRate = CurrencyRate; CalculateValues(x); });
            IsChangesHappend = false;
            EndEdit();
            return true;
        }
        private void EndEdit()
        {
            EnableDetailsEdit = false;
            HideEditButton = false;
            StateHasChanged();
        }

        public async Task Post()
        {
            // Status 8 and the posting date are set before saving so the update carries them; on
            // failure the status goes back to 1.
            Header.DocumentStatusId = 8;
            Header.PostingDate = DateTime.Now;
            if (await SaveBatchHandler(TranslateTxt("Document Posted"), true))
            {
                EnableDetailsEdit = false;
                EnableHeaderEdit = false;
                IsApproved = true;

                StateHasChanged();
            }
            else
            {
                Header.DocumentStatusId = 1;
                StateHasChanged();
            }


            // Report templates are reloaded after posting, and after finalizing below, since the
            // status has changed.
            if (PrintReportComp != null)
                await PrintReportComp.GetTemplates();
        }

        public async Task FinalizeDocument()
        {
            if (
            !new List<byte>
                {
                    SoldaRa.Shared.Helpers.DocumentTypes.DeliveryNote,
                    SoldaRa.Shared.Helpers.DocumentTypes.GRN
                }.Contains(Header.DocumentTypeId)
             )
                return;

            // Delivery notes move to Finalized and GRNs to Invoiced; the new status is set locally
            // without reloading the header.
            byte Status = SoldaRa.Shared.Helpers.DocumentStatuss.Finalized;
            if (Header.DocumentTypeId == SoldaRa.Shared.Helpers.DocumentTypes.GRN)
            {
                Status = SoldaRa.Shared.Helpers.DocumentStatuss.Invoiced;
            }
            await GrnService.UpdateHeaderStatus(Header.Id, Status);
            Header.DocumentStatusId = Status;

            if (PrintReportComp != null)
                await PrintReportComp.GetTemplates();
        }


        public async Task UnPost()
        {
            try
            {
                // On success the reloaded header replaces the local one and the page leaves
                // approved mode; failures are absorbed and leave the page unchanged.
                await GrnService.UnPostStockHeader(Header);
                var serverReturnHeader = await GrnService.getSingleGrnHeader(Header.Id);
                Header = serverReturnHeader;
                IsApproved = false;
                StateHasChanged();
            }
            catch (Exception)
            {
            }
        }

        public async Task DeleteHeader()
        {
            try
            {
                // After deleting, the header is reloaded using the DocumentId parameter and the
                // status rules are applied again.
                await GrnService.DeleteGrnHeader(Header.Id);

                this.Header = await GrnService.getSingleGrnHeader(DocumentId);
                CheckDocumentStatus();
            }
            catch (Exception)
            {
            }
        }

        public async Task DuplicateStockHeader()
        {

            // The server builds the copy; the page then treats it as a new, changed document with
            // lines editable.
            this.Header = await GrnService.DuplicateStockHeader(Header.Id);

            Header.StockDetails.ForEach(x => { x.CurrencyRate = CurrencyRate; CalculateValues(x); });
            RetrieveReferenceNumber = null;
            isNew = true;
            IsApproved= false;
            IsChangesHappend = true;
            EnableDetailsEdit = true;

        }


        public async Task ShowProductSearchModel(GrnDetail PODetail)
        {
            PODetailToEdit = PODetail;
            await SearchModal.ShowModal();
        }

        public async Task SaveSearchedProduct(ProductForSearch SelectedProduct)
        {
            // Writes the picked SKU into PODetailToEdit and reruns the normal lookup so the line
            // is filled the same way as typing the code.
            PODetailToEdit.ProductCode = SelectedProduct.Sku;
            await AutoFill(PODetailToEdit);
        }

        public async Task NewProductCode(string NewCode)
        {
            PODetailToEdit.ProductCode = NewCode;
            await AutoFill(PODetailToEdit);
        }

        public async Task NameChosen(string sku, int? productId, GrnDetail grnDetail)
        {
            // Picking the product already on the line does nothing, so its price and quantities
            // are not reset.
            if (productId == grnDetail.ProductId) // if nameit has the same product
                return;
            IsChangesHappend = true;
            grnDetail.ProductCode = sku;


            // An emptied name clears the whole line instead of searching.
            if (sku.IsNullOrEmpty())
            {
                grnDetail.ClearStockDetail();
            }
            else
                await AutoFill(grnDetail);
        }

        /// <summary>
        /// Looks the typed code up as a SKU, then as a product reference, then as a barcode,
        /// recording 1, 2 or 3 in ProductCodeTypeId for the lookup that ran last; then fills,
        /// prices and taxes the line. With changePrice false an existing positive cost and price
        /// are kept.
        /// </summary>
        public async Task AutoFill(GrnDetail PODetail, bool changePrice = true)
        {
            try
            {
                var orgProdCode = PODetail.ProductCode;
                var response = await httpClientHelper.Get<IEnumerable<ProductForSearch>>("api/Helper/SearchProduct?PoductSku=" + PODetail.ProductCode);

                PODetail.ProductCodeTypeId = 1;
                if (response.Count() == 0)
                {
                    response = await httpClientHelper.Get<IEnumerable<ProductForSearch>>("api/Helper/SearchProduct?productRefrence=" + PODetail.ProductCode);
                    PODetail.ProductCodeTypeId = 2;
                    if (response.Count() == 0)
                    {
                        response = await httpClientHelper.Get<IEnumerable<ProductForSearch>>("api/Helper/SearchProduct?barcode=" + PODetail.ProductCode);
                        PODetail.ProductCodeTypeId = 3;
                    }
                }

                // No match: the line is cleared, warned about, and the user is offered the
                // new-product dialog.
                if (response.Count() == 0)
                {
                    PODetail.ClearStockDetail();

                    _ToastService.ShowWarning(TranslateTxt("Cannot find Product"));
                   
                    _ConfirmationService.ShowConfirmation(async () => await OpenAddNewProductDialog(),
                        TranslateTxt("Do you want to add a new product?"), "", TranslateTxt("Yes"),TranslateTxt("No"));

                    await DetailsGrid.SetRowDataAsync(PODetail.TempKey, PODetail);
                }
                else if (response.Count() > 1)
                {
                    // Several matches: the search modal opens with those results so the user picks
                    // one, and SaveSearchedProduct later fills the line.
                    PODetailToEdit = PODetail;
                    await SearchModal.ShowModal();
                    SearchModal.ChangeProduct(response);

                    _ToastService.ShowWarning(TranslateTxt("More than one product found"));
                    await DetailsGrid.EndEditAsync();
                }
                else
                {
                    var product = response.First();
                    // A single match continues here; an exception from the active check or from
                    // the expiry check ends in the InventoryDetailException handler below, which
                    // clears the line.
                    ValidateProductIsActive(product);
                    if (Header.DocumentTypeId == SoldaRa.Shared.Helpers.DocumentTypes.GRN)
                    {
                        // On a GRN, a product with a reference for the header's supplier shows
                        // that reference as its code and is marked as supplier-linked.
                        var productReference = product.ProductSupplierReferences?.FirstOrDefault(x => x.SupplierId == Header.SupplierId);
                        if (productReference != null)
                        {
                            PODetail.ProductCode = productReference.ProductReference;
                            PODetail.ProductCodeTypeId = 2; // reference
                            PODetail.IsSupplierLinked = true;
                        }
                    }
                    if (product.Expires)
                    {
                        PODetail.ProductCode = CheckProductExpiryBarcode(product, orgProdCode??"");
                        PODetail.ProductCodeTypeId = 3; // barcode
                    }
                    PODetail.ProductId = product.Id;
                    PODetail.ProductName = product.ProductName;
                    PODetail.CurrencyRate = CurrencyRate;
                    PODetail.HasProduct = true;
                    PODetail.Products = product.ConvertToProductPO();
                    SetProductUnit(PODetail);

                    // Pricing runs before the reference check so that CheckDetailInReference can
                    // keep the stock quantity and average cost that SetPrice just loaded.
                    await SetPrice(PODetail, changePrice);

                    // Exempt documents carry no tax on the line; other tax types take the
                    // product's purchase or sale tax.
                    if (Header.TaxType == SoldaRa.Shared.Helpers.TaxTypesList.Exempt)
                    {
                        PODetail.TaxPercentage = null;
                        PODetail.TaxAmount = null;
                        PODetail.TaxId = null;
                    }
                    else
                    {
                        var tax = await GetProductTax(PODetail.ProductId);
                        PODetail.TaxPercentage = (double?)tax?.TaxPercentage;
                        PODetail.TaxId = tax?.Id;
                    }

                    PODetail = CheckDetailInReference(PODetail);
                    CheckStockQty(PODetail);

                    DetailInfoChanged(PODetail);

                    // The grid row is updated and edit committed before the slower stock-summary
                    // call, so the user sees the filled line first.
                    await DetailsGrid.SetRowDataAsync(PODetail.TempKey, PODetail);
                    await DetailsGrid.EndEditAsync();

                    var stockSummery = await GetStockSummary(PODetail.ProductId);

                    PODetail.LatestLandingCost = stockSummery?.LatestLandingCost ?? 0;

                    PODetailToEdit = PODetail;

                    StateHasChanged();

                    IsChangesHappend = true;
                    // Follow-up hook from the base class that runs last, after the line has been
                    // fully filled.
                    await AfterAutoFill(PODetail);

                }
            }
            catch (HttpRequestException)
            {
            }
            catch (InventoryDetailException ex)
            {
                // Validation exceptions wipe the line so a rejected product is never left
                // half-filled.
                PODetail.ClearStockDetail();
                _ToastService.ShowWarning(TranslateTxt(ex.Message));
            }
            catch (System.Exception ex)
            {
                _ToastService.ShowWarning(ex.Message ?? "");
            }
        }

        private string CheckProductExpiryBarcode(ProductForSearch productForSearch, string productBarcode)
        {
            // The barcode check applies only to expiring products on GRNs, delivery notes and
            // document types 53 and 54; other cases return the code unchanged.
            if (productForSearch.Expires && 
                (
                DocumentTypeId == DocumentTypes.GRN ||
                DocumentTypeId == DocumentTypes.DeliveryNote ||
                DocumentTypeId == 53 ||
                DocumentTypeId == 54
                ))
            {
                // The typed code must match a barcode of one of the product's units; a null
                // barcode list counts as empty.
                var foundBarcode = productForSearch.ProductUnits.SelectMany(x => x?.ProductBarcodes??new()).FirstOrDefault(x => x.Barcode == productBarcode);
                if (foundBarcode == null)
                {
                    // With no matching barcode the expiry picker opens and the exception stops
                    // AutoFill so the line is cleared until a barcode is chosen.
                    ExpiryProductBarcodeSelect.Open(productForSearch);
                    throw new InventoryDetailException("Please choose expiry date", "");
                }
                else
                {
                    if (!AllowSellingExpiredProducts)
                    {
                        // Unless the policy allows expired products, a barcode whose expiry date
                        // is before now is rejected.
                        if (foundBarcode?.ExpiryDate < DateTime.Now)
                        {
                            throw new InventoryDetailException("The product is past its expiration date", "");
                        }
                    }
                }
                return productBarcode;
            }
            else
            {
                return productBarcode;
            }
        }

        private void CheckStockQty(GrnDetail grnDetail)
        {
            // Only a warning; the blocking stock check for delivery notes happens in
            // ValidateInsertedDetails.
            if (IsOutGoing() && !AllowNegativeStock)
            {
                if (grnDetail.StockQuantity <= 0)
                {
                    _ToastService.ShowWarning(PODictionary.ReplaceAndTranslateTxt2($"There is no enough stock quantity at row: [{grnDetail.ProductName}]"));
                }
            }
        }

        private GrnDetail CheckDetailInReference(GrnDetail grnDetail)
        {
            try
            {
                // Documents without a reference, or lines without a product unit, are returned
                // unchanged.
                if (Header.DocumentRefNumber.IsNullOrEmpty())
                    return grnDetail;
                if (!grnDetail.ProductUnitId.HasValue)
                {
                    _ToastService.ShowWarning("unable to get product unit Id");
                    return grnDetail;
                }

                // The stock quantity and average cost from SetPrice are saved and put back after
                // copying, because the referenced line would otherwise overwrite them.
                var avgCost = grnDetail.AvgCost;
                var prodQty = grnDetail.StockQuantity;
                var refPrn = ReferencedHeader.GetReferenceDetail(grnDetail.ProductId, grnDetail.ProductUnitId.Value);
                grnDetail.CopyStockDetail(refPrn);
                // For returns the copied quantity becomes the line's ordered quantity, the ceiling
                // later checked in ValidateInsertedDetails.
                if (DocumentTypeId == DocumentTypes.PurchaseReturn || DocumentTypeId == DocumentTypes.SaleReturnFromPos)
                    grnDetail.OrderedQty = grnDetail.Qty;
                grnDetail.AvgCost = avgCost;
                grnDetail.StockQuantity = prodQty;

                return grnDetail;

            }
            catch (Exception ex)
            {
                // If no matching referenced line can be used, the error is shown and the line is
                // cleared.
                _ToastService.ShowWarning(TranslateTxt(ex.Message));
                grnDetail.ClearStockDetail();
                return grnDetail;
            }
        }

        private async Task<bool> ValidateInsertedDetails()
        {
            //Check any rows with value of zero

            foreach (GrnDetail row in Header.StockDetails)
            {
                // First pass: every line must have an active product, a code and a positive
                // quantity; the first failing line stops validation with its line number.
                if (row.Products?.Disabled ?? false)
                {
                    var msg = $"Product inactive at row: [{row.LineNumber}]";
                    _ToastService.ShowWarning(PODictionary.ReplaceAndTranslateTxt2(msg));
                    return false;
                }
                if (row.ProductCode.IsNullOrEmpty())
                {
                    var msg = $"Please check ([{TranslateTxt("Product Code")}]) at row: [{row.LineNumber}]";
                    _ToastService.ShowWarning(PODictionary.ReplaceAndTranslateTxt2(msg));
                    return false;
                }
                if (row.Qty <= 0)
                {
                    var msg = $"Please check ([{TranslateTxt(GetQtyColumnTitle())}]) at row: [{row.LineNumber}]";
                    _ToastService.ShowWarning(PODictionary.ReplaceAndTranslateTxt2(msg));
                    return false;
                }

            }
            await DetailsGrid.EndEditAsync();
            try
            {
                foreach (var insertedDetail in Header.StockDetails)
                {
                    // Sale lines need a positive price and a positive average cost; purchase-side
                    // lines need a positive unit cost.
                    if (IsSaleDocument())
                    {
                        if (insertedDetail.Price == null || insertedDetail.Price <= 0)
                            throw new InventoryDetailException(PODictionary.ReplaceAndTranslateTxt2($"Please check ([{TranslateTxt("Price")}]) at row: [{insertedDetail.LineNumber}]"), itemCode: "");

                        if (insertedDetail.AvgCost == null || insertedDetail.AvgCost <= 0)
                        {
                            _ToastService.ShowWarning($"{TranslateTxt("Cannot sell products with no cost")} {TranslateTxt("Check inserted values at line:")} {insertedDetail.LineNumber}");
                            return false;
                        }

                    }
                    else if (insertedDetail.UnitCost <= 0)
                    {
                        _ToastService.ShowWarning($"{TranslateTxt("Cost must be greater than zero")} {TranslateTxt("At line")} {insertedDetail.LineNumber}");
                        return false;
                    }

                    if (Header.DocumentTypeId == DocumentTypes.DeliveryNote)
                    {
                        if (!AllowNegativeStock)
                        {
                            // Without negative-stock permission, a delivery note fails when the
                            // document's quantity for the product from GetProductQty exceeds the
                            // line's stock quantity.
                            if (Header.GetProductQty(insertedDetail.ProductId) > insertedDetail.StockQuantity)
                            {
                                throw new InventoryDetailException(PODictionary.ReplaceAndTranslateTxt2($"There is no enough stock quantity at row: [{insertedDetail.LineNumber}]"), itemCode: "");
                            }
                        }
                    }

                    if (!Header.DocumentRefNumber.IsNullOrEmpty())
                    {
                        
                        // For referenced documents each line may not exceed its ordered quantity,
                        // e.g. a line with OrderedQty 5 and Qty 6 fails.
                        if (insertedDetail.OrderedQty != null)
                        {
                            if (insertedDetail.Qty > insertedDetail.OrderedQty)
                            {
                                _ToastService.ShowWarning($"{TranslateTxt("Returned qty > ordered qty at line:")} {insertedDetail.LineNumber}");
                                return false;
                            }
                        }

                        var ProductQty = Header.GetProductQty(insertedDetail.ProductId);
                        var RefProductQty = ReferencedHeader.GetProductQty(insertedDetail.ProductId);

                        // The product must appear in the referenced document, and the document's
                        // quantity for it must not exceed the referenced quantity, e.g. referenced
                        // 10 against 12 entered fails.
                        if (RefProductQty == 0 || RefProductQty == null)
                        {
                            _ToastService.ShowWarning(TranslateTxt("The product is not exist in the referenced document") + " " + TranslateTxt("At line")+ " (" + insertedDetail.LineNumber + ")." );
                            return false;
                        }
                        if (RefProductQty < ProductQty)
                        {
                            _ToastService.ShowWarning(TranslateTxt("Qty is larger than the referenced document")+" "+TranslateTxt("At line") + " (" + insertedDetail.LineNumber + ").");
                            return false;
                        }
                    }
                }
            }
            catch (InventoryDetailException ex)
            {
                // Validation exceptions become warnings and a false result; any other exception
                // propagates to the caller.
                _ToastService.ShowWarning(ex.Message);
                return false;
            }
            catch (Exception)
            {
                throw;
            }

            return true;
        }

        private async Task<bool> HasDuplicates()
        {
            await DetailsGrid.EndEditAsync();
            var gDetails = Header.StockDetails.GroupBy(c => (c.ProductId, c.UnitOfMeasuresId, c.ProductUnitId))
                      .Where(g => g.Skip(1).Any())
                      .SelectMany(c => c)
                      .ToList();
            if (gDetails.Count > 0)
            {
                var strList = string.Join(",", gDetails.Select(x => x.LineNumber));
                _ToastService.ShowWarning(TranslateTxt("A product cannot have more than one entry with the same product unit. Please review lines")+" : "+ strList);
                return true;
            }
            return false;
        }

        public async Task AddNewDetail()
        {
            await AddNewDetailToGrid();
        }

        public async Task DeleteSelectedRecords()
        {
            var Details = await DetailsGrid.GetSelectedRecordsAsync();
            // Rows are removed from the header's list, which is the grid's data, and the grid is
            // then refreshed to show it.
            Details.ForEach(x => Header.StockDetails.Remove(x));
            await DetailsGrid.Refresh();
            await ActionTooltip.CloseAsync();
            IsChangesHappend = true;
        }

        public async Task RowDeleted(Syncfusion.Blazor.Grids.BeforeBatchDeleteArgs<GrnDetail> args)
        {
            // Keeps the header's list in step with a batch delete made inside the grid.
            Header.StockDetails.Remove(args.RowData);
            await ActionTooltip.CloseAsync();
            IsChangesHappend = true;
            await DetailsGrid.Refresh();
        }

        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            // The grid's own add action is cancelled so new rows always come from
            // AddNewDetailToGrid.
            if (args.Item.PrefixIcon == "e-add")
            {
                args.Cancel = true;
                await AddNewDetail();
            }

            // The Actions item is found by its translated text, so it must match the dictionary
            // entry; the selected product ids are collected before the tooltip opens.
            if (args.Item.Text == TranslateTxt("Actions"))
            {
                RefreshAfterRowSelection();
                await GetselectedProductsExport();
                await ActionTooltip.OpenAsync();
                args.Cancel = true;
            }

        }

        public async void OnRowSelected(GrnDetail detail)
        {
            Console.WriteLine("OnRowSelected");

            PODetailToEdit = detail;
            // The latest landing cost is fetched only once per line, when it has no value yet; a
            // missing summary stores 0.
            if (!PODetailToEdit.LatestLandingCost.HasValue)
            {
                var stockSummery = await GetStockSummary(PODetailToEdit.ProductId);
                PODetailToEdit.LatestLandingCost = stockSummery?.LatestLandingCost ?? 0;
            }
            StateHasChanged();
        }
        public async void RefreshAfterRowSelection()
        {
            Console.WriteLine("RefreshAfterRowSelection");
            StateHasChanged();
            // Saved documents also refresh the export selection after the row selection changes.
            if (!isNew)
            {
                await GetselectedProductsExport();
            }
        }

        public async Task CloseActionSplit()
        {
            await ActionTooltip.CloseAsync();
        }

        public Syncfusion.Blazor.Grids.SfGrid<GrnDetail> GetActiveGrid()
        {
            return GridComp.SfDetailsGrid;
        }
        public string getExportFileName()
        {
            // GRN is the default name; delivery notes and both return types use their own
            // translated names.
            string FileName = TranslateTxt("Goods Recieved Note"); //For GRN
            if (Header.DocumentTypeId == DocumentTypes.DeliveryNote)  //For DelveryNote
            {
                FileName = TranslateTxt("Delivery Note");
            }
            else if (Header.DocumentTypeId == DocumentTypes.PurchaseReturn)  //For PurchaseReturn
            {
                FileName = TranslateTxt("Purchase Return");
            }
            else if (Header.DocumentTypeId == DocumentTypes.SaleReturnFromPos)  //For SaleReturn
            {
                FileName = TranslateTxt("Sale Return");
            }
            return FileName;
        }

        public async Task GetselectedProductsExport()
        {
            //Get Checked Products for export
            var selectedRecords = DetailsGrid != null ? await DetailsGrid.GetSelectedRecordsAsync() : new List<GrnDetail>();

            // Only product ids of the selected rows are sent to the export parameters; with no
            // grid the list is empty.
            var ProdducsId = selectedRecords.Select(p => p.ProductId).ToList();


            productExcelParameters.ProductsId = ProdducsId;
        }

        public async Task FillList(IEnumerable<GrnDetail> NewDetails)
        {
            var NewGrnDetails = NewDetails.ToList();

            // Each imported line is auto-filled with changePrice false before being added, so
            // costs that came with the import are kept unless they are zero or below.
            foreach (var item in NewGrnDetails)
            {
                await AutoFill(item, false);
            }

            Header.StockDetails.AddRange(NewGrnDetails);
            await GridComp.SfDetailsGrid.Refresh();
            await ActionTooltip.CloseAsync();
        }

        #endregion

        #region Header's Changes
        
        /// <summary>
        /// Applies the currency to the header and every line's rate and updates the number format;
        /// line values are not recalculated here.
        /// </summary>
        public void ChangeInCurrency(Currencies args)
        {
            Header.CurrencyId = args.Id;
            ChoosenCurrency = args;
            CurrencyRate = ChoosenCurrency.Rate;
            Header.CurrencyRate = CurrencyRate;
            Header.DecimalPlaces = args.DecimalPlaces;

            Header.StockDetails.ForEach(x => x.CurrencyRate = ChoosenCurrency.Rate);

            NumberFormatString = GetFormatString(args.DecimalPlaces);
        }

        public void DiscountTypeChanged(ChangeArgs args)
        {
            // True hides the per-line Discount column; false shows it and clears the header
            // percentage.
            if (args.Value == true)
                DetailsGrid.HideColumnsAsync(new string[] { "Discount" },"HeaderText");
            else
            {
                DetailsGrid.ShowColumnsAsync(new string[] { "Discount" }, "HeaderText");
                Header.DiscountPercent = 0;
            }
            // Either way every line discount is reset to zero and only the tax is recalculated
            // from the new amount.
            Header.StockDetails.ForEach(detail =>
            {
                detail.DiscountAmount = 0;
                detail.DiscountPercentage = 0;

                CalculateTaxAmount(detail);
            });
            IsChangesHappend = true;
        }
        public async Task HeaderDisAmountChange()
        {
            IsChangesHappend = true;
            if(DetailsGrid != null)
            {
                await DetailsGrid.EndEditAsync();
                await DetailsGrid.EndEditAsync();
            }

            // Recomputing each line applies the header percentage when the discount is by invoice.
            Header.StockDetails.ForEach(CalculateValues);
            if (Header.StockServiceDetails != null)
                Header.StockServiceDetails.ForEach(s =>
                {
                    // Service lines take the header percentage directly, e.g. price 50, qty 2 and
                    // 10% give a discount amount of 10; their tax type falls back to the header's
                    // and then to Exempt.
                    s.DiscountPercentage = Header.DiscountPercent ?? 0;
                    s.DiscountAmount = s.Price * s.Qty * (s.DiscountPercentage * 0.01);
                    s.CalculateValues(s.TaxType ?? Header.TaxType ?? TaxTypesList.Exempt, s.TaxPercentage);
                });
        }

        public async Task SupplierChosen(SupplierDto supplierDTO)
        {
            // The supplier's default tax is applied only while there are no lines, so existing
            // line taxes are never changed by a supplier pick.
            if(Header.StockDetails.Count == 0)
            {
                Header.TaxType = supplierDTO.DefaultTax;
                await TaxChanged(supplierDTO.DefaultTax);
            }
            // Partner currencies are loaded by Header.SupplierId, so that value must already hold
            // the chosen partner.
            PartnerCurrencies = await this.CurrencyService.GetPartnerCurrencies(Header.SupplierId);
        }
        public async Task CustomerChosen()
        {            
            PartnerCurrencies = await CurrencyService.GetPartnerCurrencies(Header.SupplierId);            
        }

        public async Task TaxTypeChoose(Syncfusion.Blazor.Buttons.ChangeArgs<byte?> args)
        {
            await TaxChanged(args.Value);
        }

        private async Task TaxChanged(byte? taxtype)
        {
            Header.TaxType = taxtype;
            // Exempt zeroes each line's tax amount but keeps its percentage; other types fetch
            // each product's tax and leave a line unchanged when none is returned.
            if (taxtype == TaxTypesList.Exempt)
            {
                Header.StockDetails.ForEach(s =>
                {
                    s.HeaderTaxType = taxtype;
                    s.TaxAmount = 0;
                });
            }
            else
            {
                foreach (var detail in Header.StockDetails)
                {
                    // Lines without a product are skipped and are not given a tax.
                    if (detail.ProductId == 0)
                        continue;
                    var tax = await GetProductTax(detail.ProductId);
                    if (tax != null)
                    {
                        detail.TaxPercentage = (double?)tax?.TaxPercentage;
                        detail.TaxId = tax?.Id;
                        detail.HeaderTaxType = taxtype;
                    }
                }
            }
            if (DetailsGrid != null)
                await DetailsGrid.Refresh();
            IsChangesHappend = true;
        }
               
        public async Task DocumentDateChange(DateTime? NewDate)
        {
            // With lines present the server recomputes the document for the new date; without
            // lines only the header field changes, with null becoming now.
            if (Header.StockDetails.Any())
            {
                await ChangeInHeaderInfo(Date: NewDate);
            }
            else
            {
                Header.DocumentDate = NewDate ?? DateTime.Now;
            }

        }

        public async Task DocumentLocationChange(short LocationId)
        {
            // Same rule as the date: the server handles location changes once lines exist.
            if (Header.StockDetails.Any())
            {
                await ChangeInHeaderInfo(LocationId: LocationId);
            }
            else
            {
                Header.TargetLocationId = LocationId;
            }
        }

        public void changesInLocation(Syncfusion.Blazor.DropDowns.ChangeEventArgs<short, GaldaTra.Common.ViewModels.GeneralViewModels.UserLocationAccessView> args)
        {
            ChoosenLocation = args.ItemData;
            IsChangesHappend = true;
        }

        private async Task ChangeInHeaderInfo(DateTime? Date = null, short? LocationId = null)
        {
            try
            {
                // Empty lines are dropped before sending, then the whole header is replaced by the
                // server result.
                this.Header.StockDetails.RemoveAll(p => p.ProductId == 0); // removing empty lines

                Header = await GrnService.ChangeDocumentHeaderInfo(Header, Date, LocationId);

            }
            catch (ValidationException ex)
            {
                // A validation failure is shown as information and leaves the header as it was.
                _ToastService.ShowInfo(ex.Message);
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }


        public async Task SupplierChanged(int? SupplierId)
        {
            var PreviousSupplier = Header.SupplierId;

            try
            {
                // Only a saved document with a real supplier change goes through the server;
                // otherwise the id is set locally, and a null keeps the previous supplier.
                if (!isNew && SupplierId != null && SupplierId != PreviousSupplier)
                {
                    await ChangeSupplier(SupplierId);
                }
                else
                {
                    Header.SupplierId = SupplierId ?? PreviousSupplier;
                }

                IsChangesHappend = true;
            }
            catch (Exception)
            {
                // If the change fails, the previous supplier is restored.
                Header.SupplierId = PreviousSupplier;
            }
        }

        public async Task ChangeSupplier(int? NewSupplier, int confirmationLevel = 0)
        {
            try
            {
                // A null or unchanged supplier does nothing.
                if (NewSupplier == null || NewSupplier == Header.SupplierId)
                    return;

                this.Header.StockDetails.RemoveAll(p => p.ProductId == 0); // removing empty lines
                ConfirmationObject<GrnHeader> result;
                result = await GrnService.ChangeDocumentSupplier(Header, NewSupplier.Value, confirmationLevel);

                // The server result replaces the header only when it comes back at confirmation
                // level 0 and carries an object.
                if (result.ConfirmationLevel == 0)
                {
                    if (result.ObjectToUpdate != null)
                    {
                        this.Header = result.ObjectToUpdate;
                    }

                    StateHasChanged();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Detail's changes

        public void AmountChanged(StockDetailParent detail)
        {
            if (IsSaleDocument())
            {
                // Back-calculates the unit value from an edited amount, e.g. amount 50 over qty 4
                // gives 12.5; a quantity of 0 gives 0.
                detail.Price = detail.Qty != 0 ? detail.Amount / detail.Qty : 0;
            }
            else
            {
                detail.UnitCost = detail.Qty != 0 ? (detail.Amount ?? 0) / detail.Qty : 0;
            }
        }

        public async Task ChangeUOMCalculatePrice(GrnDetail detail)
        {
            // Cost and price are cleared before pricing so SetPrice fills them for the new unit
            // even though changePrice is false.
            detail.UnitCost = 0;
            detail.Price = 0;
            await SetPrice(detail, false);

            detail = CheckDetailInReference(detail);
            DetailInfoChanged(detail);
        }

        /// <summary>
        /// Loads the stock summary for the line, stores its stock quantity and average cost, and
        /// sets cost and price when the cost is not positive or changePrice is true.
        /// </summary>
        public async Task SetPrice(GrnDetail PODetail, bool changePrice = true)
        {
            var stockSummery = await GetStockSummary(PODetail.ProductId);
            PODetail.StockQuantity = stockSummery.LocationStockQty;
            PODetail.AvgCost = stockSummery.CompanyAvgCost;

            if (PODetail.UnitCost <=0 || changePrice)
            {
                // The base cost comes from the summary field matching the header's price method;
                // for a method matching none of these branches, the existing UnitCost goes into
                // the conversion.
                if (Header.PriceRetrieveMethodId == PriceRetrieveMethodsList.CompanyAverageCostPrice)
                {
                    PODetail.UnitCost = stockSummery.CompanyAvgCost;
                }
                else if (Header.PriceRetrieveMethodId == PriceRetrieveMethodsList.LandingPurchase)
                {
                    PODetail.UnitCost = stockSummery.LatestLandingCost;
                }
                else if (Header.PriceRetrieveMethodId == PriceRetrieveMethodsList.SupplierPrice)
                {
                    PODetail.UnitCost = stockSummery.LatestSupplierPrice;
                }
                else if (Header.PriceRetrieveMethodId == PriceRetrieveMethodsList.SalePrice)
                {
                    PODetail.UnitCost = stockSummery.LatestSalePrice;
                }
                // Summary values are per base unit, so they are converted to the line's chosen
                // package unit before use.
                PODetail.UnitCost = InventoryUtilities.ConvertPriceFromBaseUnitToChoosenUnit(PODetail.UnitCost, PODetail.PackageUnitTypeId, PODetail.PackageUnitRatio) ?? 0;

                // Retail price is already per chosen unit, so it replaces the converted value
                // after the conversion.
                if (Header.PriceRetrieveMethodId == PriceRetrieveMethodsList.RetailPrice)
                {
                    PODetail.UnitCost = GetRetailPrice(PODetail) ?? 0;
                }
                // Costs are in local currency and are converted to the document currency last.
                PODetail.UnitCost = LocalToFx(PODetail.UnitCost);
                // Price follows the cost when it is not positive or when prices are being changed.
                if (!(PODetail.Price > 0) || changePrice)
                {
                    PODetail.Price = PODetail.UnitCost;
                }
            }
        }



        public void DetailInfoChanged(GrnDetail grnDetail)
        {
            CalculateValues(grnDetail);
            ChangeHappened();
        }

        public void CalculateValues(StockDetailParent detail)
        {
            // Sale lines use Price and purchase-side lines UnitCost; for inclusive tax the net
            // figure uses the before-tax value, otherwise it equals the amount.
            if (IsSaleDocument())
            {
                detail.Amount = detail.Price * (detail.Qty);
                detail.NetOfTax = Header.TaxType == TaxTypesList.Inclusive? detail.PriceBeforeTax*detail.Qty : detail.Amount;
            }
            else
            {
                detail.Amount = detail.UnitCost * (detail.Qty);
                detail.NetOfTax = Header.TaxType == TaxTypesList.Inclusive ? detail.CostBeforeTax * detail.Qty : detail.Amount;
            }

            if (Header.IsDiscountByInvoice == true)
            {
                // Invoice discount example: header 10% on an amount of 200 gives a discount amount
                // of 20.
                detail.DiscountPercentage = Header.DiscountPercent;
                detail.DiscountAmount = detail.DiscountPercentage != null ?
                    (detail.Amount * detail.DiscountPercentage / 100) : 0;
            }
            else
                detail.DiscountPercentage = detail.Amount != 0 && detail.Amount != null ?
                    (detail.DiscountAmount / detail.Amount) * 100 : 0;

            CalculateTaxAmount(detail);
        }

        public void CalculateTaxAmount(StockDetailParent detail)
        {
            if (Header.TaxType == TaxTypesList.Inclusive)
            {
                // Inclusive example: amount 115, discount 0 and 15% tax give a divisor of 1.15, a
                // net of 100 and a tax amount of 15.
                var TaxPercentage = detail.TaxPercentage / 100 + 1;
                if (TaxPercentage != 0)
                {
                    var withOutTax = (detail.Amount - detail.DiscountAmount) / TaxPercentage;
                    var Tax = detail.Amount - detail.DiscountAmount;
                    var res = Tax - withOutTax;
                    detail.TaxAmount = res;
                }
                else
                    detail.TaxAmount = 0;
            }
            else if (Header.TaxType == TaxTypesList.Exclusive)
            {
                // Exclusive example: 15% of (100 minus discount 0) gives 15; a null percentage
                // gives 0; other tax types leave TaxAmount as it is.
                detail.TaxAmount = detail.TaxPercentage == null ?
                    0 : (detail.TaxPercentage * (detail.Amount - (detail.DiscountAmount ?? 0)) / 100);
            }
        }

        public double? CalculateLandingCost(GrnDetail grnDetail)
        {
           // Landing cost is only defined for GRNs; other types get null.
           if (DocumentTypeId != DocumentTypes.GRN)
            {
                return null;
            }
            // Example: unit cost 10 with a discount of 4 over qty 2 gives 8; with inclusive tax of
            // 2 over qty 2 it drops to 7, then goes to local currency and base unit.
            var res = grnDetail.UnitCost - (DevideByZeroCheck(grnDetail.DiscountAmount, grnDetail.Qty) ?? 0);

            if (Header.TaxType == TaxTypesList.Inclusive)
                //subtract tax amount in-case of inclusive of tax 
                res -= DevideByZeroCheck(grnDetail.TaxAmount, grnDetail.Qty) ?? 0;
            // convert to local currency
            res = FxToLocal(res);

            return grnDetail.ConvertPriceFromChosenUnitToBase(res);
        }


        public double? GetProfitPercentageV2(GrnDetail detail)
        {
            double profitPercentage = 0;
            if (IsSaleDocument())
            {
                // Sale lines return null when the amount or converted average cost is 0 or
                // missing, which avoids dividing by zero.
                if (detail.Amount == 0 || detail.Amount == null || detail.AvgCostConverted == null || detail.AvgCostConverted == 0)
                    return null;

                double priceBeforeTaxAndDis = (detail.Amount ?? 0) - (detail.DiscountAmount ?? 0);
                if (detail.HeaderTaxType == TaxTypesList.Inclusive)
                    priceBeforeTaxAndDis -= detail.TaxAmount ?? 0;

                // Example: amount 120, no discount, exclusive tax, qty 2 gives 60 per unit; with
                // an average cost of 50 that is a profit of 20%.
                var saleAvgPrice = priceBeforeTaxAndDis / Math.Abs(detail.Qty);

                var avgCost = saleAvgPrice - detail.AvgCostConverted.Value;

                profitPercentage = Math.Round(avgCost / detail.AvgCostConverted.Value * 100, 2);
            }
            else
            {
                // Purchase-side lines compare retail price with landing cost, e.g. retail 15 and
                // cost 10 give 50%; a missing retail price gives 0 and a zero cost gives null.
                var retailPrice = GetRetailPrice(detail) ?? 0;
                if (retailPrice == 0)
                    return 0;

                double totalCost = InventoryUtilities.ConvertPriceFromBaseUnitToChoosenUnit(CalculateLandingCost(detail), detail.PackageUnitTypeId, detail.PackageUnitRatio) ?? 0;
                if (totalCost == 0)
                    return null;


                profitPercentage = Math.Round((retailPrice - totalCost) / totalCost * 100, 2);

            }
            return profitPercentage;
        }

        public async Task OnKeyDown(KeyboardEventArgs args, GrnDetail PODetail)
        {
            // F9 opens product search only while lines are editable; Enter and ArrowDown move
            // down, ArrowUp moves up.
            if (args.Key == "F9" && EnableDetailsEdit)
            {
                await ShowProductSearchModel(PODetail);
            }
            else if (args.Key == "Enter" || args.Key == "ArrowDown")
            {
                await GridMovement(PODetail, true);

            }
            else if (args.Key == "ArrowUp")
            {
                await GridMovement(PODetail, false);

            }

        }
        //if going down and there is no next row, add a new row.
        public async Task GridMovement(TransactionDetailParentView prevDetail, bool isDown = true)
        {
            // The neighbour is found by line number plus or minus one; only a missing row below
            // leads to a new line being added.
            var nextRow = Header.StockDetails.FirstOrDefault(x => x.LineNumber == prevDetail.LineNumber + (isDown ? 1 : -1))?.TempKey;
            if (nextRow == null)
            {
                if (isDown)
                    await AddNewDetail();
            }
        }


        public async Task<SoldaRa.Application.Shared.StockSummary> GetStockSummary(int productId)
        {
            // The summary depends on location, date, document id and supplier, so header changes
            // alter the stock and costs it returns.
            return await GrnService.GetProductStockSummary(productId, Header.TargetLocationId, Header.DocumentDate, 
                Header.Id, supplierId: Header.SupplierId);
        }

        public double? GetRetailPrice(GrnDetail detail)
        {
            // Picks the retail price of the line's product unit for the price group of the chosen
            // location; any missing link yields null.
            return (double?)detail.Products?.ProductUnits?.FirstOrDefault(x => x.Id == detail.ProductUnitId)?
                .Retails?.FirstOrDefault(y => y.PriceGroupId == ChoosenLocation.LocationPriceGroupId)?.Retail;
        }
        public async Task<TaxesView> GetProductTax(int productId)
        {
            try
            {

                TaxesView? TaxViewres = null;
                // Sale documents request the sale tax and other documents the purchase tax.
                if (IsSaleDocument())
                {
                    TaxViewres = await GrnService.GetProductPurchaseAndSaleTaxPercentage(productId, false);
                }
                else
                {
                    TaxViewres = await GrnService.GetProductPurchaseAndSaleTaxPercentage(productId, true);
                }
                return TaxViewres;
            }
            catch (Exception ex)
            {
                // On error the message is shown and null is returned, which callers treat as no
                // tax.
                _ToastService.ShowWarning( ex.Message ?? "");
                return null;
            }
        }

        public void SetDiscountPercentageFromAmount()
        {
            // Line-level discounts: items discount 25 over subtotal 500 gives 5; invoice discounts
            // use the header discount amount instead.
            if (Header.IsDiscountByInvoice != true)
            {
                DiscountPercentageFromAmount = DevideByZeroCheck(Header.ItemsDiscount, Header.SubTotal)*100;
            }
            else
            {
                DiscountPercentageFromAmount = DevideByZeroCheck(Header.DiscountAmount, Header.SubTotal) * 100;
            }
        }

        #endregion
    }
}
