/*
 * Serves as a base component for transaction pages built around a header type and a detail type,
 * gathering helpers those pages share. SetChoosenCurrency looks up the chosen currency in the
 * currencies list and stores its rate, which LocalToFx and FxToLocal then use for conversion.
 * Other helpers resolve a product's pack unit, return CSS class names for invalid quantities, page
 * and reset the details grid held by GridComp, and navigate to saved or referenced documents. The
 * currencies list, UserLocations, GridComp and TransactionDetailsModal must be set before the
 * methods that read them are called.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Blazored.Toast.Services;
using SoldaRa.Application.Shared.Custom_Exceptions;
using SoldaRa.Shared.Extensions;
using SoldaRa.Shared.Helpers;
using GaldaTra.Common.Components.Dialogs;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Shared;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Pages.Transactions.Components
{
    public class CommonTransactionFunctions<HeaderType, DetailType> : ComponentBase
    {
        [Inject]
        public AuthService authService { get; set; }


        [Inject]
        public Blazored.Toast.Services.IToastService _ToastService { get; set; }

        [Inject]
        public ConfirmationService _ConfirmationService { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }
        
        [Inject]
        public PolicySetupService PolicyService { get; set; }

        [Inject]
        public LanguageHelper _languageHelper { get; set; }


        [Parameter, EditorRequired]
        public byte DocumentTypeId { get; set; } = 3;

        [Parameter, EditorRequired]
        public string ScreenCode { get; set; } = string.Empty;

        [Parameter]
        public string BaseRoute { get; set; } = "";

        [Parameter]
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// A cascaded value replaces this default; without one, the page still has a non-null Error
        /// instance.
        /// </summary>
        [CascadingParameter]
        public Error Error { get; set; } = new Error();

        /// <summary>
        /// Divides by the current rate, so with the default rate of 1 the value is unchanged. A
        /// rate of zero yields 0 through DevideByZeroCheck instead of throwing or returning
        /// infinity.
        /// </summary>
        public double LocalToFx(double value)
        {
            return DevideByZeroCheck(value, (double)CurrencyRate) ?? 0;
        }

        public double FxToLocal(double value)
        {
            return value * (double)CurrencyRate;
        }


        /// <summary>
        /// Builds a composite format with optional digits, e.g. 2 gives "{0:0.##}", so 3.5 formats
        /// as "3.5" and 3.456 as "3.46".
        /// </summary>
        public string GetFormatString(byte decimalPlaces)
        {

            string formatString20 = new String('#', decimalPlaces);

            return "{0:0." + formatString20 + "}";
        }

        public string NumberFormatString { get; set; } = String.Empty;

        public int MaxRemarksLength { get; set; } = 200;

        public string UserCurrencyFormat { get; set; } = string.Empty;

        /// <summary>
        /// Starts at 1 so conversions are identity until SetChoosenCurrency succeeds.
        /// </summary>
        public decimal CurrencyRate { get; set; } = 1;

        public Currencies ChoosenCurrency { get; set; } = new Currencies();

        public List<Currencies> currencies { get; set; } = new List<Currencies>();

        /// <summary>
        /// First throws when no currency has this id. The catch then shows a toast and leaves
        /// ChoosenCurrency and CurrencyRate at their previous values.
        /// </summary>
        public void SetChoosenCurrency(byte currencyId)
        {
            try
            {
                ChoosenCurrency = currencies.First(x => x.Id == currencyId);

                CurrencyRate = ChoosenCurrency.Rate;
            }
            catch (System.Exception)
            {
                _ToastService.ShowError("Failed to set ChoosenCurrency");
            }
        }

        public UserLocationAccessView ChoosenLocation { get; set; } = new UserLocationAccessView();
        public List<UserLocationAccessView> UserLocations { get; set; } = new List<UserLocationAccessView>();

        /// <summary>
        /// As with currencies, an unknown id shows a toast and keeps the previous ChoosenLocation.
        /// </summary>
        public void SetChoosenLocation(short locationId)
        {
            try
            {
                ChoosenLocation = UserLocations.First(x => x.LocationId == locationId);
            }
            catch (Exception)
            {
                _ToastService.ShowError("Faild to set ChoosenLocation");

            }
        }

        /// <summary>
        /// Resolves a unit in priority order: exact id (ignored when null or 0), then the first
        /// unit whose name contains unitName (case-sensitive, so "Box" matches "Box 12"), then a
        /// unit whose type id is 1, then the unit with the fewest PackUnits. Any failure, including
        /// a null or empty unit list, surfaces as one generic exception.
        /// </summary>
        public ProductUnitPO SetProductUnit(StockDetailProduct product, int? productUnitId = null, string unitName = null)
        {
            try
            {
                if (productUnitId is not null && productUnitId != 0)
                {
                    var ProductUnit = product.ProductUnits?.FirstOrDefault(x => x.Id == productUnitId);
                    if (ProductUnit is not null)
                        return ProductUnit;
                }

                if (!unitName.IsNullOrEmpty())
                {
                    var ProductUnit = product.ProductUnits?.FirstOrDefault(x => x.UnitOfMeasure.UnitName.Contains(unitName ?? string.Empty));
                    if (ProductUnit is not null)
                        return ProductUnit;
                }

                ProductUnitPO? baseUnit = product.ProductUnits?.FirstOrDefault(x => x.UnitOfMeasure.UnitTypeId == 1);

                if (baseUnit is null)
                {
                    // When ProductUnits is null the null-conditional chain yields null and the
                    // next line throws. An empty list makes First throw instead; both reach the
                    // catch.
                    baseUnit = product.ProductUnits?.OrderBy(x => x.PackUnits).First();

                    if (baseUnit is null) throw new Exception();

                }
                return baseUnit;
            }
            catch (Exception)
            {

                throw new Exception("Failed to set the pack unit for product");
            }
        }

        /// <summary>
        /// Resolves by unit name only and copies the unit's id, measure id, pack ratio and type id
        /// onto the detail. The exception from the overload is not caught here.
        /// </summary>
        public void SetProductUnit(GrnDetail grnDetail)
        {
            var productUnit = SetProductUnit(grnDetail.Products, null, grnDetail.UnitName);
            grnDetail.ProductUnitId = productUnit.Id;
            grnDetail.UnitOfMeasuresId = productUnit.UnitOfMeasureId;
            grnDetail.PackageUnitRatio = productUnit.PackUnits;
            grnDetail.PackageUnitTypeId = productUnit.UnitOfMeasure.UnitTypeId;
        }

        /// <summary>
        /// Dereferenced with ! by OpenEntryModal, so it must be assigned before that call.
        /// </summary>
        public TransactionDetailsModal? TransactionDetailsModal { get; set; }

        public void OpenEntryModal(int entryId, byte documentTypeId)
        {
            TransactionDetailsModal!.OpenModal(entryId, documentTypeId);
        }

        public void ShowErrorMsg(string msg)
        {
            _ToastService.ShowError(msg);
        }

        /// <summary>
        /// forceLoad makes the browser reload the current relative URL from the server, discarding
        /// all component state.
        /// </summary>
        public void RefreshPage()
        {
            var uri = NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
            NavigationManager.NavigateTo(uri, forceLoad: true);
        }

        public void NavToHome()
        {
            NavigationManager.NavigateTo("");
        }


        #region  validation functions

        /// <summary>
        /// A zero denominator returns 0 rather than dividing. A null denominator is not equal to 0,
        /// so it falls into the branch and returns null, as does a null numerator.
        /// </summary>
        public double? DevideByZeroCheck(double? Numerator, double? Denominator)
        {
            if (Denominator != 0)
            {
                if (Numerator is null || Denominator is null) return null;

                return Numerator.Value / Denominator.Value;
            }

            return 0;
        }

        public bool IsOutGoing()
        {
            if (DocumentTypes.OutGoingDocTypeIds.Contains(DocumentTypeId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An entry whose document type differs from this page's type sends the user to the home
        /// page.
        /// </summary>
        public void CheckPageDocTypeAndEntryDocType(byte entryDocType)
        {
            if (entryDocType != DocumentTypeId)
            {
                NavToHome();
            }
        }

        public void ValidateProductIsActive(ProductForSearch productForSearch)
        {
            if (productForSearch.Disabled)
            {
                throw new InventoryDetailException("This product is not active", "");
            }

        }

        /// <summary>
        /// Returns the invalid CSS class for zero or negative input and an empty class otherwise.
        /// </summary>
        public string ValidateClass(double input)
        {

            if (input <= 0)
            {
                return GetInvalidClassName();

            }
            return string.Empty;
        }

        /// <summary>
        /// A retrieved quantity that differs from qty is marked invalid, e.g. qty 5 with retrieved
        /// 3. With no retrieved value only positivity is checked, so qty 5 gives "".
        /// </summary>
        public string ValidateRetrievedQty(double qty, double? retrievedQty)
        {
            if (retrievedQty.HasValue && retrievedQty != qty)
            {
                return GetInvalidClassName();
            }
            return ValidateClass(qty);

        }

        public string GetInvalidClassName()
        {
            return "invalid-number";
        }

        #endregion
        #region GridEvents And Stuff


        public bool AllowNegativeStock { get; set; }

        public bool AllowReturnsWithoutReference { get; set; }

        public bool AllowSellingExpiredProducts { get; set; }

        public bool AutoPostWhenSaving { get; set; }


        public GaldaTra.Common.Components.GridComponents.DetailsGrid<DetailType>? GridComp { get; set; }

        /// <summary>
        /// Null until GridComp is set; the grid methods below dereference it with ! and so need the
        /// grid rendered.
        /// </summary>
        public SfGrid<DetailType>? DetailsGrid => GridComp?.SfDetailsGrid;



        /// <summary>
        /// Adds the rows on earlier pages to the row's one-based position on its page. For example,
        /// page 3 with size 10 gives an offset of 20, and a row at index 4 becomes 25. If page
        /// settings are missing, the sum is null and 1 is returned.
        /// </summary>
        public async Task<double> GetRowCounterPaging(Guid Id)
        {
            var TotalItemCounts = (int?)(DetailsGrid?.PageSettings?.CurrentPage - 1) * (int?)(DetailsGrid?.PageSettings?.PageSize);
            if (DetailsGrid is null) { return 0; }
            var CurrentRecordIndex = (await DetailsGrid!.GetRowIndexByPrimaryKeyAsync(Id)) + 1;
            return CurrentRecordIndex + TotalItemCounts ?? 1;
        }

        /// <summary>
        /// Clears any search text so the grid shows all rows before a new one is added.
        /// </summary>
        public async Task BeforeAddNewDetail()
        {
            await DetailsGrid!.SearchAsync(string.Empty);

        }

        /// <summary>
        /// Clears search, then filters, then sorting, so every row is visible again in its default
        /// order.
        /// </summary>
        public async Task ClearFiltering()
        {

            await DetailsGrid!.SearchAsync(string.Empty);
            await DetailsGrid!.ClearFilteringAsync();
            await DetailsGrid!.ClearSortingAsync();
        }

        public async Task AddNewDetailToGrid()
        {
            await DetailsGrid!.AddRecordAsync();
            await DetailsGrid!.EndEditAsync();

            int pageSize = DetailsGrid!.PageSettings.PageSize;
            int RecordsCount = DetailsGrid!.TotalItemCount;
            System.Console.WriteLine($"RecordsCount {RecordsCount}");

            // A total one past a multiple of the page size means the record opened a new page.
            // With size 10 and 21 records, 21 % 10 is 1 and Ceiling(2.1) gives page 3. A total of
            // 1 is skipped because it does not exceed the page size.
            if (RecordsCount > pageSize && RecordsCount % pageSize == 1)
            {
                int newPage = (int)Math.Ceiling((double)RecordsCount / pageSize);
                System.Console.WriteLine($"New page {newPage}");

                await DetailsGrid!.GoToPageAsync(newPage);
            }

        }

        public void AfterAddNewEntry(int newId)
        {
            NavigateToCorrectRout(newId);
        }


        /// <summary>
        /// Appends the id to BaseRoute, e.g. "/BO/GoodsReceivedNote" and 42 give
        /// "/BO/GoodsReceivedNote/42".
        /// </summary>
        public void NavigateToCorrectRout(int newId)
        {
            NavigationManager.NavigateTo($"{BaseRoute}/{newId}");
        }

        public string ColumnWidth = "80";

        #endregion

        /// <summary>
        /// Enables or disables the "Delete2" and "Add" menu items to match the flags. A menu
        /// without either item is left unchanged.
        /// </summary>
        public void ContextMenuOpen<T>(ContextMenuOpenEventArgs<T> args, bool allowAdding, bool allowDelete)
        {
            MenuItem? DelItem = args.ContextMenu.Items!.FirstOrDefault(x => x.Id == "Delete2");

            MenuItem? AddItem = args.ContextMenu.Items!.FirstOrDefault(x => x.Id == "Add");

            if (DelItem is not null)
            {
                if (allowDelete)
                {
                    DelItem.Disabled = false;
                }
                else
                {
                    DelItem.Disabled = true;
                }
            }

            if (AddItem is not null)
            {
                if (allowAdding)
                {
                    AddItem.Disabled = false;
                }
                else
                {
                    AddItem.Disabled = true;
                }
            }
        }

        
        #region NavigateToReference

        /// <summary>
        /// With a document id, it opens that saved document. Without one, it opens the type's New
        /// page carrying the reference number as a query value. An unmapped document type shows a
        /// toast instead of navigating.
        /// </summary>
        public void GoToReferencePage(string RetrieveReferenceNumber, byte documentTypeId, int? RetrievedDocId = null)
        {
            if (RetrievedDocId.HasValue)
            {
                string docUrl;
                try
                {
                    docUrl = DocTypeUrl((DocTypes)documentTypeId);
                }
                catch (Exception)
                {
                    _ToastService.ShowError("document url not found");
                    return;
                }
                NavigationManager.NavigateTo($"{docUrl}/{RetrievedDocId}");
            }
            else
            {
                try
                {
                    string? uri = DocTypeUrl((DocTypes)documentTypeId) + "/New";

                    var queries = new List<ParameterFromQuery>(){
                        new(){ParameterName="RetrieveReferenceNumber" , ParameterValue= RetrieveReferenceNumber }
                    };

                    string? uriquery = GetUrlWithQueryParameter(uri, queries);

                    NavigationManager.NavigateTo(uriquery);


                }
                catch (Exception)
                {
                    _ToastService.ShowError("document url not found");
                }
            }
        }

        public class ParameterFromQuery
        {
            public string ParameterName { get; set; } = default!;

            public object? ParameterValue { get; set; } = default!;
        }


        /// <summary>
        /// Joins name=value pairs with "&amp;" after a "?". For example, "/BO/SaleReturn/New" with
        /// A=1 and B=2 gives "/BO/SaleReturn/New?A=1&amp;B=2". A null value gives "A=", and an
        /// empty list leaves just the trailing "?".
        /// </summary>
        public static string GetUrlWithQueryParameter(string baseUrl, List<ParameterFromQuery> parameterFromQueries)
        {
            string url = baseUrl + "?";
            string queries = string.Empty;
            foreach (var row in parameterFromQueries.Enumerate())
            {
                var queryItem = row.Item;
                var query = queryItem.ParameterName + "=" + queryItem.ParameterValue?.ToString();

                if (!string.IsNullOrEmpty(queries))
                {
                    query = "&" + query;
                }
                queries = queries + query;
            }

            return url + queries;
        }

        /// <summary>
        /// Maps six document types to routes and throws for any other type; GoToReferencePage
        /// catches that and shows a toast.
        /// </summary>
        public string DocTypeUrl(DocTypes documnetType)
        {
            return documnetType switch
            {
                DocTypes.GRN => "/BO/GoodsReceivedNote",
                DocTypes.PurchaseReturn => "/BO/PurchaseReturn",
                DocTypes.SaleReturn => "/BO/SaleReturn",
                DocTypes.PurchaseOrder => "/BO/PurchaseOrder",
                DocTypes.SalesOrder => "/BO/SalesOrder",
                DocTypes.DeliveryNoteUrl => "/BO/DeliveryNote",
                _ => throw new Exception("the document type does not have url"),
            };
        }




        #endregion
        #region JsHelper
        [Inject]
        public IJSRuntime? JSRuntime { get; set; }

        /// <summary>
        /// Calls the JavaScript function "onTextFocus" with the element id. Any interop failure is
        /// swallowed, so a missing element does not interrupt the caller.
        /// </summary>
        public async Task FocusTextBox(string elementId)
        {
            try
            {
                await JSRuntime!.InvokeVoidAsync("onTextFocus", elementId);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds ids in the form field_guid, which FocusTextBox can target.
        /// </summary>
        public string GetElementId(string feildName, Guid guid)
        {
            return feildName + "_" + guid.ToString();
        }
        /// <summary>
        /// A null line number gives just "field_", since an empty Nullable converts to an empty
        /// string.
        /// </summary>
        public string GetElementId(string feildName, double? lineNumber)
        {
            return feildName + "_" + lineNumber.ToString();
        }



        /// <summary>
        /// Moves focus to the detail's quantity box once its other fields have been auto-filled.
        /// </summary>
        public async Task AfterAutoFill(TransactionDetailParentView detail)
        {
            await FocusTextBox(detail.GetElementId("Qty"));
        }



        #endregion
    }


}
