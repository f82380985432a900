/*
 * Base component for a Syncfusion grid screen that lists stock transaction headers. Initialization
 * runs first: it loads the paging policy, the screen's translation dictionary and the document
 * statuses. It then narrows the statuses by DocumentTypeId, loads the user's locations and sets
 * the total-amount and customer flags. When CallerId is 4, it also applies a status filter query.
 * Each parameter update loads screen permissions once and refreshes the grid if it exists. Grid
 * action events limit the filter operators offered and replace the user's filter value on some
 * columns with values held in HeaderFilter. A double click either opens the header page or hands
 * its reference number back to the parent, depending on CallerId.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using EldeLin.Blazor.Shared.Services.InventoryServices.Transaction;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.Services;
using GaldaTra.Common.Components.Dialogs;
using PSC.Blazor.Components.BrowserDetect;
using System.Net.Http.Headers;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.SplitButtons;
using Syncfusion.Blazor.Popups;
using System.Drawing.Imaging;
using SoldaRa.Shared.Extensions;
using SoldaRa.Shared.Helpers;

namespace GaldaTra.Common.Pages.Transactions.Components
{
    public class StockHeadersComponentBase : ComponentBase
    {
        [Parameter]
        [EditorRequired]
        public string ScreenCode { get; set; } = string.Empty;

        [Parameter]
        public byte DocumentTypeId { get; set; }

        [Parameter]
        [EditorRequired]
        public string BaseRoute { get; set; } = string.Empty;

        [Parameter]
        public string DataUrl { get; set; } = string.Empty;

        [Parameter]
        public EventCallback<Query> Query { get; set; }

        /// <summary>
        /// Receives the Perms dictionary, so the markup can show or hide grid content by permission
        /// key.
        /// </summary>
        [Parameter]
        public RenderFragment<Dictionary<string, string>>? GridDiv { get; set; }

        [Parameter]
        public RenderFragment? ExtraColumns { get; set; }

        [Parameter]
        public RenderFragment? TopCenterContent { get; set; }

        [Parameter]
        public List<SoldaRa.Shared.Helpers.DocStatuses> FilteredDocStatusesId { get; set; } = new();

        /// <summary>
        /// Appended to the status condition only in FilterIsApprovedOnly, so other callers ignore
        /// it.
        /// </summary>
        [Parameter]
        public List<WhereFilter>? ExtraFilters { get; set; }

        [Parameter]
        public bool ShowSupplier { get; set; } = true;

        /// <summary>
        /// Raised instead of navigation when CallerId is 4 and a row is double clicked.
        /// </summary>
        [Parameter]
        public EventCallback<string> ReferenceNumber { get; set; }
        //1 -> normal operations should call
        //4 -> accounting -> grn invoice create button -> call to choose grn
        [Parameter]
        public int CallerId { get; set; } = 1;
        #region Inject Region

        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public UserLocationAccessService UserLocationAccessService { get; set; }
        [Inject]
        public AuthService authService { get; set; }
        [Inject]
        public PolicySetupService PolicyService { get; set; }
        [Inject]
        public IToastService _ToastService { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject]
        InventoryStatusesService InventoryStatusesService { get; set; }

        #endregion Inject Region

        /// <summary>
        /// Looks up text in dictionary 169; that dictionary is prepared during initialization, so
        /// translation depends on that call having run.
        /// </summary>
        public string TranslateTxt(string Txt)
        {
            return DictionaryService.GetDictionaryValue(Txt, 169);
        }

        #region Properties
        /// <summary>
        /// Becomes true during initialization for every document type except QuotationRequest,
        /// WorkOrder and ProductionOrder.
        /// </summary>
        public bool TotalAmountVisibility = false;
        /// <summary>
        /// Set to true only at the end of OnParametersSetAsync, after permissions have been loaded.
        /// </summary>
        public bool Render { get; set; }

        /// <summary>
        /// Null until the grid instance is assigned; methods that use the null-forgiving operator
        /// on it throw if it is still null.
        /// </summary>
        public SfGrid<TransactionHeaderParentView>? GrnGrid { get; set; }
        public List<DocumentStatus> DocumentStatuses { get; set; } = new List<DocumentStatus>();
        public List<DocumentStatus> DocumentStatusesPO { get; set; } = new List<DocumentStatus>();
        /// <summary>
        /// Holds the values that FilterGrid puts into the grid's filter settings in place of the
        /// user's choices in the filter dialog.
        /// </summary>
        public TransactionHeaderFilter HeaderFilter { get; set; } = new TransactionHeaderFilter();

        /// <summary>
        /// Static, so a translated value written here is shared by every instance of this
        /// component.
        /// </summary>
        public static string EqualTxt { get; set; } = "Equal";
        /// <summary>
        /// A one-entry operator list, so the filter dialog offers only an equality match for the
        /// columns it is given to.
        /// </summary>
        public List<object>? CustomIDOperator = new List<object>()
                {
                    new Operators(){
                        Text = EqualTxt,
                        Value = "equal"
                    }
                };
        public static string ContainsTxt { get; set; } = "Contains";
        /// <summary>
        /// A one-entry list offering only a contains match, used for the voucher reference column.
        /// </summary>
        public List<object>? CustomIDOperatorForVoucher = new List<object>()
                {
                    new Operators(){
                        Text = ContainsTxt,
                        Value = "contains"
                    }
                };

        /// <summary>
        /// Permission keys for ScreenCode; RowDoubleClick requires the "VIEW" key before it
        /// navigates.
        /// </summary>
        public Dictionary<string, string> Perms { get; set; } = new();
        /// <summary>
        /// Starts at 5 and is replaced by the policy batch size during initialization.
        /// </summary>
        public int PageSize { get; set; } = 5;

        public List<LocationViewModel> Locations { get; set; } = new();
        public List<UserLocationAccessView> UserLocations { get; set; } = new();

        public bool IsCustomer { get; set; } = false;
        public TransactionDetailsModal? TransactionDetailsModal { get; set; }

        #endregion

        #region lifecycles

        protected override async Task OnInitializedAsync()
        {
            var policy = await PolicyService.getSinglePolicyV2(5);
            // Rounds the batch size up, so 7.2 becomes 8; a null batch size gives 5.
            PageSize = (int)Math.Ceiling(policy.BatchSize ?? 5);
            // Must run before the TranslateTxt calls further down, which read from this
            // dictionary.
            await DictionaryService.PrepareScreenDictionaryAsync(169);
            DocumentStatuses = await InventoryStatusesService.GetStatuses();

            // The list starts with ids 21 and 1 and gains more ids by document type; for example
            // DocumentTypeId 11 ends with 21, 1, 16 and 17.
            List<int> filterIds = new List<int>() { 21, 1 };// pending and draft for all transactions
            if (DocumentTypeId == 11 || DocumentTypeId == 12)
            {
                filterIds.Add(16);
                filterIds.Add(17);
            }
            else if (DocumentTypeId == 15 || DocumentTypeId == 16)
            {
                filterIds.Add(6); // prepared bac sheet for mts
            }
            else if (DocumentTypes.CheckDocumentTypeMultiple(DocumentTypeId, new List<SoldaRa.Shared.Helpers.DocTypes>
                {
                    SoldaRa.Shared.Helpers.DocTypes.QuotationRequest,
                    SoldaRa.Shared.Helpers.DocTypes.Quotation,
                    SoldaRa.Shared.Helpers.DocTypes.PurchaseOrder,
                    SoldaRa.Shared.Helpers.DocTypes.WorkOrder,
                    SoldaRa.Shared.Helpers.DocTypes.GateRequisition,
                    SoldaRa.Shared.Helpers.DocTypes.ProductionOrder,
                    SoldaRa.Shared.Helpers.DocTypes.Request
                }))
            {
                filterIds.Add(2);
                filterIds.Add(3);
            }
            else filterIds.Add(8);
            // Keeps only the loaded statuses whose Id is in filterIds; statuses with ids that were
            // not loaded are simply absent.
            DocumentStatusesPO = DocumentStatuses.Where(x => filterIds.Contains((int)x.Id)).ToList();

            UserLocations = (await UserLocationAccessService.GetUserLocations(true)).ToList();
            if (DocumentTypeId != (byte)SoldaRa.Shared.Helpers.DocTypes.QuotationRequest &&
                DocumentTypeId != (byte)SoldaRa.Shared.Helpers.DocTypes.WorkOrder &&
                DocumentTypeId != (byte)SoldaRa.Shared.Helpers.DocTypes.ProductionOrder)
            {
                TotalAmountVisibility = true;
            }

            // True only for Quotation, ARInvoice, ARCreditNotes, ARDebitNotes and PackingList.
            IsCustomer = DocumentTypeId == (byte)SoldaRa.Shared.Helpers.DocTypes.Quotation
                || DocumentTypeId == (byte)SoldaRa.Shared.Helpers.DocTypes.ARInvoice
                || DocumentTypeId == (byte)SoldaRa.Shared.Helpers.DocTypes.ARCreditNotes
                || DocumentTypeId == (byte)SoldaRa.Shared.Helpers.DocTypes.ARDebitNotes
                || DocumentTypeId == (byte)SoldaRa.Shared.Helpers.DocTypes.PackingList;
            EqualTxt = TranslateTxt(EqualTxt);
            ContainsTxt = TranslateTxt(ContainsTxt);
            // Runs last, after the flags and translations are set; it does nothing unless CallerId
            // is 4.
            FilterIsApprovedOnly();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Permissions are fetched only while the dictionary is empty, so later parameter
            // updates reuse the first result unless it came back empty.
            if (Perms.IsNullOrEmpty())
            {
                Perms = await authService.GetUserScreenPerms(ScreenCode);
            }
            // The grid is not yet available on the first parameter pass, so refreshing is skipped
            // until it exists.
            if (GrnGrid != null)
            {
                await RefreshGrid();
            }
            Render = true;
        }
        #endregion

        #region Gui Methods
        public void AddNewHeader()
        {
            // Blocks creation when the user has no locations and shows a translated warning
            // instead.
            if (UserLocations.IsNullOrEmpty())
            {
                _ToastService.ShowWarning(TranslateTxt("User have no delivery locations"));
                return;
            }
            // For example, a BaseRoute of "/grn" navigates to "/grn/New".
            var viewItemUrl = $"{BaseRoute}/New";
            NavigationManager.NavigateTo(viewItemUrl, false, false);
            
        }

        public void RowDoubleClick(int headerId, string? refNumber = null)
        {
            // CallerId 4 turns the grid into a picker, so a double click returns the reference
            // number instead of opening the header.
            if (CallerId != 4)
            {
                if (Perms.ContainsKey("VIEW"))
                {
                    var viewItemUrl = $"{BaseRoute}/{headerId}";
                    NavigationManager.NavigateTo(viewItemUrl, false, false);
                }
            }
            else if (refNumber != null)
            {
                // The callback is started but not awaited; a null refNumber raises nothing.
                ReferenceNumber.InvokeAsync(refNumber);
            }
        }

        public string GetGridId()
        {
            // For example, DocumentTypeId 11 with ScreenCode "ABC" gives "Grn-11-ABC".
            return $"Grn-{DocumentTypeId}-{ScreenCode}";
        }

        public string GetTargetLocationColumnName(bool swap = false)
        {
            // Types 11 and 12 label the target column "From" and types 15 and 16 label it "To";
            // swap exchanges them, and all other types get "Location".
            if (DocumentTypeId == 11 || DocumentTypeId == 12)
            {
                return swap ? "To" : "From";
            }
            else if (DocumentTypeId == 15 || DocumentTypeId == 16)
            {
                return swap ? "From" : "To";
            }
            return "Location";
        }
        #endregion

        public async Task RefreshGrid()
        {
            await GrnGrid!.Refresh();
            await GrnGrid.Refresh();
        }

        public Query GridQuery { get; set; }
        /// <summary>
        /// Stores the chosen currency id, which FilterGrid later applies when the CurrencyId column
        /// is filtered.
        /// </summary>
        public void ChangeInCurrency(Currencies args)
        {
            HeaderFilter.CurrencyId = args.Id;
        }
        public void OnSearch(string searchString)
        {
            // Builds a new query holding only the search parameter, so any where-filter held in
            // GridQuery is dropped.
            GridQuery = new Query()
            .AddParams("searchString", searchString);
            // Hands the query to the parent without awaiting it, then re-renders with the new
            // GridQuery.
            Query.InvokeAsync(GridQuery);
            StateHasChanged();
        }
        public void Filter(Query query)
        {
            GridQuery = query;
            StateHasChanged();
        }

        public void FilterIsApprovedOnly()
        {
            if(CallerId == 4) //Invoice-create-grn: only approved 
            {
                // Each branch adds one status equality condition; ExtraFilters are then added, and
                // WhereFilter.And combines all entries, so a row must match the status and every
                // extra filter.
                WhereFilter myFilter = new WhereFilter();
                List<WhereFilter> wheres = new();
                if(DocumentTypeId == 11 || DocumentTypeId == 12)         //MTA
                {
                    wheres.Add(new WhereFilter { Condition = "or", Field = "DocumentStatusId", value = (byte)SoldaRa.Shared.Helpers.DocStatuses.MoveToApproved, Operator = "equal" });
                }
                else if (DocumentTypeId == 15)  //MTS
                {
                    wheres.Add(new WhereFilter { Condition = "or", Field = "DocumentStatusId", value = (byte)SoldaRa.Shared.Helpers.DocStatuses.ScrapPreparedBacSheet, Operator = "equal" });
                }
                else        //GRN & GTN
                {
                    wheres.Add(new WhereFilter { Condition = "or", Field = "DocumentStatusId", value = (int)SoldaRa.Shared.Helpers.DocStatuses.CollectionApproved, Operator = "equal" });
                }
                if(ExtraFilters != null)
                {
                    wheres.AddRange(ExtraFilters);
                }
                myFilter = WhereFilter.And(wheres);
                Query query = new Query().Where(myFilter);
                Filter(query);
            }
        }

        public async Task ClearFiltering()
        {
            await GrnGrid!.ClearFilteringAsync();
        }

        public async Task OnActionBegin(ActionEventArgs<TransactionHeaderParentView> args)
        {
            // Before the filter dialog opens, columns other than date, item count and total amount
            // get a restricted operator list; those three keep the grid's default operators.
            if (args.RequestType == Syncfusion.Blazor.Grids.Action.FilterBeforeOpen)
            {
                if (args.ColumnName != "DocumentDate" && args.ColumnName != "ItemCounts" && args.ColumnName != "TotalAmountForList")
                {
                    if (args.ColumnName == "VoucherRefCode")
                    {
                        args.FilterOperators = CustomIDOperatorForVoucher;
                    }
                    else
                    {
                        
                        args.FilterOperators = CustomIDOperator;
                    }
                }
            }
            // Filtering actions go to FilterGrid, which cancels and rebuilds the filter for the
            // columns it handles; filtering on any other column proceeds normally.
            if (args.RequestType == Syncfusion.Blazor.Grids.Action.Filtering)
            {
                await FilterGrid(args);
            }


        }

        private async Task FilterGrid(ActionEventArgs<TransactionHeaderParentView> args)
        {
            // For each handled column, the value comes from HeaderFilter rather than from the
            // args, so the grid filters on what the page has stored.
            switch (args.CurrentFilteringColumn)
            {
                case "SupplierId":
                    await CreateNewFilter(HeaderFilter.SupplierId, args);
                    break;
                case "TargetLocationId":
                    await CreateNewFilter(HeaderFilter.LocationId, args);

                    break;
                case "DocumentStatusId":
                    await CreateNewFilter(HeaderFilter.StatusId, args);

                    break;
                case "CurrencyId":
                    await CreateNewFilter(HeaderFilter.CurrencyId, args);
                    break;
                case "DocumentDate":
                    // Keeps the operator the user picked for the date column; the cast throws if
                    // the filter object is null or of another type.
                    var currentoperator = ((PredicateModel<object>)args.CurrentFilterObject!).Operator;
                    // Passes the stored date plus one day, so a filter on midnight of a day
                    // compares against midnight of the next day.
                    await CreateNewFilter(HeaderFilter.Date.AddDays(1), args, currentoperator);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces the grid's own filter action with one built from the given value; the operator
        /// defaults to Equal when none is passed.
        /// </summary>
        private async Task CreateNewFilter(object value, ActionEventArgs<TransactionHeaderParentView> args, Operator? @operator = default)
        {
            // Cancelling stops the grid from applying the dialog's own value, so only the filter
            // added below takes effect.
            args.Cancel = true;
            if (!@operator.HasValue)
            {
                @operator = Operator.Equal;
            }
            if (GrnGrid!.FilterSettings.Columns == null)
            {
                GrnGrid.FilterSettings.Columns = new();
            }
            if (GrnGrid.FilterSettings.Columns.Count > 0)
            {
                // Removes any earlier filter on the same field, so each column keeps at most one
                // entry.
                GrnGrid.FilterSettings.Columns.RemoveAll(c => c.Field == args.CurrentFilteringColumn);
            }
            var columnObj = (await GrnGrid!.GetColumnsAsync()).FirstOrDefault(x => x.Field == args.CurrentFilteringColumn);
            // Uses the matching column's Uid, or an empty Uid when no column has that field.
            var uid = columnObj?.Uid ?? "";
            GrnGrid.FilterSettings.Columns.Add(new GridFilterColumn { Field = args.CurrentFilteringColumn, Operator = @operator.Value, Predicate = "and", Value = value, Uid = uid });
            // The filter settings are changed directly, so an explicit refresh is needed to reload
            // the rows.
            await GrnGrid.Refresh();
        }
    }

    /// <summary>
    /// Item type for the custom operator lists: Value is the grid's operator key and Text is the
    /// label shown.
    /// </summary>
    public class Operators
    {
        public string Value { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
    }
}
