/*
 * Wraps a Syncfusion grid as a reusable details table whose rows come from the parent, built in
 * code through BuildRenderTree with a toolbar, a context menu, paging and selection settings. It
 * also renders a product details dialog and a product history modal and keeps references to them
 * for context-menu actions. OnInitializedAsync builds the toolbar list and reads the page size
 * from a policy. OnParametersSet then adds or updates cost summary items on that same list.
 * OnContextMenuClick reads ProductId or the clicked column's value from the row by reflection,
 * then opens a modal, copies the value, or deletes rows.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.Products.ProductDetails;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.ViewModels.UOM;
using ComponentBase = Microsoft.AspNetCore.Components.ComponentBase;

namespace GaldaTra.Common.Components.GridComponents;

public class DetailsGrid<DetailType> : ComponentBase {
	[Inject]
	public IJSRuntime JSRuntime { get; set; }

	[Inject]
	public IToastService ToastService { get; set; }

	[Parameter]
	public RenderFragment ChildContent { get; set; }

	[Parameter]
	public IEnumerable<DetailType>? DataSource { get; set; } = new List<DetailType>();

	[Parameter]
	public byte DocumentTypeId { get; set; }

	[Parameter]
	public string ScreenCode { get; set; } = string.Empty;

	[Parameter]
	public string Actions { get; set; } = "Actions";

	[Parameter]
	public EventCallback OnAdd { get; set; }

	[Parameter]
	public EventCallback OnDelete { get; set; }



	[Parameter]
	public double? NewCost { get; set; }

	[Parameter]
	public double? LatestCost { get; set; }

	[Parameter]
	public EventCallback<double?> LatestCostChanged { get; set; }

	[Parameter]
	public bool UseDataManager { get; set; }

	[Inject]
	public PolicySetupService PolicyService { get; set; }

	/// <summary>
	/// Starts as a fresh instance so the first render has a grid to read selection from; the
	/// reference capture in BuildRenderTree then replaces it with the rendered grid.
	/// </summary>
	public SfGrid<DetailType> SfDetailsGrid { get; set; } = new SfGrid<DetailType>();

	public ProductMasterDetailsDialog ProductMasterDetailsDialog { get; set; }

	public ProductHistoryComponentV2<ProductForSearch> ProductHistoryModal { get; set; }

	[Inject]
	public LanguageHelper languageHelper { get; set; }

	public bool IsRtl => languageHelper.IsRTL;

	/// <summary>
	/// Sequence numbers are fixed literals so Blazor can diff renders. The context menu is rebuilt
	/// on every render from the current selection count.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder) {
		builder.OpenComponent<SfGrid<DetailType>>(0);
		// When UseDataManager is true, this component passes the grid no DataSource.
		if (!UseDataManager) {
			builder.AddComponentParameter(1, "DataSource", DataSource);
		}
		builder.AddComponentParameter(2, "ID", GetGridId() ?? "");
		builder.AddComponentParameter(3, "Toolbar", ToolbarItems);
		builder.AddComponentParameter(4, "ShowColumnChooser", true);
		builder.AddComponentParameter(5, "AllowExcelExport", true);
		builder.AddComponentParameter(6, "AllowSelection", true);
		builder.AddComponentParameter(7, "GridLines", GridLine.Horizontal);
		builder.AddComponentParameter(8, "AllowResizing", InvGridSettings.AllowResizing);
		builder.AddComponentParameter(9, "AllowTextWrap", InvGridSettings.AllowTextWrap);
		builder.AddComponentParameter(10, "AllowReordering", InvGridSettings.AllowReordering);
		builder.AddComponentParameter(11, "AllowPaging", true);
		builder.AddComponentParameter(12, "EnableAdaptiveUI", InvGridSettings.EnableAdaptiveUI);
		builder.AddComponentParameter(13, "AdaptiveUIMode", InvGridSettings.AdaptiveMode);
		builder.AddComponentParameter(14, "RowRenderingMode", InvGridSettings.RowDirection);
		builder.AddComponentParameter(15, "ContextMenuItems", GetContextMenuItems());
		// Selection, paging and key settings are nested as grid children ahead of the caller's
		// ChildContent, which supplies the columns.
		builder.AddAttribute(16, "ChildContent", (RenderFragment)(gridBuilder => {
			gridBuilder.OpenComponent<GridSelectionSettings>(17);
			gridBuilder.AddComponentParameter(18, "PersistSelection", true);
			gridBuilder.AddComponentParameter(19, "CheckboxMode", CheckboxSelectionType.ResetOnRowClick);
			gridBuilder.AddComponentParameter(20, "EnableToggle", false);
			gridBuilder.AddComponentParameter(21, "Type", SelectionType.Multiple);
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<GridPageSettings>(22);
			gridBuilder.AddComponentParameter(23, "PageCount", 5);
			// PageSize is kept as a double and cast here, so a policy batch size of 20 gives a
			// page size of 20.
			gridBuilder.AddComponentParameter(24, "PageSize", (int)PageSize);
			gridBuilder.AddComponentParameter(25, "PageSizes", new string[] { "5", "10", "20", "50" });
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<GridKeySettings>(26);
			// Tab is the only key given for moving between cells; the down, left and up moves get
			// empty strings.
			gridBuilder.AddComponentParameter(27, "MoveDownCell", "");
			gridBuilder.AddComponentParameter(28, "MoveLeftCell", "");
			gridBuilder.AddComponentParameter(29, "MoveRightCell", "Tab");
			gridBuilder.AddComponentParameter(30, "MoveUpCell", "");
			gridBuilder.CloseComponent();

			gridBuilder.AddContent(31, ChildContent);
		}));
		builder.AddComponentReferenceCapture(32, value => SfDetailsGrid = (SfGrid<DetailType>)value);
		builder.CloseComponent();

		builder.OpenComponent<ProductMasterDetailsDialog>(33);
		builder.AddComponentReferenceCapture(34, value => ProductMasterDetailsDialog = (ProductMasterDetailsDialog)value);
		builder.CloseComponent();

		builder.OpenComponent<ProductHistoryComponentV2<ProductForSearch>>(35);
		// When a product is picked in the history modal, this component re-renders.
		builder.AddComponentParameter(36, "OnProductSelected", EventCallback.Factory.Create(this, StateHasChanged));
		builder.AddComponentReferenceCapture(37, value => ProductHistoryModal = (ProductHistoryComponentV2<ProductForSearch>)value);
		builder.CloseComponent();

		builder.AddMarkupContent(38, GridStyle);
	}

	/// <summary>
	/// Picks the Arabic text when the language helper reports right-to-left, otherwise the English
	/// text.
	/// </summary>
	public string LtrRtlTxt(string ltrTxt, string rtlTxt) {
		if (!IsRtl)
			return ltrTxt;
		else
			return rtlTxt;
	}

	/// <summary>
	/// With two or more rows selected, the reduced menu is used; with zero or one, the full menu is
	/// used. For example, three selected rows give "3 Products Selected", a separator and "Delete
	/// All".
	/// </summary>
	public List<object> GetContextMenuItems() {
		var count = SfDetailsGrid.SelectedRowIndexes.Count;
		if (count > 1) {
			return MultipleSelectionContextMenuItems(count);
		} else {
			return DefaultContextMenuItems();
		}
	}

	/// <summary>
	/// The Ids here are the values OnContextMenuClick compares against.
	/// </summary>
	public List<object> DefaultContextMenuItems() =>
	[
		new ContextMenuItemModel
		{
			Text = LtrRtlTxt("Product Info", "معلومات الصنف"),
			Id = "ProductInfo",
			IconCss = "fa-regular fa-eye"
		},
		new ContextMenuItemModel
		{
			Text = LtrRtlTxt("Product History", "حركة الصنف"),
			Id = "ProductHistory",
			IconCss = "fa-solid fa-clock-rotate-left"
		},
		new ContextMenuItemModel
		{
			Separator = true
		},
		new ContextMenuItemModel
		{
			Text = LtrRtlTxt("Copy", "نسخ"),
			Id = "Copy2",
			IconCss = "e-icons e-copy"
		},
		new ContextMenuItemModel
		{
			Text = LtrRtlTxt("Add", "إضافة"),
			Id = "Add",
			IconCss = "fa-solid fa-circle-plus"
		},
		new ContextMenuItemModel
		{
			Text = LtrRtlTxt("Delete", "حذف"),
			Id = "Delete2",
			IconCss = "e-icons e-delete"
		}
	];

	/// <summary>
	/// The header item has no Id, so clicking it matches no branch in OnContextMenuClick. "Delete
	/// All" shares Id "Delete2" with the single-row delete, and the handler tells them apart by
	/// selection count.
	/// </summary>
	public List<object> MultipleSelectionContextMenuItems(int NumberOfSelectedRows) => [
		new ContextMenuItemModel
		{
			Text = LtrRtlTxt($"{NumberOfSelectedRows} Products Selected", $"{NumberOfSelectedRows} من الأصناف")
		},
		new ContextMenuItemModel
		{
			Separator = true
		},
		new ContextMenuItemModel
		{
			Text = LtrRtlTxt("Delete All", "حذف الكل"),
			Id = "Delete2",
			IconCss = "e-icons e-delete"
		}
	];


	protected override async Task OnInitializedAsync() {

		// The list is assigned before the policy await, so it already exists when OnParametersSet
		// and the first render read it. The Actions item uses the Actions text as both its label
		// and its Id.
		ToolbarItems = new List<object>()
															{
																new ItemModel { PrefixIcon = "fa-regular fa-keyboard", Align = ItemAlign.Right, Id = "ShortCuts", TooltipText = LtrRtlTxt(ShortCutsTooltipText, ShortCutsTooltipTextArab) },
																"Add",
																"Search",
																"ColumnChooser",
																new ItemModel() { Text = Actions ?? "", PrefixIcon = "e-chevron-down", Id = Actions ?? "" }
															};

		var policy = await PolicyService.getSinglePolicyV2((int)GaldaTra.Common.Enums.GeneralEnums.Policies.ProductsBatchSize);
		// Falls back to 5 when the policy or its batch size is null.
		PageSize = policy?.BatchSize ?? 5;
	}


	private string NewCostLabel() => LtrRtlTxt("New Cost: ", "التكلفة الجديدة: ");
	private string LatestCostLabel() => LtrRtlTxt("Latest cost: ", "آخر سعر توريد: ");

	private string DifferenceLabel() => LtrRtlTxt("Difference: ", "الفرق: ");

	protected override void OnParametersSet() {
		// Snapshot taken before any additions, so items added in this pass are not matched again
		// within the same pass.
		var itemsList = ToolbarItems.OfType<ItemModel>().ToList();

		// A null or zero latest cost removes every summary item from the toolbar.
		if (!LatestCost.HasValue || LatestCost == 0) {
			ToolbarItems.RemoveAll(x => x is ItemModel item && item.Id == "SummaryItems");
		} else {
			var summaryItems = itemsList.Where(x => x.Id == "SummaryItems");

			// With NewCost 12.5 and LatestCost 10, the labels read "New Cost: 12.5", "Difference:
			// 2.5" and "Latest cost: 10". Existing items are matched by their position among the
			// SummaryItems entries and have their text replaced rather than being re-added.
			if (NewCost.HasValue) {
				var item = summaryItems.ElementAtOrDefault(0);
				if (item is null) {
					ToolbarItems.Add(new ItemModel { Text = NewCostLabel() + Math.Round(NewCost ?? 0, 2), Id = "SummaryItems", Align = ItemAlign.Center });
				} else {
					item.Text = NewCostLabel() + Math.Round(NewCost ?? 0, 2);
				}


				var item2 = summaryItems.ElementAtOrDefault(2);
				if (item2 is null) {
					ToolbarItems.Add(new ItemModel { Text = DifferenceLabel() + Math.Round((NewCost ?? 0) - LatestCost.GetValueOrDefault(), 2), Id = "SummaryItems", Align = ItemAlign.Center });
				} else {
					item2.Text = DifferenceLabel() + Math.Round((NewCost ?? 0) - LatestCost.GetValueOrDefault(), 2);
				}

				var item3 = summaryItems.ElementAtOrDefault(1);
				if (item3 is null) {
					ToolbarItems.Add(new ItemModel { Text = LatestCostLabel() + Math.Round(LatestCost ?? 0, 2), Id = "SummaryItems", Align = ItemAlign.Center });
				} else {
					item3.Text = LatestCostLabel() + Math.Round(LatestCost ?? 0, 2);
				}
			} else {
				var item = summaryItems.ElementAtOrDefault(0);

				if (item is null) {
					ToolbarItems.Add(new ItemModel { Text = LatestCostLabel() + Math.Round(LatestCost ?? 0, 2), Id = "SummaryItems", Align = ItemAlign.Center });
				} else {
					item.Text = LatestCostLabel() + Math.Round(LatestCost ?? 0, 2);
				}
			}
		}

		StateHasChanged();
	}

	/// <summary>
	/// For example, DocumentTypeId 3 and ScreenCode "PO" give "Grid-3-PO".
	/// </summary>
	public string GetGridId() => $"Grid-{DocumentTypeId}-{ScreenCode}";

	public async Task OnContextMenuClick(ContextMenuClickEventArgs<DetailType> args) {
		if (args.Item.Id == "ProductInfo") {
			// Reads ProductId by reflection, so the row type only needs that property. A missing
			// property gives null, and a null or 0 id opens nothing.
			var productId = (int?)args.RowInfo.RowData?.GetType().GetProperty("ProductId")?.GetValue(args.RowInfo.RowData);

			if (productId is not null and not 0) {
				ProductMasterDetailsDialog.Open(productId.Value);
			}
		}

		if (args.Item.Id == "Add") {
			await OnAdd.InvokeAsync();
		}

		if (args.Item.Id == "ProductHistory") {
			var productId = (int?)args.RowInfo.RowData?.GetType().GetProperty("ProductId")?.GetValue(args.RowInfo.RowData);

			if (productId is not null and not 0) {
				await ProductHistoryModal.Open(productId);
			}
		}

		if (args.Item.Id == "Delete2") {
			// With several rows selected, deletion is left to the parent through OnDelete.
			// Otherwise the grid deletes its selected record itself and then refreshes.
			if (SfDetailsGrid.SelectedRowIndexes.Count > 1) {
				await OnDelete.InvokeAsync();
			} else {
				await SfDetailsGrid.DeleteRecordAsync();
				await SfDetailsGrid.Refresh();
			}
		}

		if (args.Item.Id == "Copy2") {
			// Copies the value of the property named by the clicked column's Field, using the row
			// under the pointer.
			var valueObject = args.RowInfo.RowData?.GetType().GetProperty(args.Column.Field)?.GetValue(args.RowInfo.RowData);
			if (valueObject is not null) {
				try {
					// Calls a page-level JavaScript function named copyToClipboard. Any exception
					// is swallowed, so a failed copy shows no toast.
					await JSRuntime.InvokeVoidAsync("copyToClipboard", valueObject.ToString());
					ToastService.ShowSuccess(LtrRtlTxt("Copied to clipboard", "تم النسخ"));
				} catch (Exception) {
				}
			}
		}
	}

	/// <summary>
	/// Shared by OnInitializedAsync, OnParametersSet and the render. OnParametersSet adds or
	/// removes items on this list in place.
	/// </summary>
	private List<object> ToolbarItems = new();
	private double PageSize { get; set; } = 5;

	/// <summary>
	/// Static fields, so a change to any of them affects every DetailsGrid instance rendered
	/// afterwards.
	/// </summary>
	public static class InvGridSettings {
		public static bool AllowResizing = true;
		public static bool AllowTextWrap = true;
		public static bool EnablePersistence = true;
		public static bool AllowReordering = true;
		public static bool AllowPaging = true;
		public static bool EnableAdaptiveUI = false;
		public static AdaptiveMode AdaptiveMode = AdaptiveMode.Mobile;
		public static RowDirection RowDirection = RowDirection.Vertical;
	}

	/// <summary>
	/// Shown as the tooltip of the ShortCuts toolbar item; the Arabic variant below is used in
	/// right-to-left mode.
	/// </summary>
	private string ShortCutsTooltipText = """
			Keyboard Shortcuts

			F9 : Search product
			F10 : Open product details
			""";

	private string ShortCutsTooltipTextArab = """
		    اختصارات لوحة المفاتيح

		    F9 : البحث عن الأصناف
		    F10 : فتح معلومات الصنف
		    """;

	/// <summary>
	/// Emitted after the grid on every render. It styles the toolbar items with Id SummaryItems and
	/// ShortCuts, and tightens row cell padding.
	/// </summary>
	private const string GridStyle = "<style>\n\t#SummaryItems {\n\t\theight: 3px\n\t}\n\n\t\t#SummaryItems > button {\n\t\t\tbackground-color: #dbf0ff;\n\t\t\toutline: 1px solid #0d6efdfa;\n\t\t\tcursor: auto;\n\t\t\tfont-weight: 600;\n\t\t}\n\n\t\t\t#SummaryItems > button > span {\n\t\t\t\tcolor: black;\n\t\t\t}\n\n\t\t\t\t#SummaryItems > button > span:hover {\n\t\t\t\t\tcolor: black;\n\t\t\t\t}\n\n\t#ShortCuts,\n\t#ShortCuts > button {\n\t\tcursor: help;\n\t}\n\n\t\t#ShortCuts > button:hover {\n\t\t\tcolor: unset;\n\t\t}\n\n\t.e-grid .e-rowcell {\n\t\tpadding: 3px 3px;\n\t}\n</style>";
}
