/*
 * Renders an editable Syncfusion grid of GrnDetail lines for one GrnHeader. The grid reads and
 * writes rows through a web API data manager, and every column gets its display and edit markup
 * from code. BuildRenderTree wraps a shared DetailsGrid component and captures it into GridComp,
 * and SfDetailsGrid on that component supplies the paging and row-index data used for line
 * numbers. Committing a product code or picking a product name runs AutoFill. AutoFill tries up to
 * three lookups, then copies the product, its unit, the cost and the stock figures onto the row
 * from GrnService. The quantity templates read the QtyDiffChange, StockQuantityChange and
 * posted-status flags, and the difference template writes QtyDifference and TotalCost back onto
 * the row while rendering.
 */
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.SplitButtons;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SoldaRa.Application.Shared;
using SoldaRa.Application.Shared.Custom_Exceptions;
using SoldaRa.Shared.Extensions;
using SoldaRa.Shared.Helpers;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Documents;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Blazored.Toast;
using Blazored.Toast.Services;
using GrnDetailsGrid = GaldaTra.Common.Components.GridComponents.DetailsGrid<GaldaTra.Common.ViewModels.Documents.GrnDetail>;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
	/// <summary>
	/// The component has no markup; all output comes from BuildRenderTree and its helpers. The
	/// parent's parameters decide which columns can be edited and which quantity columns are shown.
	/// </summary>
	public class AdjustmentDetailsGrid:ComponentBase
	{
		[Inject]
		public  ConfirmationService _ConfirmationService { get; set; }
		[Inject] public GrnService GrnService { get; set; }
		[Inject]
		public HttpClientHelper httpClientHelper { get; set; }
		[Inject]
		public IToastService _ToastService { get; set; }
		[Parameter]
		public Dictionary<string,string> langDict { get; set; } = new Dictionary<string, string>();
		[Inject]
		public LanguageHelper languageHelper { get; set; }

		/// <summary>
		/// This one flag controls editing, adding, deleting, double-click edit, both context-menu
		/// items, and the editability of the code, name, packing and quantity columns.
		/// </summary>
		[Parameter] public bool EnableDetailsEdit { get; set; }
		/// <summary>
		/// When set, the quantity and difference columns are shown, the difference becomes book
		/// minus entered quantity, and total cost becomes the absolute value of UnitCost times Qty.
		/// </summary>
		[Parameter] public bool QtyDiffChange { get; set; }
		/// <summary>
		/// Swaps the headers of the quantity and difference columns. On posted documents it also
		/// switches the quantity, book and difference cells to values derived from StockQuantity.
		/// </summary>
		[Parameter] public bool StockQuantityChange { get; set; }
		/// <summary>
		/// The cost column is editable only when this and EnableDetailsEdit are both set. Inside
		/// the editor, the cost box also needs the row to have a product.
		/// </summary>
		[Parameter] public bool AllowCostChange { get; set; }
		/// <summary>
		/// Id builds the data URL and is stamped on new rows, TargetLocationId feeds location and
		/// stock lookups, and DocumentStatusId decides whether the document counts as posted.
		/// </summary>
		[Parameter] public GrnHeader Header { get; set; } = new GrnHeader();

		/// <summary>
		/// Used as a composite format string in string.Format for both quantities and amounts, so
		/// it must contain a placeholder such as {0:N2}; an empty format renders every number as an
		/// empty span.
		/// </summary>
		[Parameter] public string UserCurrencyFormat { get; set; } = string.Empty;

		/// <summary>
		/// Run only as the confirm action of the prompt that AutoFill shows when no product
		/// matches.
		/// </summary>
		[Parameter] public EventCallback OnProductNotFound { get; set; }
		/// <summary>
		/// Copied onto each row that AutoFill fills.
		/// </summary>
		[Parameter]
		public decimal CurrencyRate { get; set; }


		public bool IsRtl => languageHelper.IsRTL;
		public string LtrRtlTxt(string ltrTxt, string rtlTxt) => IsRtl ? rtlTxt : ltrTxt;

		/// <summary>
		/// Set by the reference capture in BuildRenderTree, so it is null until the first render
		/// completes; the null-conditional in DetailsGrid covers that window.
		/// </summary>
		public GaldaTra.Common.Components.GridComponents.DetailsGrid<GrnDetail> GridComp { get; set; }
		public SfGrid<GrnDetail> DetailsGrid => GridComp?.SfDetailsGrid; 
		
		public string TranslateTxt(string value) => langDict.GetValueOrDefault(value);

		#region gridCri
			/// <summary>
			/// Runs before the grid persists a row. Returning with Cancel set stops the save, and
			/// any exception also cancels it after writing to the console.
			/// </summary>
			public void OnActionBeginHandler(ActionEventArgs<GrnDetail> args)
		{
			if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
			{
				try
				{
						// A zero cost also blocks saving, and that includes the 0 that AutoFill
						// writes when the stock summary has no average cost.
						if (args.Data.UnitCost <= 0)
						{
							args.Cancel = true;
							// The row number shown is the LineNumber that RenderLineNumber stored
							// on the row during rendering.
							string message = $"{TranslateTxt("row")} [{args.RowData.LineNumber}] : {TranslateTxt("Cost must be greater than zero")}";
							_ToastService.ShowWarning(message);
							return;
						}
					
                    // Only unsaved rows (Id 0) get the header id, so the new line is saved under
                    // the header currently shown.
                    if (args.Data.Id == 0)
						args.Data.StockHeaderId = Header.Id;


				}
				catch (Exception ex)
				{
					Console.WriteLine(ex);
					args.Cancel = true;
				}
			}
		}

		/// <summary>
		/// On Add and BeginEdit, the header's target location is stamped on the row before the
		/// editors appear, and PreventRender is cleared so the grid re-renders with it.
		/// </summary>
		public void OnActionCompleteHandler(ActionEventArgs<GrnDetail> args)
		{
			if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Add) || args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.BeginEdit))
			{
				args.RowData.LocationId = Header.TargetLocationId;
				args.PreventRender = false;
			}

			if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
			{
				args.Cancel = true;
			}
		}
		/// <summary>
		/// Looks up the menu items by the ids "Delete2" and "Add", skips any item that is absent,
		/// and sets each item's Disabled flag to the opposite of its allow flag.
		/// </summary>
		public void ContextMenuOpen<T>(Syncfusion.Blazor.Grids.ContextMenuOpenEventArgs<T> args, bool allowAdding,bool allowDelete)
		{
			var deleteButtonContxtMenu = args.ContextMenu.Items.FirstOrDefault(x => x.Id == "Delete2");
			var addButtonContxtMenu = args.ContextMenu.Items.FirstOrDefault(x => x.Id == "Add");
            if (deleteButtonContxtMenu != null)
            {
                if (allowDelete)
                {
                    deleteButtonContxtMenu.Disabled = false;
                }
				else
				{
                    deleteButtonContxtMenu.Disabled = true;
                }
            }
            if (addButtonContxtMenu != null)
            {
                if (allowAdding)
                {
					addButtonContxtMenu.Disabled = false;
                }
				else
				{
                    addButtonContxtMenu.Disabled = true;
                }
            }
		}
		

		#endregion

		/// <summary>
		/// Converts a row's index on the current page into a 1-based position across all pages. For
		/// example, page 3 with page size 5 gives an offset of 10, and a row at page index 2
		/// becomes 2 + 1 + 10 = 13. With no grid yet, the offset falls back to 0, the index is 0,
		/// and the result is 1.
		/// </summary>
		public async Task<double> GetRowCounterPaging(int Id)
		{
            int i = (DetailsGrid?.PageSettings?.CurrentPage - 1) * DetailsGrid?.PageSettings?.PageSize ?? 0;
            var d = DetailsGrid != null ? await DetailsGrid.GetRowIndexByPrimaryKeyAsync(Id) : 0;
            i = d + 1 + i;
            return i;
		}

		/// <summary>
		/// Returns a CSS class that flags a missing code. Only null is flagged, so an empty string
		/// gets no class.
		/// </summary>
		public string ValidateProductCode(string productCode)
		{
			if (productCode == null )
			{
				return "invalid-product-code";
			}
			return string.Empty;
		}
		/// <summary>
		/// Fills a row from its ProductCode. The code is tried as a SKU, then as a product
		/// reference, then as a barcode, and ProductCodeTypeId records the last lookup tried (1, 2
		/// or 3).
		/// </summary>
		public async Task AutoFill(GrnDetail PODetail)
		{
			try
			{
					//search by sku
					IEnumerable<ProductForSearch> ProductForSearch = await httpClientHelper.Get<IEnumerable<ProductForSearch>>($"api/Helper/SearchProduct?PoductSku=" + PODetail.ProductCode, true);
					PODetail.ProductCodeTypeId = 1;
					if (ProductForSearch.Count() == 0)
					{
						//search by ref
						ProductForSearch = await httpClientHelper.Get<IEnumerable<ProductForSearch>>($"api/Helper/SearchProduct?productRefrence=" + PODetail.ProductCode, true);
						PODetail.ProductCodeTypeId = 2;

						if (ProductForSearch.Count() == 0)
						{
							//search by barcode
							ProductForSearch = await httpClientHelper.Get<IEnumerable<ProductForSearch>>($"api/Helper/SearchProduct?barcode=" + PODetail.ProductCode, true);
							PODetail.ProductCodeTypeId = 3;
						}
					}

					//check if item exits
					if (ProductForSearch.Count() == 0)
					{
						// When nothing matches, the row is cleared, a warning is shown, and the
						// user is asked whether to add a product, with OnProductNotFound as the
						// confirm action.
						PODetail.ClearStockDetail();
						if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "en")
						{
							_ToastService.ShowWarning(TranslateTxt("Cannot find Product"));
						}
						else
						{
							_ToastService.ShowWarning(TranslateTxt("Cannot find Product"));
						}
						_ConfirmationService.ShowConfirmation(async () => await OnProductNotFound.InvokeAsync(),
							TranslateTxt("Do you want to add a new product?"), "",
							TranslateTxt("Yes"), TranslateTxt("No"));
						return;
					}

					// When several products match, the first one returned is used.
					ProductForSearch Product = ProductForSearch.First();
					// An inactive product throws here, before any field is assigned, and the first
					// catch below clears the row.
					ValidateProductIsActive(Product);
					//Asign product and cost
					PODetail.ProductId = Product.Id;
					PODetail.ProductName = Product.ProductName;
					PODetail.Products = Product.ConvertToProductPO();
					// Must run after Products is set, because the unit is chosen from that
					// product's units. It sets the unit type and ratio that the cost conversion
					// below depends on.
					SetProductUnit(PODetail);
					PODetail.CurrencyRate = CurrencyRate;
					PODetail.ReasonTypeId = Header.ReasonTypeId;

					PODetail.HasProduct = true;
					var productStockSummary = await GrnService.GetProductStockSummary(PODetail.ProductId, Header.TargetLocationId, Header.DocumentDate, Header.Id);
					// The company average cost is converted from the base unit into the chosen
					// unit, and a null result becomes 0.
					var UnitCost = GrnService.ConvertFromUnitToBase(productStockSummary.CompanyAvgCost, PODetail.PackageUnitTypeId, PODetail.PackageUnitRatio).GetValueOrDefault();
					PODetail.UnitCost = UnitCost;
					// LandingCost and AvgCost are stored unconverted. StockQuantity stays in base
					// units and is converted only when the quantity cells are rendered.
					PODetail.LandingCost = productStockSummary.LatestLandingCost;
					PODetail.AvgCost = productStockSummary.CompanyAvgCost;
					PODetail.StockQuantity = productStockSummary.LocationStockQty;
			}
			catch (InventoryDetailException ex)
			{
				PODetail.ClearStockDetail();
				_ToastService.ShowWarning(TranslateTxt(ex.Message));
			}
			catch (Exception ex)
			{
				_ToastService.ShowWarning(ex.Message ?? "");
			}
		}

		/// <summary>
		/// Copies the chosen unit's id, unit-of-measure id, pack ratio and unit type onto the row.
		/// A failure in the overload surfaces in AutoFill as the message "Failed to set the pack
		/// unit for product".
		/// </summary>
		public  void SetProductUnit(GrnDetail grnDetail)
		{
			var productUnit = SetProductUnit(grnDetail.Products,unitName:grnDetail.UnitName);
			grnDetail.ProductUnitId = productUnit.Id;
			grnDetail.UnitOfMeasuresId = productUnit.UnitOfMeasureId;
			grnDetail.PackageUnitRatio = productUnit.PackUnits;

			grnDetail.PackageUnitTypeId = productUnit.UnitOfMeasure.UnitTypeId;
		}
		/// <summary>
		/// Picks a unit in this order: the unit with a matching non-zero id; then the first unit
		/// whose name contains unitName (a case-sensitive substring match); otherwise, among the
		/// non-Package units ordered by PackUnits, the smallest when isMinimumPack is set and the
		/// largest when it isn't. For example, with PackUnits 1 and 12 and no hints, the default
		/// picks the unit with 12.
		/// </summary>
		public ProductUnitPO SetProductUnit(StockDetailProduct product, int? productUnitId = null, bool isMinimumPack = false, string? unitName=null)
		{
			try
            {
				if (productUnitId != null && productUnitId != 0)
				{
					var chosenUnit = product.ProductUnits.FirstOrDefault(x => x.Id == productUnitId);
					if (chosenUnit != null) return chosenUnit;
				}
				if (!unitName.IsNullOrEmpty())
				{
					var chosenUnit = product.ProductUnits.FirstOrDefault(x => x.UnitOfMeasure.UnitName.Contains(unitName));
					if (chosenUnit != null) return chosenUnit;
				}
				return (isMinimumPack) ? product.ProductUnits.OrderBy(x => x.PackUnits).Where(x=>x.UnitOfMeasure.UnitTypeId!= (byte)ProductUnitType.Package).First(): product.ProductUnits.OrderBy(x => x.PackUnits).Where(x => x.UnitOfMeasure.UnitTypeId != (byte)ProductUnitType.Package).Last();
            }
			catch (Exception)
            {
				// Any failure, such as no non-Package units for First or Last, becomes a generic
				// exception with a fixed message, and the original exception is not attached.
				throw new Exception("Failed to set the pack unit for product");
            }
		}

		/// <summary>
		/// The exception type matters, because AutoFill handles it by clearing the row and showing
		/// the translated message.
		/// </summary>
		public void ValidateProductIsActive(ProductForSearch productForSearch)
		{
			if (productForSearch.Disabled) throw new InventoryDetailException("This product is not active");
		}
		/// <summary>
		/// Turns a base-unit quantity into the given unit type. A carton or dozen divides by the
		/// ratio (24 with ratio 12 gives 2), and a zero ratio gives 0 instead of dividing. A
		/// package multiplies by the ratio (3 with ratio 4 gives 12). An unknown type gives 0, and
		/// a null qty stays null.
		/// </summary>
		public double? ConvertFromBaseToUnit(double? qty, byte unitTypeId, decimal unitRatio)
		{
			switch (unitTypeId)
			{
				case (byte)ProductUnitType.BaseUnit: return qty;
				case (byte)ProductUnitType.CartonOrDozen:
					if (unitRatio != 0) return qty / (double)unitRatio;
					else return 0;
				case (byte)ProductUnitType.Package: return qty * (double)unitRatio;
				default: return 0;
			}
		}

		/// <summary>
		/// Without QtyDiffChange the total keeps the sign of the difference: cost 2.5 times
		/// difference -4 gives -10, and a null difference gives 0. With QtyDiffChange the total is
		/// the absolute value of cost times Qty, so a Qty of 4 gives 10.
		/// </summary>
		public double GetTotalCost(GrnDetail PODetail)
		{
			if (!QtyDiffChange)
			{
				return PODetail.UnitCost * PODetail.QtyDifference ?? 0;
			}
			return Math.Abs(PODetail.UnitCost* PODetail.Qty);
		}

		/// <summary>
		/// The header for the editable Qty column. The difference column further down uses the
		/// opposite label for the same flag.
		/// </summary>
		public string GetColumnQtyName()
		{
			if (!StockQuantityChange)
				return TranslateTxt("Qty Difference");
			else
				return TranslateTxt("Physical Qty");
		}

		//Change Price in chosen unit
		public void ChangeUOMCalculatePrice(ProductUnitChooseComp.UOMChooseArgs args, GrnDetail detail)
		{
			// On the first choice there is no previous unit and the cost is left as it is. After
			// that, the current cost is rescaled from the previous unit through the row's
			// conversion helper, given the previous unit's type and pack count.
			if (args.PrevChosenUnit != null)
			{
				detail.UnitCost = detail.ConvertPriceFromChoosenUnitToOtherChosenUnit(detail.UnitCost, args.PrevChosenUnit.UnitOfMeasure.UnitTypeId, args.PrevChosenUnit.PackUnits);
			}
		}

    //When Product Name Chooseing
    public async Task NameChosen(string? sku, int? productId, GrnDetail grnDetail)
    {
        // Picking the product already on the row does nothing, so a manually edited cost is not
        // overwritten by another AutoFill.
        if (productId == grnDetail.ProductId) return;
        grnDetail.ProductCode = sku;
        // A cleared selection arrives as a null SKU and empties the row. Otherwise the SKU goes
        // through the same three-step lookup as a typed code.
        if (sku.IsNullOrEmpty())
        {
            grnDetail.ClearStockDetail();
        }
        else
        {
            await AutoFill(grnDetail);
        }
    }

		/// <summary>
		/// The sequence numbers are fixed constants so the renderer can diff the tree between
		/// renders.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<GrnDetailsGrid>(0);
			builder.AddAttribute(1, "Actions", TranslateTxt("Actions"));
			builder.AddAttribute(2, "UseDataManager", true);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderGridContent);
			// The captured component is what GridComp, DetailsGrid and the context-menu click
			// handler rely on.
			builder.AddComponentReferenceCapture(4, component => GridComp = (GrnDetailsGrid)component);
			builder.CloseComponent();
		}

		/// <summary>
		/// Builds the grid's settings children: edit permissions, event hooks, search, the remote
		/// data source, paging and the columns.
		/// </summary>
		private void RenderGridContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<GridEditSettings>(0);
			// The single EnableDetailsEdit flag drives editing, deleting, adding and double-click
			// edit together.
			builder.AddAttribute(1, "AllowEditing", EnableDetailsEdit);
			builder.AddAttribute(2, "AllowDeleting", EnableDetailsEdit);
			builder.AddAttribute(3, "AllowAdding", EnableDetailsEdit);
			builder.AddAttribute(4, "AllowEditOnDblClick", EnableDetailsEdit);
			builder.AddAttribute(5, "NewRowPosition", Syncfusion.Blazor.Grids.NewRowPosition.Bottom);
			builder.AddAttribute(6, "ShowConfirmDialog", false);
			builder.AddAttribute(7, "AllowNextRowEdit", true);
			builder.AddAttribute(8, "ShowDeleteConfirmDialog", true);
			builder.AddAttribute(9, "Mode", Syncfusion.Blazor.Grids.EditMode.Normal);
			builder.CloseComponent();

			builder.OpenComponent<GridEvents<GrnDetail>>(10);
			builder.AddAttribute(11, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<GrnDetail>>(this, OnActionBeginHandler));
			builder.AddAttribute(12, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<GrnDetail>>(this, OnActionCompleteHandler));
			// The click is forwarded to the captured wrapper, so it depends on GridComp having
			// been set by the first render.
			builder.AddAttribute(13, "ContextMenuItemClicked", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ContextMenuClickEventArgs<GrnDetail>>(this, args => GridComp.OnContextMenuClick(args)));
			builder.AddAttribute(14, "ContextMenuOpen", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ContextMenuOpenEventArgs<GrnDetail>>(this, args => ContextMenuOpen(args, EnableDetailsEdit, EnableDetailsEdit)));
			builder.CloseComponent();

			builder.OpenComponent<GridSearchSettings>(15);
			builder.AddAttribute(16, "Fields", new string[] { "ProductCode" });
			builder.AddAttribute(17, "IgnoreAccent", true);
			builder.AddAttribute(18, "IgnoreCase", true);
			builder.AddAttribute(19, "Operator", Syncfusion.Blazor.Operator.Contains);
			builder.CloseComponent();

			builder.OpenComponent<SfDataManager>(20);
			builder.AddAttribute(21, "Offline", false);
			builder.AddAttribute(22, "Adaptor", Syncfusion.Blazor.Adaptors.WebApiAdaptor);
			// Rows are read from a URL built from Header.Id at render time, while create, update
			// and delete calls go to the base details URL through the WebApiAdaptor.
			builder.AddAttribute(23, "CrudUrl", "api/grn/v2/details");
			builder.AddAttribute(24, "Url", $"api/grn/v2/details/{Header.Id}");
			builder.CloseComponent();

			builder.OpenComponent<GridPageSettings>(25);
			// Pages start at 5 rows, and the choices offered are 5, 10, 20 and 50.
			// GetRowCounterPaging reads the current page and size.
			builder.AddAttribute(26, "PageCount", 5);
			builder.AddAttribute(27, "PageSize", 5);
			builder.AddAttribute(28, "PageSizes", new string[] { "5", "10", "20", "50" });
			builder.CloseComponent();

			builder.OpenComponent<GridColumns>(29);
			builder.AddAttribute(30, "ChildContent", (RenderFragment)RenderColumns);
			builder.CloseComponent();
		}

		private void RenderColumns(RenderTreeBuilder builder)
		{
			builder.OpenComponent<GridColumn>(0);
			builder.AddAttribute(1, "Type", Syncfusion.Blazor.Grids.ColumnType.CheckBox);
			builder.AddAttribute(2, "Width", "50");
			builder.AddAttribute(3, "CustomAttributes", new Dictionary<string, object> { { "tabindex", "-1" } });
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(4);
			// TempKey is hidden and kept out of the column chooser.
			builder.AddAttribute(5, "Field", "TempKey");
			builder.AddAttribute(6, "Visible", false);
			builder.AddAttribute(7, "ShowInColumnChooser", false);
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(8);
			builder.AddAttribute(9, "Field", "Id");
			// Id is the primary key that GetRowIndexByPrimaryKeyAsync looks rows up by, so it must
			// stay declared even though it is hidden.
			builder.AddAttribute(10, "IsPrimaryKey", true);
			builder.AddAttribute(11, "AllowEditing", false);
			builder.AddAttribute(12, "Visible", false);
			builder.AddAttribute(13, "MinWidth", "20");
			builder.AddAttribute(14, "ShowInColumnChooser", false);
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(15);
			builder.AddAttribute(16, "HeaderText", "#");
			builder.AddAttribute(17, "Field", "LineNumber");
			builder.AddAttribute(18, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
			builder.AddAttribute(19, "AutoFit", true);
			builder.AddAttribute(20, "AllowEditing", false);
			builder.AddAttribute(21, "Width", "20");
			builder.AddAttribute(22, "MinWidth", "20");
			// The same template is used for display and edit, so the line number is recomputed in
			// both modes.
			builder.AddAttribute(23, "Template", RowTemplate(RenderLineNumber));
			builder.AddAttribute(24, "EditTemplate", RowTemplate(RenderLineNumber));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(25);
			builder.AddAttribute(26, "HeaderText", TranslateTxt("Product Code"));
			builder.AddAttribute(27, "Field", "ProductCode");
			builder.AddAttribute(28, "AllowEditing", EnableDetailsEdit);
			builder.AddAttribute(29, "AutoFit", true);
			builder.AddAttribute(30, "MinWidth", "150");
			builder.AddAttribute(31, "AllowSorting", false);
			builder.AddAttribute(32, "Template", RowTemplate(RenderProductCode));
			builder.AddAttribute(33, "EditTemplate", RowTemplate(RenderProductCodeEditor));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(34);
			builder.AddAttribute(35, "HeaderText", TranslateTxt("Product Name"));
			builder.AddAttribute(36, "Field", "ProductName");
			builder.AddAttribute(37, "AllowEditing", EnableDetailsEdit);
			builder.AddAttribute(38, "MinWidth", "300");
			builder.AddAttribute(39, "Width", "300");
			builder.AddAttribute(40, "MaxWidth", "300");
			builder.AddAttribute(41, "Template", RowTemplate(RenderProductName));
			builder.AddAttribute(42, "EditTemplate", RowTemplate(RenderProductNameEditor));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(43);
			builder.AddAttribute(44, "HeaderText", TranslateTxt("Category"));
			builder.AddAttribute(45, "Field", "CategoryName");
			builder.AddAttribute(46, "AllowEditing", false);
			builder.AddAttribute(47, "ShowInColumnChooser", true);
			builder.AddAttribute(48, "AutoFit", true);
			builder.AddAttribute(49, "Visible", false);
			builder.AddAttribute(50, "MinWidth", "200");
			builder.AddAttribute(51, "Template", RowTemplate(RenderCategory));
			builder.AddAttribute(52, "EditTemplate", RowTemplate(RenderCategory));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(53);
			builder.AddAttribute(54, "HeaderText", TranslateTxt("Packing"));
			builder.AddAttribute(55, "Field", "UnitOfMeasuresId");
			builder.AddAttribute(56, "AutoFit", true);
			// Index 4 places the packing column at that position.
			builder.AddAttribute(57, "Index", 4);
			builder.AddAttribute(58, "AllowEditing", EnableDetailsEdit);
			builder.AddAttribute(59, "AllowSorting", false);
			builder.AddAttribute(60, "MinWidth", "140");
			builder.AddAttribute(61, "Width", "140");
			builder.AddAttribute(62, "Template", RowTemplate((unitBuilder, detail) => RenderUnitChooser(unitBuilder, detail, true)));
			builder.AddAttribute(63, "EditTemplate", RowTemplate((unitBuilder, detail) => RenderUnitChooser(unitBuilder, detail, false)));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(64);
			builder.AddAttribute(65, "HeaderText", GetColumnQtyName());
			builder.AddAttribute(66, "Field", "Qty");
			builder.AddAttribute(67, "AllowEditing", EnableDetailsEdit);
			// The Qty column exists in the layout but is hidden, and kept out of the chooser,
			// unless one of the two quantity flags is set.
			builder.AddAttribute(68, "Visible", QtyDiffChange || StockQuantityChange);
			builder.AddAttribute(69, "ShowInColumnChooser", QtyDiffChange || StockQuantityChange);
			builder.AddAttribute(70, "MinWidth", "140");
			builder.AddAttribute(71, "Width", "140");
			builder.AddAttribute(72, "EditTemplate", RowTemplate(RenderQtyEditor));
			builder.AddAttribute(73, "Template", RowTemplate(RenderQty));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(74);
			builder.AddAttribute(75, "HeaderText", TranslateTxt("Book Qty"));
			builder.AddAttribute(76, "Field", "StockQuantity");
			builder.AddAttribute(77, "AllowEditing", false);
			builder.AddAttribute(78, "MinWidth", "140");
			builder.AddAttribute(79, "Width", "140");
			builder.AddAttribute(80, "Template", RowTemplate(RenderBookQty));
			builder.AddAttribute(81, "EditTemplate", RowTemplate(RenderBookQty));
			builder.CloseComponent();

			// With StockQuantityChange the Qty column reads "Physical Qty" and this column reads
			// "Qty Difference"; without it the two labels are swapped.
			string differenceHeader = StockQuantityChange ? TranslateTxt("Qty Difference") : TranslateTxt("Physical Qty");
			builder.OpenComponent<GridColumn>(82);
			builder.AddAttribute(83, "HeaderText", differenceHeader);
			// The column is bound to StockQuantity, but its cells show the difference computed in
			// RenderQtyDifference.
			builder.AddAttribute(84, "Field", "StockQuantity");
			builder.AddAttribute(85, "AllowEditing", false);
			builder.AddAttribute(86, "Visible", QtyDiffChange || StockQuantityChange);
			builder.AddAttribute(87, "ShowInColumnChooser", QtyDiffChange || StockQuantityChange);
			builder.AddAttribute(88, "MinWidth", "140");
			builder.AddAttribute(89, "Width", "140");
			builder.AddAttribute(90, "Template", RowTemplate(RenderQtyDifference));
			builder.AddAttribute(91, "EditTemplate", RowTemplate(RenderQtyDifference));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(92);
			builder.AddAttribute(93, "HeaderText", TranslateTxt("Cost"));
			builder.AddAttribute(94, "Field", "UnitCost");
			builder.AddAttribute(95, "AllowEditing", EnableDetailsEdit && AllowCostChange);
			builder.AddAttribute(96, "Visible", true);
			builder.AddAttribute(97, "MinWidth", "140");
			builder.AddAttribute(98, "Width", "140");
			builder.AddAttribute(99, "EditTemplate", RowTemplate(RenderCostEditor));
			builder.AddAttribute(100, "Template", RowTemplate((costBuilder, detail) => RenderAmount(costBuilder, detail.UnitCost)));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(101);
			builder.AddAttribute(102, "HeaderText", TranslateTxt("Total Cost"));
			// This column shows the TotalCost value that RenderQtyDifference stores on the row.
			// Nothing else in this class sets it.
			builder.AddAttribute(103, "Field", "TotalCost");
			builder.AddAttribute(104, "AllowEditing", false);
			builder.AddAttribute(105, "Visible", true);
			builder.AddAttribute(106, "MinWidth", "140");
			builder.AddAttribute(107, "Width", "140");
			builder.AddAttribute(108, "Template", RowTemplate((totalBuilder, detail) => RenderAmount(totalBuilder, detail.TotalCost)));
			builder.AddAttribute(109, "EditTemplate", RowTemplate((totalBuilder, detail) => RenderAmount(totalBuilder, detail.TotalCost)));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(110);
			builder.AddAttribute(111, "Width", "150");
			builder.AddAttribute(112, "ChildContent", (RenderFragment)RenderCommandColumns);
			builder.CloseComponent();
		}

		/// <summary>
		/// Adapts a typed render method into the grid's RenderFragment&lt;object&gt;. The context
		/// is cast with as, so a non-GrnDetail context arrives as null. Some renderers substitute a
		/// new GrnDetail for null; the others expect a real row.
		/// </summary>
		private static RenderFragment<object> RowTemplate(Action<RenderTreeBuilder, GrnDetail> render)
			=> context => builder => render(builder, context as GrnDetail);

		private void RenderLineNumber(RenderTreeBuilder builder, GrnDetail detail)
		{
			// Waits synchronously for the async row-position lookup. The result is stored on the
			// row so the save warning can name the line.
			detail.LineNumber = GetRowCounterPaging(detail.Id).Result;
			// A row with no product counts as active, so the warning stays hidden.
			bool isInactive = detail.Products?.Disabled ?? false;
			builder.OpenElement(0, "span");
			builder.AddContent(1, detail.LineNumber);
			builder.CloseElement();
			builder.OpenComponent<WarningToolTip>(2);
			builder.AddAttribute(3, "Visible", isInactive);
			builder.AddAttribute(4, "ToolTip", TranslateTxt("This product is inactive"));
			builder.CloseComponent();
		}

		private void RenderProductCode(RenderTreeBuilder builder, GrnDetail detail)
		{
			string productCode = detail.ProductCode;
			builder.OpenElement(0, "span");
			builder.AddAttribute(1, "class", ValidateProductCode(productCode));
			builder.AddContent(2, productCode);
			builder.CloseElement();
		}

		private void RenderProductCodeEditor(RenderTreeBuilder builder, GrnDetail row)
		{
			var detail = row ?? new GrnDetail();
			builder.OpenComponent<SfTextBox>(0);
			builder.AddAttribute(1, "ID", detail.GetElementId("ProductCode"));
			builder.AddAttribute(2, "Enabled", true);
			// OnChange fires when the edit is committed. The code is trimmed first so the lookup
			// query carries no stray spaces.
			builder.AddAttribute(3, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, async () =>
			{
				detail.ProductCode = detail.ProductCode?.Trim();
				await AutoFill(detail);
			}));
			builder.AddAttribute(4, "Value", detail.ProductCode);
			// ValueChanged keeps ProductCode updated as the user types, so OnChange sees the
			// latest text.
			builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => detail.ProductCode = value));
			builder.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => detail.ProductCode));
			builder.CloseComponent();
		}

		private void RenderProductName(RenderTreeBuilder builder, GrnDetail row)
		{
			var detail = row ?? new GrnDetail();
			builder.OpenElement(0, "span");
			builder.AddAttribute(1, "title", detail.ProductName);
			builder.AddContent(2, detail.ProductName);
			builder.CloseElement();
		}

		private void RenderProductNameEditor(RenderTreeBuilder builder, GrnDetail row)
		{
			var detail = row ?? new GrnDetail();
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "disc_div");
			builder.OpenComponent<ProductComboBox>(2);
			// The selected item's SKU and id go to NameChosen, and a null selection passes nulls,
			// which clears the row.
			builder.AddAttribute(3, "OnProductSelect", EventCallback.Factory.Create<ProductComboBox.ProductComboBoxList>(this, selected => NameChosen(selected?.Sku, selected?.Id, detail)));
			builder.AddAttribute(4, "ProductId", detail.ProductId);
			builder.AddAttribute(5, "ProductIdChanged", EventCallback.Factory.Create<int>(this, value => detail.ProductId = value));
			builder.CloseComponent();
			builder.CloseElement();
		}

		private void RenderCategory(RenderTreeBuilder builder, GrnDetail row)
		{
			builder.OpenComponent<CategoryColumn>(0);
			builder.AddAttribute(1, "Context", row ?? new GrnDetail());
			builder.CloseComponent();
		}

		private void RenderUnitChooser(RenderTreeBuilder builder, GrnDetail detail, bool onlyText)
		{
			// Nothing is rendered until AutoFill has attached a product, because the chooser lists
			// that product's units.
			if (detail.Products == null)
				return;

			builder.OpenComponent<ProductUnitChooseComp>(0);
			builder.AddAttribute(1, "ProductPO", detail.Products);
			// Display mode renders text only. Edit mode instead hooks unit changes to rescale the
			// cost. The two branches use different sequence numbers, 2 and 3.
			if (onlyText)
				builder.AddAttribute(2, "OnlyText", true);
			else
				builder.AddAttribute(3, "OnChoseUnitWithArgs", EventCallback.Factory.Create<ProductUnitChooseComp.UOMChooseArgs>(this, args => ChangeUOMCalculatePrice(args, detail)));
			// The two-way bindings below copy the chosen unit's id, unit-of-measure id, type and
			// ratio back onto the row, which the conversions in the quantity cells then use.
			builder.AddAttribute(4, "ProductUnitId", detail.ProductUnitId);
			builder.AddAttribute(5, "ProductUnitIdChanged", EventCallback.Factory.Create<int?>(this, value => detail.ProductUnitId = value));
			builder.AddAttribute(6, "UoMId", detail.UnitOfMeasuresId);
			builder.AddAttribute(7, "UoMIdChanged", EventCallback.Factory.Create<byte>(this, value => detail.UnitOfMeasuresId = value));
			builder.AddAttribute(8, "TypeId", detail.PackageUnitTypeId);
			builder.AddAttribute(9, "TypeIdChanged", EventCallback.Factory.Create<byte>(this, value => detail.PackageUnitTypeId = value));
			builder.AddAttribute(10, "Ratio", detail.PackageUnitRatio);
			builder.AddAttribute(11, "RatioChanged", EventCallback.Factory.Create<decimal>(this, value => detail.PackageUnitRatio = value));
			builder.CloseComponent();
		}

		private void RenderQtyEditor(RenderTreeBuilder builder, GrnDetail row)
		{
			var detail = row ?? new GrnDetail();
			builder.OpenComponent<MdNumericTextBox<double>>(0);
			builder.AddAttribute(1, "ID", detail.GetElementId("Qty"));
			builder.AddAttribute(2, "Value", detail.Qty);
			builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<double>(this, value => detail.Qty = value));
			builder.CloseComponent();
		}

		private void RenderQty(RenderTreeBuilder builder, GrnDetail detail)
		{
			// On a posted document with StockQuantityChange, the cell shows the stored stock
			// quantity in the chosen unit instead of the typed Qty.
			bool isPosted = InventoryDocumentStatuses.PostedStatusIds.Contains(Header.DocumentStatusId);
			double? qty = isPosted && StockQuantityChange
				? ConvertFromBaseToUnit(detail.StockQuantity, detail.PackageUnitTypeId, detail.PackageUnitRatio)
				: detail.Qty;
			RenderQuantity(builder, qty, detail);
		}

		private void RenderBookQty(RenderTreeBuilder builder, GrnDetail detail)
		{
			double? bookQty = ConvertFromBaseToUnit(detail.StockQuantity, detail.PackageUnitTypeId, detail.PackageUnitRatio);
			bool isPosted = InventoryDocumentStatuses.PostedStatusIds.Contains(Header.DocumentStatusId);
			// Normally this is the stock quantity in the chosen unit. For example, 24 base units
			// with a carton ratio of 12 show as 2. On a posted document with StockQuantityChange,
			// Qty is subtracted, so 2 minus 0.5 shows as 1.5.
			double? shownQty = !isPosted || !StockQuantityChange ? bookQty : bookQty - detail.Qty;
			RenderQuantity(builder, shownQty, detail);
		}

		/// <summary>
		/// Computes the difference and also stores it as QtyDifference, with TotalCost derived from
		/// it, on the row, so both values are refreshed only when this cell renders.
		/// </summary>
		private void RenderQtyDifference(RenderTreeBuilder builder, GrnDetail detail)
		{
			double? bookQty = ConvertFromBaseToUnit(detail.StockQuantity, detail.PackageUnitTypeId, detail.PackageUnitRatio);
			bool isPosted = InventoryDocumentStatuses.PostedStatusIds.Contains(Header.DocumentStatusId);
			// By default the difference is Qty minus book: Qty 5 with book 3 gives 2. On a posted
			// document with StockQuantityChange, the difference is Qty itself.
			double? difference = !isPosted || !StockQuantityChange ? detail.Qty + bookQty * -1 : detail.Qty;
			// QtyDiffChange overrides both cases above: the difference is book minus Qty (3 - 5 =
			// -2), or just book on a posted document.
			if (QtyDiffChange)
			{
				difference = bookQty - detail.Qty;
				if (isPosted)
					difference = bookQty;
			}
			detail.QtyDifference = difference;
			detail.TotalCost = GetTotalCost(detail);
			RenderQuantity(builder, difference, detail);
		}

		private void RenderQuantity(RenderTreeBuilder builder, double? qty, GrnDetail detail)
		{
			builder.OpenElement(0, "span");
			// Prints the formatted number followed by " x " and the unit name. When no unit has
			// been chosen, the name part is empty.
			builder.AddContent(1, string.Format(UserCurrencyFormat, qty));
			builder.AddContent(2, " x ");
			builder.AddContent(3, detail.ChosenProductUnit?.UnitOfMeasure.UnitName);
			builder.CloseElement();
		}

		private void RenderCostEditor(RenderTreeBuilder builder, GrnDetail row)
		{
			var detail = row ?? new GrnDetail();
			builder.OpenComponent<MdNumericTextBox<double>>(0);
			builder.AddAttribute(1, "ID", detail.GetElementId("UnitCost"));
			// The box stays disabled until AutoFill has set HasProduct, so a cost can't be typed
			// for a row that has no product.
			builder.AddAttribute(2, "Enabled", detail.HasProduct && AllowCostChange);
			builder.AddAttribute(3, "Value", detail.UnitCost);
			builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<double>(this, value => detail.UnitCost = value));
			builder.CloseComponent();
		}

		/// <summary>
		/// The amount is boxed as object so that both double and nullable totals can go through the
		/// same format string.
		/// </summary>
		private void RenderAmount(RenderTreeBuilder builder, object amount)
		{
			builder.OpenElement(0, "span");
			builder.AddContent(1, string.Format(UserCurrencyFormat, amount));
			builder.CloseElement();
		}

		private void RenderCommandColumns(RenderTreeBuilder builder)
		{
			// Each row gets Save and Cancel buttons. Save goes through OnActionBeginHandler, which
			// can refuse it.
			builder.OpenComponent<GridCommandColumns>(0);
			builder.AddAttribute(1, "ChildContent", (RenderFragment)(commands =>
			{
				commands.OpenComponent<GridCommandColumn>(0);
				commands.AddAttribute(1, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Save);
				commands.AddAttribute(2, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-save", CssClass = "e-flat" });
				commands.CloseComponent();
				commands.OpenComponent<GridCommandColumn>(3);
				commands.AddAttribute(4, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Cancel);
				commands.AddAttribute(5, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-cancel-icon", CssClass = "e-flat" });
				commands.CloseComponent();
			}));
			builder.CloseComponent();
		}
}
}
