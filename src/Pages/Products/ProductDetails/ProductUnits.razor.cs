/*
 * Manages a product's units of measure, and each unit's barcodes and retail prices, through grids
 * and edit dialogs. OnParametersSetAsync loads the category's units, the units still free to add
 * and the base unit, which is the one with PackUnits of 1. The unit grid's action handler
 * intercepts add, edit, save and delete, checks each with ProductsService, and then updates
 * UnitsListDto itself and refreshes the grid. The barcode and retail grids cancel their built-in
 * editing and open dialogs instead; the dialogs share the EditBarcode and EditingRetail state, and
 * their save methods patch the nested lists inside UnitsListDto. Exceptions in the handlers go to
 * the cascading Error's ProcessError.
 */
using Blazored.Toast.Services;
using EldeLin.Blazor.Shared.Services.InventoryServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.RenderTree;
using QRCoder;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.TreeGrid;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Web;
using SoldaRa.PointOfSale;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Pages.Products;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.Shared;
using GaldaTra.Common.ViewModels.BarcodePrinting;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.ViewModels.Products.Pricing;
using GaldaTra.Common.ViewModels.UOM;

namespace GaldaTra.Common.Pages.Products.ProductDetails
{
    public class ProductUnitsBase : ComponentBase
    {
        #region Parameters
        [Parameter] public int ScreenId { get; set; }
        [Parameter] public int ProductId { get; set; }
        /// <summary>
        /// Units of this product. Most methods dereference it with ! and assume it is set; only the
        /// add path creates it when null. After a save it is replaced by a new list sorted by
        /// PackUnits.
        /// </summary>
        [Parameter] public List<ProductUnitsDto>? UnitsListDto { get; set; }
        [Parameter] public Dictionary<string, string> Perms { get; set; } = new();
        [Parameter] public string ProductName { get; set; } = string.Empty;
        [Parameter] public string ProductName2 { get; set; } = string.Empty;
        /// <summary>
        /// A null value falls back to category 1 when units are loaded.
        /// </summary>
        [Parameter] public int? UnitCategory { get; set; } = 1;
        /// <summary>
        /// Used for profit and price. When it is null or not positive, GetProfit returns 0 and
        /// ProfitFromPrice leaves the profit alone.
        /// </summary>
        [Parameter] public double? ProductCost { get; set; } = 0;
        [Parameter] public ProductTax SalesTax { get; set; } = new();
        /// <summary>
        /// Decides how SalesTax enters the profit and price math. When true, the retail is used as
        /// it is. When false, TaxPercentage of the retail is taken off before profit is computed.
        /// </summary>
        [Parameter] public bool TaxPolicy { get; set; } = true;
        [Parameter] public bool Expires { get; set; }
        /// <summary>
        /// Every new retail price is created for this group, and a unit may hold only one retail
        /// per group.
        /// </summary>
        [Parameter] public PriceGroups LocationPriceGroup { get; set; } = new();
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public EventCallback<bool> DisabledChanged { get; set; }
        /// <summary>
        /// When false, an existing retail price cannot be opened for editing.
        /// </summary>
        [Parameter] public bool AllowEditingPrice { get; set; }
        [Parameter] public bool ShowBarcode { get; set; } = true;
        #endregion Parameters

        #region Cascading Parameters

        [CascadingParameter] public Error Error { get; set; } = new Error();
        #endregion Cascading Parameters

        #region Injected Objects
        [Inject] public DictionaryService DictionarySrv { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; } = new();
        [Inject] public IToastService ToastService { get; set; }
        [Inject] public SharedAuthService SharedAuthService { get; set; }
        [Inject] public UserLocationAccessService UserLocationAccessService { get; set; }
        [Inject] public ProductsService ProductsService { get; set; }
        [Inject] public UnitsOfMeasureService UOMService { get; set; }
        [Inject] public BarcodeSetupService BarcodeSetupService { get; set; }

        #endregion Injected Objects

        #region Variables
        /// <summary>
        /// Set by the unit grid handlers to tell whether the row being edited may change.
        /// CannotEditMessage holds the translated reason, or is empty.
        /// </summary>
        public bool CanEditUnit { get; set; }

        public SfGrid<ProductUnitsDto> UnitsGrid { get; set; } = new();
        public List<UnitOfMeasureDto> UoMList { get; set; } = new();
        /// <summary>
        /// Units offered when a unit row is added or edited. Each grid action recomputes it from
        /// UoMList.
        /// </summary>
        public List<UnitOfMeasureDto> AvaliableUnits { get; set; } = new();
        /// <summary>
        /// First unit whose PackUnits is 1. Its Id is compared to block editing the base unit.
        /// </summary>
        public ProductUnitsDto baseUnit { get; set; } = new();

        /// <summary>
        /// Assigned only when Perms has an "ADD" key; otherwise it stays null.
        /// </summary>
        public List<string> ToolbarAddRetail { get; set; }
        public SfGrid<RetailDto> RetailsGrid { get; set; } = new();
        public RetailDto EditingRetail { get; set; } = new();
        public bool RetailEditDialog { get; set; }
        public byte companyid { get; set; }
        public string CannotEditMessage { get; set; } = string.Empty;

        public SfGrid<BarcodeDto> BarcodesGrid { get; set; } = new();
        public SfTextBox BarcodeTextBox { get; set; } = new();

        /// <summary>
        /// Input attributes for the barcode box. The dialogs replace the whole dictionary, with a
        /// max length of 5 for scale barcodes (type 2) and 20 for any other type.
        /// </summary>
        public Dictionary<string, object> MaxBarcodeChars { get; set; } = new()
        {
            {"maxlength","20"}

        };
        /// <summary>
        /// Thirty characters matches the cut-off SaveBarcode uses when it fills a blank description
        /// from the product name.
        /// </summary>
        public Dictionary<string, object> MaxBarcodeDescriptionChars { get; set; } = new()
        {
            {"maxlength","30"}

        };
        /// <summary>
        /// Translated length hint shown with the barcode box. It is cleared each time the dialog
        /// opens.
        /// </summary>
        public string BarcodeLengthRestriction { get; set; } = string.Empty;
        public bool BarcodeEditDialog { get; set; }
        /// <summary>
        /// Barcode text as it stood when the edit dialog opened for an existing barcode.
        /// </summary>
        public string CurrentlyEditedBarcode { get; set; } = string.Empty;
        public BarcodeDto EditBarcode { get; set; } = new();
        public string BarcodeEditDialogHeader { get; set; } = string.Empty;
        public byte decimalplaces { get; set; } = new();
        public SfTooltip BarcodeTooltip { get; set; } = new();
        public SfTooltip ExpiryDateTooltip { get; set; } = new();
        public string BarcodeTooltipMsg { get; set; } = string.Empty;
        /// <summary>
        /// Set to false when the barcode being edited is system generated, has transactions, or is
        /// in use in an active shift.
        /// </summary>
        public bool enableBarcodeEdit { get; set; } = true;
        #endregion Variables


        #region MethodsHandlers
        /// <summary>
        /// Reads the active company's id and decimal places once. The catch rethrows, so any
        /// failure propagates unchanged.
        /// </summary>
        protected override void OnInitialized()
        {
            try
            {
                companyid = SharedAuthService.ActiveCompany.Id;
                decimalplaces = SharedAuthService.ActiveCompany.DecimalPlaces;
            }
            catch (Exception) { throw; }
        }
        /// <summary>
        /// Runs on every parameter change, so the category's units are fetched again each time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Without an "ADD" permission, ToolbarAddRetail is left as it was.
                if (Perms.ContainsKey("ADD"))
                {
                    ToolbarAddRetail = new() { "Add" };
                }
                IEnumerable<UnitOfMeasureDto> units = await UOMService.GetUnitsByCategory(UnitCategory.GetValueOrDefault(1));
                UoMList = units.ToList();
                // Excludes any unit already used by this product. Example: if the category has
                // Piece, Box and Carton and the product has Piece, then Box and Carton remain.
                AvaliableUnits = UoMList.Where(u => !UnitsListDto!.Any(p => p.UnitOfMeasureId == u.Id)).ToList();
                baseUnit = UnitsListDto!.FirstOrDefault(u => u.PackUnits == 1)!;
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }


        /// <summary>
        /// After rows bind, every group and detail row is expanded.
        /// </summary>
        public async Task OnDataBound(RowDataBoundEventArgs<ProductUnitsDto> args)
        {
            await UnitsGrid.ExpandAllGroupAsync();
            await UnitsGrid.ExpandAllDetailRowAsync();
        }

        public async Task UnitsActionBeginHandler(ActionEventArgs<ProductUnitsDto> args)
        {

            try
            {
                // The add is cancelled up front and re-allowed only if some unit can still be
                // chosen. Units used by rows whose AllowChanging is true stay offered, so a
                // changeable row's unit may reappear. Example: Piece locked and Box changeable
                // leaves Box and Carton.
                if (args.RequestType == Syncfusion.Blazor.Grids.Action.Add)
                {
                    args.Cancel = true;
                    AvaliableUnits = UoMList.Where(u => !UnitsListDto!.Any(p => p.UnitOfMeasureId == u.Id && !p.AllowChanging)).ToList();
                    if (AvaliableUnits.Count() == 0)
                    {
                        ToastService.ShowWarning(TranslateTxt("No More Units to Add"));
                    }
                    else
                    {
                        CanEditUnit = true;
                        CannotEditMessage = string.Empty;
                        args.Cancel = false;
                    }
                }
                // Checks run in a fixed order: base unit, then transactions, then AllowChanging.
                // The edit itself is never cancelled; CanEditUnit carries the verdict.
                // AvaliableUnits starts as the full list, so a locked row can still show its unit.
                if (args.RequestType == Syncfusion.Blazor.Grids.Action.BeginEdit)
                {

                    bool hasTrans = await ProductsService.ProductUnitHasTransaction(args.Data!.Id);
                    AvaliableUnits = UoMList;
                    if (args.Data.Id == baseUnit!.Id)
                    {
                        CannotEditMessage = TranslateTxt("Cannot Edit Base Unit");
                        CanEditUnit = false;
                    }
                    else if (hasTrans)
                    {
                        CannotEditMessage = TranslateTxt("Cannot Edit This Unit because it has Transactions");
                        CanEditUnit = false;
                    }
                    else
                    {
                        if (args.Data!.AllowChanging == false)
                        {
                            CannotEditMessage = TranslateTxt("Cannot Change the packing of this unit");
                        }
                        else
                        {
                            CannotEditMessage = string.Empty;
                        }
                        CanEditUnit = true;
                        AvaliableUnits = UoMList.Where(u => !UnitsListDto!.Any(p => p.UnitOfMeasureId == u.Id && !p.AllowChanging)).ToList();

                        // The row's current unit may be excluded by the filter above. It is added
                        // back so the dropdown can show the selected value.
                        if (!AvaliableUnits.Any(u => u.Id == args.Data.UnitOfMeasureId))
                        { AvaliableUnits.Add(UoMList.FirstOrDefault(u => u.Id == args.Data.UnitOfMeasureId)!); }
                    }
                }
                // The grid's own save is always cancelled. The row is persisted through the
                // service, and UnitsListDto is rebuilt here.
                if (args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
                {
                    args.Cancel = true;
                    if (args.Data.UnitOfMeasureId == 0)
                    {
                        ToastService.ShowWarning(TranslateTxt("must select a unit"));
                        return;
                    }
                    if(args.Data.PackUnits <=0)
                    {
                        ToastService.ShowWarning("Pack Units must be greater than zero");
                        return;
                    }
                    // Any existing unit with the same packing blocks the save, unless an edit
                    // keeps its packing (the match is the row itself). Example with packs 1 and
                    // 12: adding 12 is refused, changing 12 to 1 is refused, and changing 12 to 24
                    // passes.
                    if (UnitsListDto!.Any(u => u.PackUnits.Equals(args.Data.PackUnits)))
                    {
                        if (args.PreviousData != null)
                        {
                            if (args.PreviousData.PackUnits != args.Data.PackUnits)
                            {
                                ToastService.ShowWarning(TranslateTxt("A Unit with this Packing Already Exists"));
                                return;
                            }
                        }
                        if (args.Action == "Add")
                        {
                            ToastService.ShowWarning(TranslateTxt("A Unit with this Packing Already Exists"));
                            return;
                        }
                    }

                    if (args.Action == "Add")
                    {
                        args.Data.ProductId = ProductId;

                        var data = await ProductsService.CreateProductUnit(args.Data);
                        // The returned unit gets its display name by looking up its
                        // UnitOfMeasureId in UoMList.
                        data.UoMName = UoMList.FirstOrDefault(u => u.Id == args.Data.UnitOfMeasureId)!.UnitName;
                        if (UnitsListDto == null)
                        {
                            UnitsListDto = new();
                        }
                        UnitsListDto.Add(data);
                        // Sorting by PackUnits keeps the base unit first, and a new list instance
                        // is assigned.
                        UnitsListDto = UnitsListDto.OrderBy(u => u.PackUnits).ToList();
                        await UnitsGrid.Refresh();

                    }
                    else
                    {
                        // The server's result replaces the row at its index before the list is
                        // re-sorted and the grid refreshed.
                        args.Data = await ProductsService.UpdateProductUnit(args.Data);
                        args.Data.UoMName = UoMList.FirstOrDefault(u => u.Id == args.Data.UnitOfMeasureId)!.UnitName;
                        await UnitsGrid.UpdateRowAsync(args.RowIndex, args.Data);
                        UnitsListDto = UnitsListDto.OrderBy(u => u.PackUnits).ToList();
                        await UnitsGrid.Refresh();

                    }
                }
                // Refusals are checked in order: transactions, then attached retails or barcodes,
                // then base packing. On any refusal Cancel stays true and the row is kept.
                if (args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
                {
                    args.Cancel = true;
                    bool hasTrans = await ProductsService.ProductUnitHasTransaction(args.Data.Id);
                    if (hasTrans)
                    {
                        ToastService.ShowWarning(TranslateTxt("Cannot delete a unit that has transactions"));
                    }
                    else
                    if (args.Data.ProductRetails != null && args.Data.ProductRetails.Count() > 0 || args.Data.ProductBarcodes != null && args.Data.ProductBarcodes.Count() > 0)
                    {
                        ToastService.ShowWarning(TranslateTxt("Cannot Delete a unit if it has Retails or Barcodes"));
                    }
                    else if (args.Data.PackUnits == 1)
                    {
                        ToastService.ShowWarning(TranslateTxt("Cannot Delete Base Unit"));
                    }
                    else
                    {
                        // Cancel is cleared after the delete call, so the grid removes the row only
                        // once the server has deleted it.
                        await ProductsService.DeleteProductUnit(args.Data.Id, false);
                        args.Cancel = false;
                        ToastService.ShowSuccess(" \" " + args.Data.UoMName + "\" " + TranslateTxt("Deleted Successfully"));
                    }

                }
                // Redraws the grid from UnitsListDto when an edit or add is abandoned.
                if (args.RequestType == Syncfusion.Blazor.Grids.Action.Cancel)
                {
                    await UnitsGrid.Refresh();
                }


            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }

        }



        /// <summary>
        /// Copies the chosen unit's name and AllowChanging flag into the row being edited. Any row
        /// other than the base unit also takes the unit's UnitRatio as its packing. Example:
        /// choosing a Box with ratio 12 sets PackUnits to 12, while the base row keeps 1.
        /// </summary>
        public void UnitChange(SelectEventArgs<UnitOfMeasureDto> e, ProductUnitsDto productUnit)
        {
            productUnit.UoMName = e.ItemData.UnitName;
            productUnit.AllowChanging = e.ItemData.AllowChanging;

            if (productUnit.AllowChanging == false)
            {
                CannotEditMessage = TranslateTxt("Cannot Change the packing of this unit");
            }
            else
            {
                CannotEditMessage = string.Empty;
            }
            if (productUnit.Id != baseUnit!.Id)
            {
                productUnit.PackUnits = e.ItemData.UnitRatio;
            }

            // Lets the grid render again so the changed row values appear.
            UnitsGrid.PreventRender(false);
        }

        /// <summary>
        /// Ends an open edit, which raises the Save request that UnitsActionBeginHandler handles.
        /// When nothing is being edited, it does nothing.
        /// </summary>
        public async Task SaveUnitGrid()
        {
            if (UnitsGrid.IsEdit)
            {
                await UnitsGrid.EndEditAsync();
            }
        }

        public async Task BarcodeGridEventHandler(ActionEventArgs<BarcodeDto> args, int UnitId)
        {
            try
            {
                // EditBarcode is set before the dialog opens because the dialog's edit branch
                // reads the barcode from it.
                if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.BeginEdit))
                {
                    args.Cancel = true;
                    EditBarcode = args.Data;
                    await OpenBarcodeEditDialog(UnitId, args.Data.UnitName, args.Data.Id);
                }

                // Both checks finish before either result is used, and the transactions message
                // takes priority. A null barcode is sent as an empty string.
                if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Delete))
                {
                    args.Cancel = true;
                    var Hastrans = await ProductsService.BarcodeHasTransactions(args.RowData.Barcode ?? "");
                    var barcodeInUse = await ProductsService.BarcodeBeingUsedInShift(args.RowData.Barcode ?? "");
                    if (Hastrans)
                    {
                        ToastService.ShowWarning(TranslateTxt("Cannot Delete barcode that has Transactions"));
                        return;
                    }

                    if (barcodeInUse)
                    {
                        ToastService.ShowWarning(TranslateTxt("CANNOT DELETE BARCODE during an active shift!"));
                        return;
                    }
                    // On success the grid is allowed to drop the row, and the barcode is deleted
                    // on the server.
                    args.Cancel = false;
                    await ProductsService.DeleteBarcode(args.Data.Id);
                    ToastService.ShowSuccess(TranslateTxt("Barcode Deleted"));

                }

            }
            catch (Exception ex)
            {
                await Error!.ProcessError(ex);
            }


        }

        /// <summary>
        /// A null BarcodeId opens the dialog for a new barcode of type 1 on the given unit.
        /// Otherwise it edits the barcode already placed in EditBarcode by the caller, asking the
        /// service whether that barcode has transactions or is in use in a shift.
        /// </summary>
        public async Task OpenBarcodeEditDialog(int unitId, string UnitName, int? BarcodeId)
        {
            BarcodeLengthRestriction = string.Empty;
            if (BarcodeId == null)
            {
                BarcodeEditDialogHeader = TranslateTxt("New Barcode for") + " (" + UnitName + ")";
                EditBarcode = new()
                {
                    ProductUnitId = unitId,
                    UnitName = UnitName,
                    BarcodeTypeId = 1 // Default to UPC
                };
                ProductUnitsDto? ThisUnit = UnitsListDto!.FirstOrDefault(u => u.Id == unitId);
                // Creates the unit's barcode list if missing, so SaveBarcode can append to it.
                if (ThisUnit != null && ThisUnit.ProductBarcodes == null)
                {
                    ThisUnit.ProductBarcodes = new List<BarcodeDto>();
                }
                enableBarcodeEdit = true;
                MaxBarcodeChars = new()
                {
                    {"maxlength","20"}
                };

            }
            else
            {
                var Hastrans = await ProductsService.BarcodeHasTransactions(EditBarcode.Barcode);
                var barcodeInUse = await ProductsService.BarcodeBeingUsedInShift(EditBarcode.Barcode);
                CurrentlyEditedBarcode = EditBarcode.Barcode;
                // Scale barcodes (type 2) are limited to 5 characters and show the five-digit
                // hint; other types allow 20.
                if (EditBarcode.BarcodeTypeId == 2)
                {
                    MaxBarcodeChars = new()
                    {
                        {"maxlength","5"}
                    };
                    BarcodeLengthRestriction = TranslateTxt("Scale Barcodes Must Be 5 digits");
                }
                else
                {
                    MaxBarcodeChars = new()
                    {
                        {"maxlength","20"}
                    };
                    BarcodeLengthRestriction = string.Empty;
                }

                if (EditBarcode.IsSystemGenerated || Hastrans || barcodeInUse)
                {
                    enableBarcodeEdit = false;

                }
                else
                {
                    enableBarcodeEdit = true;
                }
                BarcodeEditDialogHeader = TranslateTxt("Edit") + $" [{EditBarcode.Barcode}]";

            }
            BarcodeEditDialog = true;
        }

        /// <summary>
        /// Validates in order: uniqueness, then format by type, then minimum length for existing
        /// barcodes, then expiry date. It then fills blank descriptions and creates or updates.
        /// Each failed check shows a tooltip or hint and returns before anything is saved.
        /// </summary>
        public async Task SaveBarcode()
        {
            BarcodeDto? barcodex = null;
            // The lookup runs only for a trimmed length above 4, with the barcode URL-encoded. A
            // match counts as a conflict only when its Id differs, so re-saving a barcode
            // unchanged passes.
            if (EditBarcode.Barcode != null && EditBarcode.Barcode.Trim().Length > 4)
            {
                barcodex = await ProductsService.CheckBarcode(HttpUtility.UrlEncode(EditBarcode.Barcode));
            }
            if (barcodex != null && barcodex.Id != EditBarcode.Id)
            {
                BarcodeTooltipMsg = TranslateTxt("Barcode Already Exists");
                await BarcodeTooltip.OpenAsync();
                return;
            }
            if (EditBarcode.BarcodeTypeId == 1)
            {
                if (!StringExtensions.englishAndNumbersPattern(EditBarcode.Barcode))
                {
                    BarcodeTooltipMsg = TranslateTxt("English Letters and Numbers Only");
                    await BarcodeTooltip.OpenAsync();
                    return;
                }

            }
            else if (EditBarcode.BarcodeTypeId == 2)
            {
                // Scale barcodes must be exactly five digits. Example: "12345" passes, while
                // "1234a" and "123456" fail.
                if (!CheckScaleBarcodeLength(EditBarcode.Barcode ?? "") || !ScaleBarcodeNumbersOnly(EditBarcode.Barcode ?? ""))
                {
                    await BarcodeTextBox.FocusAsync();
                    BarcodeLengthRestriction = TranslateTxt("Scale Barcodes Must Be 5 digits");
                    return;
                }
            }
            // Applies only to barcodes that already exist (Id not 0).
            if (EditBarcode.Id != 0)
            {
                if (EditBarcode.BarcodeTypeId == 1 && EditBarcode.Barcode.Length < 4)//only check if UPC, EANs can start with 0s
                {
                    await BarcodeTextBox.FocusAsync();
                    BarcodeLengthRestriction = TranslateTxt("barcode Must have at least 4 digits");
                    return;
                }

            }
            // For products that expire, the save waits until an expiry date is set.
            if (Expires)
            {
                if (!EditBarcode.ExpiryDate.HasValue)
                {
                    await ExpiryDateTooltip.OpenAsync();
                    return;
                }
            }
            // A blank description takes the first 30 characters of the product name. Example: a
            // 45-character name gives its first 30.
            if (EditBarcode.ShortDescription.Trim().Length == 0)
            {
                EditBarcode.ShortDescription = ProductName.Substring(0, Math.Min(30, ProductName.Length));
            }
            if (EditBarcode.ForeignDescription.Trim().Length == 0)
            {
                // The foreign description uses ProductName2 whenever it is not null, and
                // ProductName otherwise.
                EditBarcode.ForeignDescription = ProductName2!=null? ProductName2.Substring(0, Math.Min(30, ProductName2.Length)): ProductName.Substring(0, Math.Min(30, ProductName.Length));
            }
            if (EditBarcode.Id == 0)
            {
                // The print type is kept from the form and set again on the object the service
                // returns, since that object replaces EditBarcode.
                string barcodetype = EditBarcode.BarcodePrintType;
                var data = await ProductsService.CreateBarcode(EditBarcode);
                EditBarcode = data;
                EditBarcode.BarcodePrintType = barcodetype;
                // Appends to the unit's barcode list, which OpenBarcodeEditDialog created if it
                // was missing.
                UnitsListDto!.First(u => u.Id == EditBarcode.ProductUnitId).ProductBarcodes.Add(EditBarcode);
                await UnitsGrid.Refresh();
                BarcodeEditDialog = false;


                ToastService.ShowSuccess(TranslateTxt("Barcode Created."));
            }
            else
            {
                // The cached barcode is found before the service call. Only barcode, descriptions
                // and expiry are copied back, so the row matches what was sent.
                var editedbarcode = UnitsListDto!.First(u => u.Id == EditBarcode.ProductUnitId).ProductBarcodes!.First(b => b.Id == EditBarcode.Id);
                await ProductsService.UpdateProductBarcode(EditBarcode);
                editedbarcode.Barcode = EditBarcode.Barcode;
                editedbarcode.ShortDescription = EditBarcode.ShortDescription;
                editedbarcode.ForeignDescription = EditBarcode.ForeignDescription;
                editedbarcode.ExpiryDate = EditBarcode.ExpiryDate;
                await UnitsGrid.Refresh();
                BarcodeEditDialog = false;

                ToastService.ShowSuccess(TranslateTxt("Barcode Updated"));
            }
        }

        /// <summary>
        /// Switching to a scale barcode cuts the current text to 5 characters. Example:
        /// "1234567890" becomes "12345".
        /// </summary>
        public void BarcodeTypeSelect(ChangeEventArgs<byte, BarcodeTypeDto> args)
        {
            if (args.ItemData.Id == 2)
            {
                MaxBarcodeChars = new() { {"maxlength","5"} };
                BarcodeLengthRestriction = TranslateTxt("Scale Barcodes Must Be 5 digits");
                EditBarcode.Barcode = EditBarcode.Barcode.Substring(0, Math.Min(5, EditBarcode.Barcode.Length));
            }
            else
            {
                MaxBarcodeChars = new()
                    {
                        {"maxlength","20"}
                    };
                BarcodeLengthRestriction = string.Empty;
            }
        }
        private bool CheckScaleBarcodeLength(string barcode)
        {
            if (barcode.Length != 5)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The length check is needed because All returns true on an empty string. With it, "" is
        /// rejected.
        /// </summary>
        private bool ScaleBarcodeNumbersOnly(string barcode)
        {
            if (barcode.Length > 0)
            {
                return barcode.All(char.IsDigit);
            }
            return false;
        }
        /// <summary>
        /// A null RetailId starts a new retail for LocationPriceGroup; it is refused when that
        /// group is null or the unit already has a price in it. Otherwise it edits the retail the
        /// caller placed in EditingRetail, filling in its current profit, if AllowEditingPrice
        /// permits.
        /// </summary>
        public void OpenRetailEditDialog(int unitId, int? RetailId)
        {
            ProductUnitsDto? ThisUnit = UnitsListDto!.FirstOrDefault(u => u.Id == unitId);
            if (RetailId == null)//new
            {
                EditingRetail = new();
                if (LocationPriceGroup != null)
                {
                    if (ThisUnit != null)
                    {
                        if (ThisUnit.ProductRetails?.Count() > 0 && ThisUnit.ProductRetails.Any(v => v.PriceGroupId == LocationPriceGroup.Id))
                        {
                            ToastService.ShowWarning(TranslateTxt("Retail price already exists."));
                            return;
                        }
                    }
                    // Creates the unit's retail list if missing, so SaveRetailPrice can append to
                    // it.
                    if (ThisUnit != null && ThisUnit.ProductRetails == null)
                    {
                        ThisUnit.ProductRetails = new List<RetailDto>();
                    }
                    EditingRetail.ProductUnitId = unitId;
                    EditingRetail.UnitName = ThisUnit.UoMName ?? string.Empty;
                    EditingRetail.PriceGroupId = LocationPriceGroup.Id;
                    EditingRetail.PriceGroupName = LocationPriceGroup.PriceGroupName;
                    RetailEditDialog = true;
                }
                else
                {
                    ToastService.ShowWarning(TranslateTxt("No available Price Groups. Cannot add more retail prices."));
                }
            }
            else
            {
                if (AllowEditingPrice)
                {
                    EditingRetail.UnitName = ThisUnit.UoMName ?? string.Empty;
                    EditingRetail.profitPercent = GetProfit(EditingRetail.Retail, ProductCost);
                    RetailEditDialog = true;
                }
                else
                {
                    ToastService.ShowWarning(TranslateTxt("Not allowed to edit retail price due to policy, go to POS Pricing Entry to edit."));
                }
            }

        }

        /// <summary>
        /// A retail that is not positive resets both retail and profit to zero. Profit is
        /// recomputed only when the cost is positive.
        /// </summary>
        public void ProfitFromPrice(ChangeEventArgs args)
        {
            if (EditingRetail.Retail <= 0)
            {
                ToastService.ShowWarning(TranslateTxt("Retail price must be greater than zero"));
                EditingRetail.Retail = 0;
                EditingRetail.profitPercent = 0;
                return;
            }
            if (ProductCost > 0)
            {
                EditingRetail.profitPercent = GetProfit(EditingRetail.Retail, ProductCost);
            }

        }
        /// <summary>
        /// Retail is cost plus profit percent of cost; when TaxPolicy is false it is then divided
        /// by one minus the tax rate. Example: cost 80, profit 25 gives 100, and with TaxPolicy
        /// false and tax 20 it gives 100 / 0.8 = 125.
        /// </summary>
        public void PriceFromProfit(ChangeEventArgs args)
        {
            EditingRetail.Retail = (decimal)(ProductCost.GetValueOrDefault() * (1 + EditingRetail.profitPercent / 100));

            double tax = SalesTax == null ? 0 : (double)SalesTax.TaxPercentage;
            double? price = ((EditingRetail.profitPercent * ProductCost) / 100);
            EditingRetail.Retail = (decimal?)(TaxPolicy ? (price + ProductCost) : ((price + ProductCost) / (1 - (tax / 100))));
        }
        /// <summary>
        /// The cost argument only decides whether profit is computed; the math uses ProductCost.
        /// Profit is net price minus cost, as a percent of cost. Example: retail 125, tax 20,
        /// TaxPolicy false gives net 100, and (100 − 80) / 80 = 25 percent.
        /// </summary>
        public double GetProfit(decimal? retail, double? cost)
        {
            if (cost > 0)
            {
                decimal tax = SalesTax == null ? 0 : SalesTax.TaxPercentage;
                decimal? price = TaxPolicy ? retail : retail * (1 - (tax / 100));
                decimal profit = (price - (decimal)ProductCost!.Value) ?? 0;
                return (double)((profit / (decimal)ProductCost!) * 100);
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// A null or non-positive retail is refused. A new retail is replaced by the service's
        /// result and appended to its unit's list. For an existing one, only the Retail value is
        /// copied back into the cached row.
        /// </summary>
        public async Task SaveRetailPrice()
        {
            if (EditingRetail.Retail <= 0 || EditingRetail.Retail == null)
            {
                ToastService.ShowWarning(TranslateTxt("Retail price must be greater than zero"));
                return;
            }

            if (EditingRetail.Id == 0)
            {
                EditingRetail = await ProductsService.CreateRetail(EditingRetail);
                UnitsListDto!.First(u => u.Id == EditingRetail.ProductUnitId).ProductRetails.Add(EditingRetail);
                await UnitsGrid.Refresh();
                RetailEditDialog = false;

            }
            else
            {
                var editedretail = UnitsListDto!.First(u => u.Id == EditingRetail.ProductUnitId).ProductRetails!.First(r => r.Id == EditingRetail.Id);
                await ProductsService.UpdateProductRetails(EditingRetail.Id, EditingRetail);
                editedretail.Retail = EditingRetail.Retail;
                await UnitsGrid.Refresh();
                RetailEditDialog = false;
                ToastService.ShowSuccess(TranslateTxt("Retail price updated."));
            }

        }

        /// <summary>
        /// On BeginEdit the row becomes EditingRetail before the dialog opens, because the dialog's
        /// edit branch reads it. A delete is not cancelled, so the grid removes the row after the
        /// service delete.
        /// </summary>
        public async Task RetailsGridEventHandler(ActionEventArgs<RetailDto> args, int UnitId)
        {
            try
            {
                if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.BeginEdit))
                {
                    args.Cancel = true;
                    EditingRetail = args.Data;
                    OpenRetailEditDialog(args.Data.ProductUnitId, args.Data.Id);
                }

                if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Delete))
                {
                    await ProductsService.DeleteRetail(args.Data.Id);
                    ToastService.ShowSuccess(TranslateTxt("Retail price deleted."));
                }


            }
            catch (Exception ex)
            {
                await Error!.ProcessError(ex);
            }
        }
        /// <summary>
        /// Looks up the translation for the key within this component's ScreenId.
        /// </summary>
        public string TranslateTxt(string key) { return DictionarySrv.GetDictionaryValue(key, ScreenId); }
        #endregion MethodsHandlers
    }
}
