/*
 * Lets a user map spreadsheet columns to stock adjustment fields and load the first sheet of an
 * uploaded .xlsx file into editable ImportAdjustVM rows. It then turns those rows into GrnDetail
 * records and hands them to the parent through NewExcelStockDetail. SetParameters builds
 * ColumnsList from the service, dropping Id and any fields the chosen reason type disallows.
 * ImportExcel reads the sheet into ProductsList, and grid edits change ProductsList in place.
 * ValidateInput checks the required mappings before Mapping builds StockdetailList, and
 * HandleClose then resets the state for the next import.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Reflection;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.Components.GridComponents.ImportExcel
{
    public partial class ImportAdjustment
    {
        [CascadingParameter] public Error Error { get; set; } = new Error();
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public InventoryImportsService ImportsService { get; set; }
        [Inject] public IToastService ToastService { get; set; }
        [Parameter] public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();


        [Parameter]
        public bool Enabled { get; set; }
        /// <summary>
        /// Returns the PDictionary entry for the text, or the text itself when there is none, so an
        /// untranslated "Cost" is shown as "Cost".
        /// </summary>
        public string TranslateTxt(string Txt)
        {
            return PDictionary.GetValueOrDefault(Txt, Txt);
        }
        [Parameter]
        public ReasonTypes ChosenReasonType { get; set; } = new ReasonTypes();
        /// <summary>
        /// Each entry's index is the zero-based sheet column mapped to that field; null means
        /// unmapped, and a field named "SKIP" is ignored on import.
        /// </summary>
        public List<DataField> ColumnsList { get; set; } = new List<DataField>();
        public bool ShowDialog { get; set; } = false;
        public bool ShowDialogSelection { get; set; } = false;
        /// <summary>
        /// One-based first data row; ImportExcel starts at DataRow - 1, so a value of 2 skips a
        /// header in row 0.
        /// </summary>
        public int DataRow { get; set; } = 1;
        public bool show { get; set; }
        /// <summary>
        /// Each row's Id is its zero-based sheet row number, which GridEventHandler uses to find
        /// the stored row after an edit.
        /// </summary>
        public List<ImportAdjustVM> ProductsList { get; set; } = new List<ImportAdjustVM>();

        public SfDialog DialogSelection { get; set; } = new SfDialog();
        public SfDialog ImportGrnProducts { get; set; } = new SfDialog();


        [Parameter]
        public EventCallback<IEnumerable<GrnDetail>> NewExcelStockDetail { get; set; }

        public SfGrid<ImportAdjustVM> Grid = new SfGrid<ImportAdjustVM>();
        /// <summary>
        /// Filled by Mapping; emptied in HandleClose so a later import does not resend rows already
        /// passed to the parent.
        /// </summary>
        public List<GrnDetail> StockdetailList { get; set; } = new List<GrnDetail>();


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
        /// <summary>
        /// Restores the first data row, reloads the column list and starts a fresh detail list
        /// before hiding the dialog.
        /// </summary>
        public void HandleClose()
        {
            DataRow = 1;
            SetParameters();
            ShowDialog = false;
            StockdetailList = new List<GrnDetail>();
        }

        /// <summary>
        /// Rebuilds the columns whenever the parent changes parameters, so a new ChosenReasonType
        /// removes the matching fields.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await SetParameters();
        }
        public async Task SetParameters()
        {
            try
            {
                ColumnsList = ImportsService.GetAdjustmentProperties();
                // Id is not read from the sheet because ImportExcel sets it from the row number.
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "Id"));
                ColumnsList.ForEach(p =>
                {
                    p.FieldAR = TranslateTxt(p.Field);
                });
                // Must run after the list is loaded, since it removes entries from it.
                GetReasonColumn();
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        public async Task ImportExcel(InputFileChangeEventArgs args)
        {
            try
            {
                // At least one column must be mapped to a real field; otherwise the user is warned
                // and the file is never opened.
                if (ColumnsList.Where(c => c.index != null && c.Field != "SKIP" && c.Field != "Id").Count() == 0)
                {
                    ToastService.ShowWarning(TranslateTxt("You Did not select any columns"));
                    return;
                }
                // Allows up to 1024000 bytes; a larger file makes the read throw, and the catch
                // below reports it.
                Stream fileStream = args.File.OpenReadStream(1024000);
                var memStream = new MemoryStream();
                await fileStream.CopyToAsync(memStream);
                fileStream.Close();
                // The upload is buffered and rewound to position 0 so the workbook reader parses
                // the whole file from the start.
                memStream.Position = 0;
                XSSFWorkbook WorkBook = new XSSFWorkbook(memStream, false);
                ISheet Sheet = WorkBook.GetSheetAt(0);
                ProductsList = new List<ImportAdjustVM>();
                // One cell is read per listed field, so with 5 fields only sheet columns A to E
                // are read for each row.
                var MaxRow = ColumnsList.Count();
                List<string> RowValues = new List<string>();
                for (int row = DataRow - 1; row <= Sheet.LastRowNum; row++)
                {
                    IRow excelRow = Sheet.GetRow(row);
                    // Rows that were never written come back as null and are skipped, which can
                    // leave gaps in the Id values.
                    if (excelRow == null)
                    {
                        continue;
                    }
                    for (short col = 0; col < MaxRow; col++)
                    {
                        // A missing cell becomes an empty string, so every row holds exactly
                        // MaxRow values.
                        string cellvalue = excelRow.GetCell(col)?.ToString() ?? "";
                        RowValues.Add(cellvalue);
                    }
                    if (RowValues.Count > 0)
                    {

                        var product = new ImportAdjustVM() { Id = row };

                        foreach (var col in ColumnsList)
                        {
                            if (col.index != null && col.Field != "SKIP")
                            {
                                // Each mapped index is a position in RowValues, which is filled
                                // from sheet column A onward, so the index counts from column A.
                                var Value = RowValues[ColumnsList.First(c => c.Field == col.Field).index.Value];
                                // Values are assigned by reflection to the property whose name
                                // equals the field; fields with no such property are skipped.
                                PropertyInfo pInfo = product.GetType().GetProperty(col.Field);
                                if (pInfo != null)
                                {
                                    pInfo.SetValue(product, Value, null);
                                }
                            }
                        }
                        ProductsList.Add(product);
                    }
                    // Cleared after each row because mapped indexes count from the first value of
                    // the current row.
                    RowValues.Clear();
                }
                show = true;
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }
        /// <summary>
        /// Removes fields the reason type turns off; if a field is already absent, FirstOrDefault
        /// yields null and Remove does nothing.
        /// </summary>
        public void GetReasonColumn()
        {
            if (ChosenReasonType.Qty == false)
            {
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "QtyDifference"));
            }
            if (ChosenReasonType.Stock == false)
            {
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "PhysicalQty"));
            }
            if (ChosenReasonType.Cost == false)
            {
                ColumnsList.Remove(ColumnsList.FirstOrDefault(c => c.Field == "Cost"));
            }
        }
        /// <summary>
        /// Checks run in order: ProductCode, then Packing, then QtyDifference when Qty is set, then
        /// PhysicalQty when Stock is set. The first failure shows a warning and stops. Cost is
        /// never required.
        /// </summary>
        public async Task ValidateInput()
        {
            if (ColumnsList.FirstOrDefault(x => x.Field == "ProductCode").index == null)
            {
                ToastService.ShowWarning(TranslateTxt("Cannot Add Products without Code"));
            }
            else if (ColumnsList.FirstOrDefault(x => x.Field == "Packing").index == null)
            {
                ToastService.ShowWarning(TranslateTxt("Cannot Add Products without Packing"));
            }
            else
            {
                if (ChosenReasonType.Qty == true)
                {
                    if (ColumnsList.FirstOrDefault(x => x.Field == "QtyDifference").index == null)
                    {
                        ToastService.ShowWarning(TranslateTxt("Cannot Add Products without Qty Difference Column for reason that allows stock to be affected negatively"));
                        return;
                    }
                }
                if (ChosenReasonType.Stock == true)
                {
                    if (ColumnsList.FirstOrDefault(x => x.Field == "PhysicalQty").index == null)
                    {
                        ToastService.ShowWarning(TranslateTxt("Cannot Add Products without Physical Qty Column for reason that allows new stock to be taken"));
                        return;
                    }
                }
                await Mapping();
                ShowDialog = false;
                HandleClose();
            }
        }
        public async Task Mapping()
        {
            foreach (var Adjturment in ProductsList)
            {
                // Packing becomes the detail's UnitName; a null or empty packing becomes an empty
                // string.
                var Extra = !string.IsNullOrEmpty(Adjturment.Packing) ? Adjturment.Packing : string.Empty;
                double PQty = 0;
                double QtyDifference = 0;
                double cost = 0;
                if (ChosenReasonType.Qty == true)
                {
                    // An empty or non-numeric text gives 0, so "12.5" becomes 12.5 and "abc"
                    // becomes 0. Values for reason flags that are off also stay 0.
                    QtyDifference = double.TryParse(Adjturment.QtyDifference, out QtyDifference) ? QtyDifference : 0;
                }
                if (ChosenReasonType.Stock == true)
                {
                    PQty = double.TryParse(Adjturment.PhysicalQty, out PQty) ? PQty : 0;
                }
                if (ChosenReasonType.Cost == true)
                {
                    cost = double.TryParse(Adjturment.Cost, out cost) ? cost : 0;
                }
                // The physical quantity goes into Qty, while QtyDifference and cost go into their
                // own fields.
                var StockDetail = new GrnDetail
                {
                    ProductCode = Adjturment.ProductCode,
                    UnitName = Extra,
                    Qty = PQty,
                    QtyDifference = QtyDifference,
                    UnitCost = cost
                };
                StockdetailList.Add(StockDetail);
            }
            // The parent receives the whole accumulated list in one call.
            await NewExcelStockDetail.InvokeAsync(StockdetailList);
            await InvokeAsync(StateHasChanged);
        }
        /// <summary>
        /// On Save, every adjustment property is copied from the edited row to the stored row with
        /// the same Id. This uses the full property list, including fields hidden by the reason
        /// type. On Delete, the row is removed from ProductsList. In both cases the grid is then
        /// refreshed.
        /// </summary>
        public async void GridEventHandler(ActionEventArgs<ImportAdjustVM> args)
        {
            if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
            {
                var oldProductAdjFormatVm = ProductsList.FirstOrDefault(p => p.Id == args.Data.Id);
                foreach (var col in ImportsService.GetAdjustmentProperties())
                {
                    oldProductAdjFormatVm.GetType().GetProperty(col.Field).SetValue(oldProductAdjFormatVm, args.Data.GetType().GetProperty(col.Field).GetValue(args.Data));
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
}
