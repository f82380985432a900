/*
 * Drives a stock adjustment document, stored as a GrnHeader with GrnDetail lines, in a Blazor
 * page. On start it loads translations, currencies, user locations and reason types. It then
 * either sets defaults for a new document or loads an existing one and derives each line's prior
 * stock. The flags IsEditing, EnableHeaderEdit, EnableDetailsEdit, IsApproved, isNew and
 * IsChangesHappend are set by init, save, discard, post and unpost, and read by the methods that
 * decide which buttons show. Product codes typed or picked in the grid go through AutoFill, which
 * looks the product up and fills cost and stock. Saving first checks for duplicates and validates
 * every line, then creates or updates through GrnService and reloads the header.
 */
using Syncfusion.Blazor.Grids;
using static GaldaTra.Common.Components.GridComponents.ProductUnitChooseComp;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.Products.CreateProducts;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Products;
using SoldaRa.Application.Shared.Custom_Exceptions;
using SoldaRa.Shared.Extensions;
using System.Globalization;
namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;

/// <summary>
/// Members used here but not declared, such as DetailsGrid, GridComp, Perms, CurrencyRate,
/// UserCurrencyFormat and _ToastService, come from the generic transaction base class.
/// </summary>
public class AdjustmentComponentbase : CommonTransactionFunctions<GrnHeader, GrnDetail>
{
    /// <summary>
    /// IsEditing starts true so a new document opens editable; init turns it off for loaded or
    /// approved documents and when the user lacks permission.
    /// </summary>
    public bool IsEditing { get; set; } = true;
    public bool isNew { get; set; }
    /// <summary>
    /// QtyDiffChange, StockQuantityChange and AllowCostChange mirror the chosen reason's Qty, Stock
    /// and Cost flags through CheckChoosenReason; they drive line validation, the quantity column
    /// caption and the total cost formula.
    /// </summary>
    public bool QtyDiffChange { get; set; } = true;
    /// <summary>
    /// While IsChangesHappend is true the Post, UnPost and Delete buttons stay hidden.
    /// </summary>
    public bool IsChangesHappend { get; set; }
    public bool IsApproved { get; set; }
    public bool StockQuantityChange { get; set; }
    public bool AllowCostChange { get; set; }
    public bool EnableHeaderEdit { get; set; } = true;
    public bool EnableDetailsEdit { get; set; }
    /// <summary>
    /// Set true as the last step of OnInitializedAsync, so it stays false if an earlier step
    /// throws.
    /// </summary>
    public bool render { get; set; }
    [Inject]
    public CurrencyService CurrencyService { get; set; }

    [Inject]
    public GrnService GrnService { get; set; }
    [Inject]
    public UserLocationAccessService UserLocationAccessService { get; set; }
    [Inject]
    public HttpClientHelper httpClientHelper { get; set; }
    /// <summary>
    /// Zero means a new document; any other value is the header id to load.
    /// </summary>
    [Parameter] public int POId { get; set; }
    /// <summary>
    /// Reasons holds every reason type and is used to look up a saved reason by id; ReasonsToChoose
    /// is the filtered subset a new document picks its default from.
    /// </summary>
    public List<ReasonTypes> Reasons { get; set; } = new List<ReasonTypes>();
    public List<ReasonTypes> ReasonsToChoose { get; set; } = new List<ReasonTypes>();
    public GrnHeader RetrievedGrn { get; set; } = new GrnHeader();
    public string RetrieveReferenceNumber { get; set; }
    public GrnHeader Header { get; set; } = new GrnHeader();
    public ReasonTypes ChosenReasonType { get; set; } = new ReasonTypes();
    /// <summary>
    /// Filled during init; TranslateTxt returns the key itself when the map has no entry, so
    /// untranslated text still appears.
    /// </summary>
    public Dictionary<string, string> PODictionary { get; set; } = new();
    public string TranslateTxt(string txt) => PODictionary.GetValueOrDefault(txt, txt);

    public bool HeaderCheckboxClicked { get; set; }
    public AdjustmentDetailsGrid AdjustmentDetailsGrid { get; set; }
    public ExpiryProductBarcodeSelect ExpiryProductBarcodeSelect { get; set; }
    public SearchProductComponent SearchModal { get; set; }
    /// <summary>
    /// Remembers the grid line that the search, barcode and reference dialogs act on; AutoFill and
    /// ShowProductSearchModel set it before those callbacks run.
    /// </summary>
    public GrnDetail PODetailToEdit = new GrnDetail();
    public CreateProductDialog CreateProductDialogRef { get; set; }
    [Inject] private SharedAuthService SharedAuthService { get; set; }
    public SfTooltip ActionTooltip { get; set; } = new SfTooltip();
    public ProductExcel productExcelParameters { get; set; } = new ProductExcel();
    /// <summary>
    /// Order matters: translations load before GetReasons so its error can be translated, and
    /// reasons load before the new/existing branch because both branches read them. Any exception
    /// ends init with a warning and leaves render false.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await base.OnInitializedAsync();
            PODictionary = await GrnService.GetDictionary(4);
            var responseCurrencies = await CurrencyService.GetCurrencies();
            currencies = responseCurrencies.ToList();
            UserLocations = (await UserLocationAccessService.GetUserLocations(true)).ToList();
            await GetReasons();
            if (POId == 0)
            {
                SetNewAdjDefaults();
                EnableDetailsEdit = true;

            }
            else
            {
                // A saved reason id with no match in Reasons only warns, leaving ChosenReasonType
                // as an empty ReasonTypes.
                Header = await GrnService.getSingleGrnHeader(POId);
                try
                {
                    ChosenReasonType = Reasons.First(x => x.Id == Header.ReasonTypeId);
                }
                catch (Exception)
                {
                    _ToastService.ShowWarning("Unable to get the chosen reason type");
                }

                // OldStockQuantity is the stock before this line: StockQuantity 10 with Qty 4
                // gives 6, while StockQuantity 2 with Qty 5 gives -3 and is clamped to 0.
                foreach (var details in Header.StockDetails)
                {
                    details.CurrencyRate = CurrencyRate;
                    details.OldStockQuantity = details.StockQuantity - details.Qty;
                    if (details.OldStockQuantity < 0)
                    {
                        details.OldStockQuantity = 0.0;
                    }

                }

                // Loaded documents open read-only, with line editing off.
                IsEditing = false;
                EnableDetailsEdit = false;
            }
            // Approved documents are locked whether they are new or loaded.
            if (Header.DocumentStatusId == Enums.DocumentStatuses.Approved.ToInt())
            {
                IsApproved = true;

                IsEditing = false;
                EnableDetailsEdit = false;
            }
            else
            {
                IsApproved = false;
            }
            // The header takes the chosen reason's id, and the reason's flags then set the
            // quantity and cost behaviour.
            Header.ReasonTypeId = ChosenReasonType.Id;
            CheckChoosenReason(ChosenReasonType);



            // The format string depends on the active company's decimal places; GetTotalCostSum
            // uses it.
            UserCurrencyFormat = GetFormatString(SharedAuthService.ActiveCompany.DecimalPlaces);


            // Existing documents need EDIT and new ones need ADD. Without it all editing is off
            // and IsApproved is forced true, so ShowPostButton hides Post.
            if (!isNew)
            {
                if (!Perms.ContainsKey("EDIT"))
                {
                    EnableHeaderEdit = false;
                    EnableDetailsEdit = false;
                    IsEditing = false;
                    IsApproved = true;

                    _ToastService.ShowWarning("note: you dont have edit privilege");

                }
            }
            else
            {
                if (!Perms.ContainsKey("ADD"))
                {
                    EnableHeaderEdit = false;
                    EnableDetailsEdit = false;
                    IsEditing = false;
                    IsApproved = true;

                    _ToastService.ShowWarning("note: you dont have edit privilege");

                }
            }

            render = true;

        }
        catch (Exception e)
        {
            _ToastService.ShowWarning(e.Message);
        }

    }
    /// <summary>
    /// ReasonsToChoose keeps reasons that are not system generated, are shown for stock only or
    /// stock and accounts, and belong to the adjustment category. The emptiness check runs on the
    /// full Reasons list.
    /// </summary>
    public async Task GetReasons()
    {
        Reasons = (await GrnService.GetReasonTypes()).ToList();
        ReasonsToChoose = Reasons.Where(x => x.IsSystemGenerated == false).ToList();
        ReasonsToChoose = ReasonsToChoose.Where(b => b.AccountsShownId == Enums.AccountsShownIds.StockOnly.ToInt() || b.AccountsShownId == Enums.AccountsShownIds.StockAndAccounts.ToInt()).ToList();
        ReasonsToChoose = ReasonsToChoose.Where(x => x.ReasonTypeCategoryId == Enums.ReasonTypeCategories.Adj.ToInt()).ToList();
        if (Reasons.IsNullOrEmpty())
        {
            throw new Exception(TranslateTxt("Please add adjusment reason in reason types page"));
        }
    }
    /// <summary>
    /// A null flag on the reason counts as false.
    /// </summary>
    public void CheckChoosenReason(ReasonTypes reason)
    {
        StockQuantityChange = reason.Stock ?? false;
        QtyDiffChange = reason.Qty ?? false;
        AllowCostChange = reason.Cost ?? false;

    }
    /// <summary>
    /// Resets to a blank header dated now and picks the first selectable reason. If there is none
    /// it warns and returns before setting document type, currency and location.
    /// </summary>
    public void SetNewAdjDefaults()
    {
        isNew = true;
        Header = new GrnHeader();
        Header.DocumentDate = DateTime.Now;
        try
        {
            ChosenReasonType = ReasonsToChoose.First();
        }
        catch (Exception)
        {
            _ToastService.ShowWarning(TranslateTxt("Please add adjusment reason in reason types page"));
            render = false;
            return;
        }

        Header.DocumentTypeId = Enums.DocumentTypes.AdjustmentReport.ToInt();
        Header.SupplierId = 0;

        // Currency falls back to 0 when the company has no main currency.
        Header.CurrencyId = SharedAuthService.ActiveCompany.MainCurrencyId ?? 0;

        // Prefers the user's default location and otherwise takes the first one; First throws if
        // the user has no locations.
        Header.TargetLocationId = UserLocations.FirstOrDefault(x => x.IsDefault)?.LocationId ?? UserLocations.First().LocationId;


    }

    /// <summary>
    /// Returns true only after a successful save. The duplicate, line-rule and service validation
    /// checks run only when DetailsGrid exists. Any exception during the save returns false without
    /// a toast here.
    /// </summary>
    public async Task<bool> SaveBatchHandler()
    {
        if (DetailsGrid != null)
        {
            if (await HasDuplicates())
                return false;


            if (!await ValidateInsertedDetails())
                return false;

            try
            {
                ValidateDetails();
            }
            catch (InventoryDetailException e)
            {
                _ToastService.ShowWarning(e.Message);
                return false;
            }

        }

        if (Header.DocumentDate == null)
        {
            _ToastService.ShowWarning(TranslateTxt("Please choose date first"));
            return false;
        }
        try
        {

            if (isNew)
            {
                // After creating the document it is reloaded by the new id, and OldStockQuantity
                // is recomputed with the same clamp as in init.
                var createdHeader = await GrnService.CreateGrnHeader(Header);
                Header.StockDetails = createdHeader.StockDetails;
                Header.Id = createdHeader.Id;
                Header.ReferenceNumber = createdHeader.ReferenceNumber;
                Header = await GrnService.getSingleGrnHeader(createdHeader.Id);
                foreach (var details in Header.StockDetails)
                {
                    details.OldStockQuantity = details.StockQuantity - details.Qty;

                    if (details.OldStockQuantity < 0)
                    {
                        details.OldStockQuantity = 0.0;
                    }
                }

                // From here the document counts as saved; AfterAddNewEntry receives the new id.
                isNew = false;
                AfterAddNewEntry(Header.Id);
                StateHasChanged();

            }
            else
            {


                // An existing document is updated with its lines, then reloaded, and
                // OldStockQuantity is recomputed in the same way.
                await GrnService.UpdateAdjustments(Header);
                Header = await GrnService.getSingleGrnHeader(Header.Id);
                foreach (var details in Header.StockDetails)
                {
                    details.OldStockQuantity = details.StockQuantity - details.Qty;

                    if (details.OldStockQuantity < 0)
                    {
                        details.OldStockQuantity = 0.0;
                    }
                }
            }

            if (DetailsGrid != null)
            {
                await DetailsGrid.Refresh();
            }
            // Line editing switches off after a successful save until the user edits again.
            EnableDetailsEdit = false;


        }
        catch (Exception)
        {

            return false;
        }


        // English cultures get a fixed message; other cultures go through the translation map.
        if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "en")
        {
            _ToastService.ShowSuccess("Saved Successfully.");
        }
        else
        {
            _ToastService.ShowSuccess(TranslateTxt("Document Saved"));
        }

        IsChangesHappend = false;
        // Ends any grid edit still open after the save.
        if (DetailsGrid != null)
        {
            await DetailsGrid.CloseEditAsync();
        }
        return true;
    }
    /// <summary>
    /// A new document resets to defaults and stays editable. An existing one reloads from the
    /// service, which drops unsaved line changes, and returns to read-only.
    /// </summary>
    public async Task Discard()
    {
        if (isNew)
        {
            SetNewAdjDefaults();
            Header.ReasonTypeId = ChosenReasonType.Id;

            IsEditing = true;


            IsChangesHappend = false;
        }
        else
        {
            Header = await GrnService.getSingleGrnHeader(Header.Id);
            // Reloaded lines get the current CurrencyRate again, as in init.
            Header.StockDetails.ForEach(x => x.CurrencyRate = CurrencyRate);
            IsChangesHappend = false;



            EnableDetailsEdit = false;


            IsEditing = false;



        }

    }

    /// <summary>
    /// Needs at least one line in the adjustment grid, where a missing grid counts as zero, and a
    /// document date before posting.
    /// </summary>
    public async Task PostConfirmation()
    {


        if ((AdjustmentDetailsGrid?.DetailsGrid?.TotalItemCount ?? 0) == 0)
        {
            _ToastService.ShowWarning(TranslateTxt("Please add products"));
            return;
        }
        if (Header.DocumentDate == null)
        {
            return;
        }



        await Post();


    }
    /// <summary>
    /// Fills the reason text, marks the header Approved and saves. On failure the status goes back
    /// to UnApproved locally so the page does not show the document as posted.
    /// </summary>
    public async Task Post()
    {

        try
        {
            Header.Reason = Reasons.FirstOrDefault(b => b.Id == Header.ReasonTypeId)?.Reason;
            Header.DocumentStatusId = Enums.DocumentStatuses.Approved.ToInt();
            var response = await GrnService.UpdateGrnHeaderAndDetails(Header);
            Header = await GrnService.getSingleGrnHeader(response.Id);
            EnableDetailsEdit = false;
            EnableHeaderEdit = false;
            IsApproved = true;
            StateHasChanged();


        }
        catch (Exception)
        {
            Header.DocumentStatusId = Enums.DocumentStatuses.UnApproved.ToInt();
            StateHasChanged();
        }
    }
    /// <summary>
    /// On success header editing reopens while line editing stays off; on failure the local status
    /// returns to Approved.
    /// </summary>
    public async Task UnPost()
    {
        try
        {
            await GrnService.UnPostStockHeader(Header);
            Header.DocumentStatusId = Enums.DocumentStatuses.UnApproved.ToInt();
            EnableHeaderEdit = true;
            IsApproved = false;

            await GetActiveGrid().Refresh();

        }
        catch (Exception)
        {
            Header.DocumentStatusId = Enums.DocumentStatuses.Approved.ToInt();
            StateHasChanged();
        }
    }
    /// <summary>
    /// Removes the header, then reloads by POId and locks the page; any error is passed up to the
    /// caller.
    /// </summary>
    public async Task Delete()
    {
        try
        {
            await GrnService.DeleteGrnHeader(Header.Id);
            Header = await GrnService.getSingleGrnHeader(POId);
            EnableDetailsEdit = false;
            EnableHeaderEdit = false;
            IsApproved = true;

            StateHasChanged();

        }
        catch (Exception)
        {

            throw;
        }
    }
    /// <summary>
    /// UnPost shows only for adjustment-category reasons on a saved, approved, unchanged document
    /// when the user has the UnPost permission.
    /// </summary>
    public bool CheckShowUnPost()
    {
        if (ChosenReasonType.ReasonTypeCategoryId != Enums.ReasonTypeCategories.Adj.ToInt())
        {
            return false;
        }
        if (Header.DocumentStatusId == Enums.DocumentStatuses.Approved.ToInt() && IsApproved && !isNew && !IsChangesHappend && Perms.ContainsKey("UnPost"))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Post shows for a saved, unapproved, unchanged document that is not voided and is not in
    /// line-edit mode.
    /// </summary>
    public bool ShowPostButton()
    {
        if (!IsApproved && !isNew && !IsChangesHappend && Header.DocumentStatusId != Enums.DocumentStatuses.Voided.ToInt() && !EnableDetailsEdit)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Delete shows for adjustment-category reasons on a saved, unapproved, unchanged document when
    /// the user has DELETE permission.
    /// </summary>
    public bool CheckShowDelete()
    {
        if (ChosenReasonType.ReasonTypeCategoryId != Enums.ReasonTypeCategories.Adj.ToInt())
        {
            return false;
        }

        if (Perms.ContainsKey("DELETE") && !IsChangesHappend && Header.DocumentStatusId == Enums.DocumentStatuses.UnApproved.ToInt() && !isNew)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Changing the reason only refreshes the quantity and cost flags; it does not set
    /// IsChangesHappend.
    /// </summary>
    public void changesInReason(ChangeEventArgs<byte?, ReasonTypes> args)
    {
        CheckChoosenReason(args.ItemData);
    }
    public void changesInLocation(ChangeEventArgs<short, UserLocationAccessView> args)
    {
        IsChangesHappend = true;
    }
    public void ChangeInPOTerms(string input)
    {
        IsChangesHappend = true;
        Header.Remarks = input;
    }
    public async Task CloseActionSplit()
    {
        await ActionTooltip.CloseAsync();
    }
    /// <summary>
    /// Prefers the base GridComp grid and falls back to the grid inside AdjustmentDetailsGrid.
    /// </summary>
    public SfGrid<GrnDetail> GetActiveGrid()
    {
        return GridComp?.SfDetailsGrid ?? AdjustmentDetailsGrid.GridComp.SfDetailsGrid;
    }
    /// <summary>
    /// Needs at least one selected row and line editing on; a null DetailsGrid makes the comparison
    /// false.
    /// </summary>
    public bool AllowDeleteSelectedRows() => DetailsGrid?.SelectedRecords.Count > 0 && EnableDetailsEdit;

    /// <summary>
    /// When DetailsGrid exists, the selected rows are removed only from the header's lines in
    /// memory. Otherwise they are deleted through GrnService and the grid is refreshed.
    /// </summary>
    public async Task DeleteSelectedRecords()
    {
        var selectedGrid = GetActiveGrid();
        List<GrnDetail>? records = await selectedGrid?.GetSelectedRecordsAsync();


        if (DetailsGrid != null)
        {
            records.ForEach(x => Header.StockDetails.Remove(x));
            await DetailsGrid.Refresh();

        }
        else
        {

            await GrnService.DeleteDetails(records);
            await selectedGrid.Refresh();

        }
        await ActionTooltip.CloseAsync();

    }

    #region Transactions
    /// <summary>
    /// Puts the product ids of the selected rows into the Excel export parameters, or an empty list
    /// when nothing is selected or there is no grid.
    /// </summary>
    public void GetselectedProductsExport()
    {
        var Ids = GetActiveGrid()?.SelectedRecords?.Select(p => p.ProductId)?.ToList() ?? new();

        productExcelParameters.ProductsId = Ids;
    }

    /// <summary>
    /// Each incoming line is auto-filled one after another before all of them are appended, then
    /// the grid refreshes.
    /// </summary>
    public async Task FillList(IEnumerable<GrnDetail> NewDetails)
    {
        var NewGrnDetails = NewDetails.ToList();
        foreach (var details in NewGrnDetails)
        {
            await AutoFill(details);

        }
        Header.StockDetails.AddRange(NewGrnDetails);
        await GridComp.SfDetailsGrid.Refresh();
        await ActionTooltip.CloseAsync();

    }
    /// <summary>
    /// The base hook runs first, then the new row is blocked while duplicates or invalid lines
    /// exist.
    /// </summary>
    public async Task AddNewDetail()
    {

        BeforeAddNewDetail();
        if (await HasDuplicates() || !await ValidateInsertedDetails())
        {
            return;
        }
        await AddNewDetailToGrid();

    }
    /// <summary>
    /// The line is removed only in memory; saving makes it permanent.
    /// </summary>
    public async Task RowDeleted(BeforeBatchDeleteArgs<GrnDetail> args)
    {

        Header.StockDetails.Remove(args.RowData);       //changes in database not done because user not save
        await ActionTooltip.CloseAsync();

        IsChangesHappend = true;

    }

    public void CheckHeaderFields(BeforeBatchAddArgs<GrnDetail> args)
    {
        IsEditing = false;
    }

    /// <summary>
    /// The Add button is found by its icon and Actions by its translated text, so the second match
    /// depends on the dictionary entry. Both cancel the grid's default action.
    /// </summary>
    public async Task ToolbarClickHandler(Syncfusion.Blazor.Navigations.ClickEventArgs args)
    {

        if (args.Item.PrefixIcon == "e-add")
        {
            await AddNewDetail();
            args.Cancel = true;
        }
        if (args.Item.Text == TranslateTxt("Actions"))
        {
            GetselectedProductsExport();
            await ActionTooltip.OpenAsync();
            args.Cancel = true;
        }

    }
    /// <summary>
    /// Records whether the header checkbox caused the selection change, then re-renders.
    /// </summary>
    public void RowSelectHandler(RowSelectEventArgs<GrnDetail> args)
    {
        HeaderCheckboxClicked = args.IsHeaderCheckboxClicked;
        RefreshAfterRowSelection();

    }
    public void RowDeselectingHandler(RowDeselectEventArgs<GrnDetail> args)
    {

        HeaderCheckboxClicked = args.IsHeaderCheckboxClicked;
        RefreshAfterRowSelection();

    }
    /// <summary>
    /// New documents skip updating the export ids.
    /// </summary>
    public void RefreshAfterRowSelection()
    {
        StateHasChanged();
        if (isNew)
        {
            return;
        }
        GetselectedProductsExport();

    }
    /// <summary>
    /// A null code returns the marker string; any other value, including an empty one, returns an
    /// empty string.
    /// </summary>
    public string ValidateProductCode(string productCode)
    {
        if (productCode == null)
        {
            return "invalid-product-code";
        }
        return string.Empty;
    }
    #endregion
    /// <summary>
    /// Picking the line's current product does nothing. An empty sku clears the line; any other
    /// code goes through AutoFill.
    /// </summary>
    public async Task NameChosen(string sku, int? productId, GrnDetail grnDetail)
    {
        if (productId == grnDetail.ProductId)
        {
            return;
        }
        IsChangesHappend = true;
        grnDetail.ProductCode = sku;
        if (sku.IsNullOrEmpty())
        {
            grnDetail.ClearStockDetail();
            return;
        }
        await AutoFill(grnDetail);

    }

    /// <summary>
    /// Converts the unit cost from the previous unit to the new one; the first selection, which has
    /// no previous unit, leaves the cost unchanged.
    /// </summary>
    public void ChangeUOMCalculatePrice(UOMChooseArgs args, GrnDetail detail)
    {
        if (args.PrevChosenUnit != null)
        {
            detail.UnitCost = detail.ConvertPriceFromChoosenUnitToOtherChosenUnit(detail.UnitCost, args.PrevChosenUnit.UnitOfMeasure.UnitTypeId, args.PrevChosenUnit.PackUnits);

        }

    }
    /// <summary>
    /// Base quantities pass through, smaller units divide by the ratio and bigger units multiply:
    /// qty 12 with ratio 6 gives 2 for smaller and 72 for bigger. A zero ratio on a smaller unit
    /// gives 0, as does an unknown type.
    /// </summary>
    public double? ConvertFromBaseToUnit(double? qty, byte unitTypeId, decimal unitRatio) => unitTypeId switch
    {
        (byte)SoldaRa.Shared.Enums.UOMTypes.BASE => qty,
        (byte)SoldaRa.Shared.Enums.UOMTypes.SMALLER => unitRatio == 0 ? 0 : qty / (double)unitRatio,
        (byte)SoldaRa.Shared.Enums.UOMTypes.BIGGER => qty * (double)unitRatio,
        _ => 0
    };
    /// <summary>
    /// Adds GetTotalCost over all lines and formats the sum with the company currency format.
    /// </summary>
    public string GetTotalCostSum()
    {
        double totalCost = 0;

        foreach (var det in Header.StockDetails)
        {
            totalCost += GetTotalCost(det);
        }
        return string.Format(UserCurrencyFormat, totalCost);
    }

    /// <summary>
    /// With QtyDiffChange off the result is UnitCost × QtyDifference, with null as 0 and the sign
    /// kept. Otherwise it is the absolute value of UnitCost × Qty, so cost 5 and Qty -3 give 15.
    /// </summary>
    public double GetTotalCost(GrnDetail PODetail) => !QtyDiffChange ? PODetail.UnitCost * PODetail.QtyDifference.GetValueOrDefault() : Math.Abs(PODetail.UnitCost * PODetail.Qty);

    #region AutoFill
    /// <summary>
    /// Tries the code as a SKU, then as a reference, then as a barcode, and records the last type
    /// tried in ProductCodeTypeId. If nothing matches, the line is cleared and the user is asked
    /// whether to create a product.
    /// </summary>
    public async Task AutoFill(GrnDetail PODetail)
    {
        try
        {

            // Remembers the line so that the new-product and dialog callbacks fill the same row.
            PODetailToEdit = PODetail;
            var product = await httpClientHelper.Get<IEnumerable<ProductForSearch>>("api/Helper/SearchProduct?PoductSku=" + PODetail.ProductCode, true);
            PODetail.ProductCodeTypeId = (byte)Enums.ProductCodeTypes.SKU;
            if (product.Count() == 0)
            {
                product = await httpClientHelper.Get<IEnumerable<ProductForSearch>>("api/Helper/SearchProduct?productRefrence=" + PODetail.ProductCode, true);
                PODetail.ProductCodeTypeId = (byte)Enums.ProductCodeTypes.Reference;
                if (product.Count() == 0)
                {
                    product = await httpClientHelper.Get<IEnumerable<ProductForSearch>>("api/Helper/SearchProduct?barcode=" + PODetail.ProductCode, true);
                    PODetail.ProductCodeTypeId = (byte)Enums.ProductCodeTypes.Barcode;

                }
            }
            if (product.Count() == 0)
            {
                PODetail.ClearStockDetail();

                if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "en")
                {
                    _ToastService.ShowWarning(TranslateTxt("Cannot find Product"));
                }
                else
                {
                    _ToastService.ShowWarning(TranslateTxt("Cannot find Product"));
                }

                _ConfirmationService.ShowConfirmation(async () => { await OpenAddNewProductDialog(); }, TranslateTxt("Do you want to add a new product?"), "", TranslateTxt("Yes"), TranslateTxt("No"));
            }
            else
            {
                var prod = product.First();

                // An InventoryDetailException thrown from here onward clears the line and shows
                // its translated message.
                ValidateProductIsActive(prod);
                PODetail.ProductId = prod.Id;
                PODetail.ProductName = prod.ProductName;
                PODetail.Products = prod.ConvertToProductPO();
                //set product packages
                SetProductUnit(PODetail);
                PODetail.CurrencyRate = CurrencyRate;

                PODetail.ReasonTypeId = Header.ReasonTypeId;
                PODetail.HasProduct = true;
                // Gets the stock summary for this product at the target location as of the
                // document date. Unit cost is the company average cost converted by the line's
                // package unit, with null giving 0.
                var summary = await GrnService.GetProductStockSummary(PODetail.ProductId, Header.TargetLocationId, Header.DocumentDate, Header.Id);
                double unitCost = GrnService.ConvertFromUnitToBase(summary.CompanyAvgCost, PODetail.PackageUnitTypeId, PODetail.PackageUnitRatio).GetValueOrDefault();

                PODetail.UnitCost = unitCost;
                PODetail.LandingCost = summary.LatestLandingCost;
                PODetail.AvgCost = summary.CompanyAvgCost;
                PODetail.StockQuantity = summary.LocationStockQty;



            }
            // Writes the updated line back to its grid row by TempKey, then runs the AfterAutoFill
            // hook.
            await DetailsGrid.SetRowDataAsync(PODetail.TempKey, PODetail);

            await AfterAutoFill(PODetail);

        }
        catch (InventoryDetailException e)
        {
            PODetail.ClearStockDetail();

            _ToastService.ShowWarning(TranslateTxt(e.Message));
        }
        catch (Exception e)
        {
            _ToastService.ShowWarning(e.Message ?? "");
        }

        return;
    }
    /// <summary>
    /// Each dialog callback sets the code on the remembered line and reruns AutoFill; the barcode
    /// and reference callbacks also close grid editing.
    /// </summary>
    public async Task SaveSearchedProduct(ProductForSearch SelectedProduct)
    {
        PODetailToEdit.ProductCode = SelectedProduct.Sku;
        await AutoFill(PODetailToEdit);
    }
    public async Task NewBarcodeAdded(string barcode)
    {
        PODetailToEdit.ProductCode = barcode;
        await AutoFill(PODetailToEdit);
        await DetailsGrid.CloseEditAsync();
    }
    public async Task NewProRefAdded(string proRef)
    {
        PODetailToEdit.ProductCode = proRef;
        await AutoFill(PODetailToEdit);
        await DetailsGrid.CloseEditAsync();
    }
    #endregion
    #region Validations
    private async Task<bool> HasDuplicates()
    {
        if (DetailsGrid != null)
        {
            await DetailsGrid.EndEditAsync();
        }

        var duplicate = Header.StockDetails
           .GroupBy(c => new { c.ProductId, c.UnitOfMeasuresId })
           .Where(g => g.Skip(1).Any()).SelectMany(c => c);
        if (duplicate.Count() > 0)
        {
            var index = string.Join(",", duplicate.Select(x => x.LineNumber));
            _ToastService.ShowWarning(TranslateTxt("A product cannot have more than one entry with the same product unit. Please review lines") + " " + index);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Stops at the first line the service rejects and rethrows its translated message with the
    /// line number.
    /// </summary>
    private void ValidateDetails()
    {
        foreach (var det in Header.StockDetails)
        {
            try
            {
                GrnService.ValidateAdjustmentDetail(det, ChosenReasonType);
            }
            catch (InventoryDetailException e)
            {

                throw new InventoryDetailException(TranslateTxt("Please check value") + $" ({TranslateTxt(e.Message)}) =. {TranslateTxt("At line")} " + det.LineNumber.ToString(), "");

            }
        }

    }

    /// <summary>
    /// Checks pending added rows, then the header's lines, then pending changed rows, stopping at
    /// the first invalid one, which has already shown its warning.
    /// </summary>
    private async Task<bool> ValidateInsertedDetails()
    {

        var batch = await DetailsGrid.GetBatchChangesAsync();

        var newlyAdded = batch.AddedRecords;

        var updatedlyAdded = batch.ChangedRecords;


        foreach (var det in newlyAdded)
        {
            if (!IsDetailValid(det))
                return false;
        }
        foreach (var det in Header.StockDetails)
        {
            if (!IsDetailValid(det))
                return false;
        }
        foreach (var det in updatedlyAdded)
        {
            if (!IsDetailValid(det))
                return false;
        }
        return true;
    }
    #endregion

    #region HelperFunctions
    /// <summary>
    /// Rejects inactive products, empty codes, Qty of zero or less when QtyDiffChange is on, and
    /// cost of zero or less when AllowCostChange is on. Each failure shows a translated message
    /// with the row number.
    /// </summary>
    private bool IsDetailValid(GrnDetail detail)
    {
        if (detail.Products?.Disabled ?? false)
        {
            var txt = PODictionary.ReplaceAndTranslateTxt2($"Product inactive at row: [{detail.LineNumber}]");

            _ToastService.ShowWarning(txt);
            return false;
        }

        if (detail.ProductCode.IsNullOrEmpty())
        {
            var txt = PODictionary.ReplaceAndTranslateTxt2($"Please check ([{TranslateTxt("Product Code")}]) at row: [{detail.LineNumber}]");
            _ToastService.ShowWarning(txt);
            return false;
        }
        if (QtyDiffChange && detail.Qty <= 0)
        {
            var txt = PODictionary.ReplaceAndTranslateTxt2($"Please check ([{GetColumnQtyName()}]) at row: [{detail.LineNumber}]");
            _ToastService.ShowWarning(txt);

            return false;

        }
        if (AllowCostChange && detail.UnitCost <= 0)
        {
            var txt = PODictionary.ReplaceAndTranslateTxt2($"Please check ([{TranslateTxt("Cost")}]) at row: [{detail.LineNumber}]");
            _ToastService.ShowWarning(txt);

            return false;
        }

        return true;
    }

    /// <summary>
    /// The quantity column caption follows the reason's Stock flag.
    /// </summary>
    public string GetColumnQtyName()
    {
        if (StockQuantityChange == false)
        {
            return TranslateTxt("Qty Difference");

        }

        return TranslateTxt("Physical Qty");

    }
    #endregion

    #region SearchProductComponent
    private async Task OpenAddNewProductDialog()
    {
        await CreateProductDialogRef.OpenDialogFromTransactions();
    }
    public async Task ShowProductSearchModel(GrnDetail PODetail)
    {
        PODetailToEdit = PODetail;
        await SearchModal.ShowModal();
    }
    /// <summary>
    /// F9 opens product search only while lines are editable; Enter and ArrowDown move down,
    /// ArrowUp moves up.
    /// </summary>
    public async Task OnKeyDown(KeyboardEventArgs args, GrnDetail PODetail)
    {
        if (args.Key == "F9" && EnableDetailsEdit)
        {
            await ShowProductSearchModel(PODetail);
        }
        else if (args.Key == "Enter" || args.Key == "ArrowDown")
        {
            await GridMovement(PODetail);
        }
        else if (args.Key == "ArrowUp")
        {
            await GridMovement(PODetail, false);

        }
    }
    /// <summary>
    /// Looks for the neighbouring line by LineNumber. Moving down past the last line adds a new
    /// line; every other case does nothing here.
    /// </summary>
    public async Task GridMovement(TransactionDetailParentView prevDetail, bool isDown = true)
    {
        var targetTempKey = Header.StockDetails.FirstOrDefault(x => x.LineNumber == prevDetail.LineNumber + (isDown ? 1 : -1))?.TempKey;

        if (targetTempKey == null)
        {
            if (isDown)
            {
                await AddNewDetail();
            }
        }
    }
    #endregion

}
