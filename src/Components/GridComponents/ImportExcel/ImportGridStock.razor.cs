/*
 * Imports stock document lines from the first sheet of an uploaded .xlsx workbook into a grid of
 * editable rows. The field list comes from the imports service and is pruned to suit
 * DocumentTypeId. ImportExcel then reads each sheet row into an ImportGridStockViewModel, setting
 * string properties by reflection for every field that has a column index. Grid saves and deletes
 * act on ProductsList. ValidateInput checks that the required fields are mapped, then Mapping
 * turns the rows into GrnDetail items and raises NewExcelStockDetail. HandleClose resets the start
 * row, the field list and the detail list for the next import.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.Shared;
using GaldaTra.Common.ViewModels.Documents;
using Blazored.Toast.Services;
using SoldaRa.Shared.Helpers;

namespace GaldaTra.Common.Components.GridComponents.ImportExcel;

public partial class ImportGridStock : ComponentBase
{
    [CascadingParameter] public Error Error { get; set; } = new();
    [Parameter]
    public bool Enabled { get; set; }
    [Parameter] public Dictionary<string, string> PDictionary { get; set; } = new();
    [Parameter] public string HeaderText { get; set; } = "Import Excel Products";
    [Parameter]
    public bool IsDiscountByInvoice { get; set; }
    [Parameter]
    public byte DocumentTypeId { get; set; }
    public string ToolTipText { get; set; } = string.Empty;
    /// <summary>
    /// Falls back to the key itself, so untranslated text is shown as given.
    /// </summary>
    public string TranslateTxt(string Txt) => PDictionary.GetValueOrDefault(Txt, Txt);

    public List<DataField> ColumnsList { get; set; } = new();

    public List<ImportGridStockViewModel> ProductsList { get; set; } = new();

    public bool ShowDialog { get; set; }

    public SfDialog DialogSelection { get; set; } = new SfDialog();
    public bool ShowDialogSelection { get; set; }
    public bool show { get; set; }
    /// <summary>
    /// One-based first sheet row to read: a value of 2 starts at zero-based row 1, skipping a
    /// single header row.
    /// </summary>
    public int DataRow { get; set; } = 1;

    [Inject]
    public LanguageHelper _languageHelper {  get; set; } 

    [Inject]
    public InventoryImportsService ImportsService { get; set; }

    [Inject]
    public IToastService ToastService { get; set; }

    public void Open()
    {
        ShowDialog = true;
    }
    public void OpenSelection()
    {
        ShowDialogSelection = true;
    }

    public void CloseSelection()
    {
        ShowDialogSelection = false;
    }

    [Parameter]
    public EventCallback<IEnumerable<GrnDetail>> NewExcelStockDetail { get; set; }

    public void HandleClose()
    {
        DataRow = 1;
        // Rebuilds ColumnsList from the service, so the next import starts again from the pruned
        // field set.
        getFieldsbyDocumentType();
        ShowDialog = false;
        // Replaced rather than cleared, so the list already handed to NewExcelStockDetail keeps
        // its items while later imports start empty.
        StockdetailList = new List<GrnDetail>();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Runs on every parameter update, so the field list and tooltip follow changes to
        // DocumentTypeId and IsDiscountByInvoice.
        await getFieldsbyDocumentType();
        getTooltip();
    }

    public async Task getFieldsbyDocumentType()
    {
        try
        {
            ColumnsList = ImportsService.GetGrnProductsProperties(DocumentTypeId);
            // When no field matches, Remove gets the FirstOrDefault default and simply returns
            // false, so a field the service does not list is harmless here.
            ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "Id"));
            // Each type drops the quantity fields Mapping never reads for it; GRN, for example,
            // drops OutgoingQty and ReturnedQty and keeps RecievedQty and ExactQty.
            if (DocumentTypeId == DocumentTypes.GRN)
            {
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "OutgoingQty"));
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "ReturnedQty"));
            }
            else if (DocumentTypeId == DocumentTypes.PurchaseReturn)
            {
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "OutgoingQty"));
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "RecievedQty"));
            }
            else if (DocumentTypeId == DocumentTypes.DeliveryNote)
            {
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "ExactQty"));
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "RecievedQty"));
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "ReturnedQty"));
            }
            else if (DocumentTypeId == DocumentTypes.SaleReturnFromPos)
            {
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "ExactQty"));
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "OutgoingQty"));
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "RecievedQty"));
            }
            IsDiscountByInvoiceFunc();
            // FieldAR holds the translated field name, or the plain field name when there is no
            // translation.
            ColumnsList.ForEach(p => { p.FieldAR = TranslateTxt(p.Field); });
        }
        catch (Exception exc)
        {
            await Error.ProcessError(exc);
        }
    }

    /// <summary>
    /// Mapping skips Discount when IsDiscountByInvoice is set, so its column is hidden to match.
    /// </summary>
    public void IsDiscountByInvoiceFunc()
    {
        if (IsDiscountByInvoice)
        {
            ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "Discount"));
        }
    }

    /// <summary>
    /// For any other document type ToolTipText keeps its previous value, which starts empty.
    /// </summary>
    public void getTooltip()
    {
        if (DocumentTypeId == DocumentTypes.GRN || DocumentTypeId == DocumentTypes.PurchaseReturn)
        {
            ToolTipText = TranslateTxt("Select supplier to enable importing from Excel");
        }
        if (DocumentTypeId == DocumentTypes.DeliveryNote || DocumentTypeId == DocumentTypes.SaleReturnFromPos)
        {
            ToolTipText = TranslateTxt("Select Customer to enable importing from Excel");
        }
    }

    public async Task ImportExcel(InputFileChangeEventArgs args)
    {
        try
        {
            // At least one real field must have a column index; SKIP and Id entries do not count.
            if (ColumnsList.Where(c => c.index.HasValue && c.Field != "SKIP" && c.Field != "Id").Count() == 0)
            {
                ToastService.ShowWarning(TranslateTxt("You Did not select any columns"));
                return;
            }

            // Reads at most 1,024,000 bytes; a larger upload throws, and the catch below hands the
            // exception to Error.
            var fileStream = args.File.OpenReadStream(1024000);
            // Buffering into a MemoryStream lets NPOI read synchronously from a seekable stream.
            // Position is reset to 0 so reading starts at the first byte.
            var ms = new MemoryStream();
            await fileStream.CopyToAsync(ms);
            fileStream.Close();

            ms.Position = 0;

            var workbook = new XSSFWorkbook(ms);
            // Only the first worksheet is read; any other sheets are ignored.
            var sheet = workbook.GetSheetAt(0);

            ///Import Excel Entities
            ProductsList = new();

            var count = ColumnsList.Count();

            List<string> columns = new();

            // Zero-based loop that includes LastRowNum: with DataRow 3 on a sheet whose last row
            // index is 10, rows 2 through 10 are read.
            for (int row = DataRow - 1; row <= sheet.LastRowNum; row++)
            {
                var currentRow = sheet.GetRow(row);
                // Rows that were never written come back as null and produce no grid row, which
                // leaves gaps in the Id values.
                if (currentRow is null)
                {
                    continue;
                }
                // Only as many cells are read as there are fields in ColumnsList. With 8 fields,
                // cells 0 to 7 are read and any later sheet columns are
                // ignored.
                for (int j = 0; j < count; j++)
                {
                    // Empty cells become "" so each row holds exactly count values and the column
                    // indexes stay aligned.
                    string columnValue = currentRow.GetCell(j) is null ? "" : currentRow.GetCell(j).ToString();

                    columns.Add(columnValue);
                }

                // This holds for every non-null row while ColumnsList has fields, so blank sheet
                // rows still become grid rows.
                if (columns.Count > 0)
                {
                    // The zero-based sheet row is unique within one import, and GridEventHandler
                    // uses it to find the stored row.
                    ImportGridStockViewModel newRow = new() { Id = row };

                    foreach (var col in ColumnsList)
                    {
                        if (col.index.HasValue && col.Field!="SKIP")
                        {
                            // The index is a position in the values collected for this row,
                            // counted from column A, so index 2
                            // reads column C.
                            var value = columns[ColumnsList.First(c => c.Field == col.Field).index.Value];
                            // Field names must match property names on the view model exactly;
                            // fields without a matching property are skipped.
                            var propInfo = newRow.GetType().GetProperty(col.Field);

                            if (propInfo != null)
                            {
                                propInfo.SetValue(newRow,value,null);
                            }
                        } 
                    }

                    ProductsList.Add(newRow);
                }

                // Emptied for each row so indexes always refer to the current row's values.
                columns.Clear();
            }

            // Set only after a complete read; an exception above leaves it unchanged.
            show = true;
        }
        catch (Exception exc)
        {
            await Error.ProcessError(exc);
        }
    }


    /// <summary>
    /// Checks run in a fixed order: ProductCode, Packing, Price, then the quantity field for the
    /// document type. The first unmapped one shows a warning and stops before anything is mapped.
    /// </summary>
    public async Task ValidateInput()
    {
        if (ColumnsList.FirstOrDefault(x => x.Field == "ProductCode").index is null)
        {
            ToastService.ShowWarning(TranslateTxt("Cannot Add Products without Code"));
            return;
        }

        if (ColumnsList.FirstOrDefault(x => x.Field == "Packing").index is null)
        {
            ToastService.ShowWarning(TranslateTxt("Cannot Add Products without Packing"));
            return;
        }

        if (ColumnsList.FirstOrDefault(x => x.Field == "Price").index is null)
        {
            ToastService.ShowWarning(TranslateTxt("Cannot Add Products without Price"));
            return;
        }

        if (DocumentTypeId == DocumentTypes.GRN)
        {
            if (ColumnsList.FirstOrDefault(x => x.Field == "RecievedQty").index is null)
            {
                ToastService.ShowWarning(TranslateTxt("Cannot Add Products without RecievedQty"));
                return;
            }
        }

        if (DocumentTypeId == DocumentTypes.DeliveryNote)
        {
            if (ColumnsList.FirstOrDefault(x => x.Field == "OutgoingQty").index is null)
            {
                ToastService.ShowWarning(TranslateTxt("Cannot Add Products without OutgoingQty"));
                return;
            }
        }

        if (DocumentTypeId == DocumentTypes.PurchaseReturn || DocumentTypeId == DocumentTypes.SaleReturnFromPos)
        {
            if (ColumnsList.FirstOrDefault(x => x.Field == "ReturnedQty").index is null)
            {
                ToastService.ShowWarning(TranslateTxt("Cannot Add Products without ReturnedQty"));
                return;
            }
        }

        // Completes Mapping before HandleClose replaces StockdetailList, so the callback receives
        // the filled list.
        await Mapping();
        ShowDialog = false;
        HandleClose();
    }



    public List<GrnDetail> StockdetailList { get; set; } = new();
    /// <summary>
    /// Every ProductsList row becomes one GrnDetail. Text that fails to parse becomes 0 (or false
    /// for ExactQty): Price "12.5" gives 12.5, while "abc" gives 0. double.TryParse uses the
    /// current culture's number format.
    /// </summary>
    public async Task Mapping()
    {
        foreach (var product in ProductsList)
        {
            double price;
            double.TryParse(product.Price, out price);

            string packingName = !string.IsNullOrEmpty(product.Packing) ? product.Packing : string.Empty;

            double focQty;
            double.TryParse(product.FOC, out focQty);

            bool exactQty;
            bool.TryParse(product.ExactQty, out exactQty);

            double discount = 0;

            // Code, unit and free quantity are filled the same way for every document type.
            GrnDetail item = new() { ProductCode = product.ProductCode, UnitName = packingName, FreeOfCost = focQty };

            if (!IsDiscountByInvoice)
            {
                double.TryParse(product.Discount, out discount);
                item.DiscountAmount = discount;
            }

            // Sales documents store the price in Price, while the purchase types GRN and
            // PurchaseReturn store it in UnitCost and also carry ExactQty.
            if (DocumentTypeId == DocumentTypes.DeliveryNote)//Sales outgoing Document
            {
                double outgoingQty;
                double.TryParse(product.OutgoingQty, out outgoingQty);

                item.Qty = outgoingQty;
                item.Price = price;
            }

            if (DocumentTypeId == DocumentTypes.GRN)
            {
                double recievedQty;
                double.TryParse(product.RecievedQty, out recievedQty);

                item.ExactQty = exactQty;
                item.Qty = recievedQty;
                item.UnitCost = price;
            }

            if (DocumentTypeId == DocumentTypes.SaleReturnFromPos)//Sales Return Incoming Document
            {
                double returnedQty;
                double.TryParse(product.ReturnedQty, out returnedQty);

                item.Qty = returnedQty;
                item.Price = price;
            }

            if (DocumentTypeId == DocumentTypes.PurchaseReturn)//Purchase Return Outgoing Document
            {
                double returnedQty;
                double.TryParse(product.ReturnedQty, out returnedQty);

                item.Qty = returnedQty;
                item.ExactQty = exactQty;
                item.UnitCost = price;
            }

            StockdetailList.Add(item);
        }

        // The parent receives the full accumulated list, not only this import's items, if
        // HandleClose has not reset it in between.
        await NewExcelStockDetail.InvokeAsync(StockdetailList);

        // Marshals StateHasChanged through InvokeAsync so the re-render runs on the component's
        // dispatcher.
        await InvokeAsync(StateHasChanged);
    }


    public SfGrid<ImportGridStockViewModel> Grid = new SfGrid<ImportGridStockViewModel>();
    public SfDialog ImportGrnProducts { get; set; } = new SfDialog();

    /// <summary>
    /// On Save, the stored row with the same Id takes, by reflection, every property listed by
    /// GetGrnProdProperties from the edited data. On Delete, the row is removed from ProductsList.
    /// Either way the grid is refreshed afterwards.
    /// </summary>
    public async void GridEventHandler(ActionEventArgs<ImportGridStockViewModel> args)
    {
        if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
        {
            var existingItem = ProductsList.FirstOrDefault(p => p.Id == args.Data.Id);

            foreach (var item in ImportsService.GetGrnProdProperties())
            {
                existingItem.GetType().GetProperty(item.Field).SetValue(existingItem, args.Data.GetType().GetProperty(item.Field).GetValue(args.Data));
            }
            await Grid.Refresh();
        }

        if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Delete))
        {
            ProductsList.Remove(args.Data);
            await Grid.Refresh();
        }
    }
}
