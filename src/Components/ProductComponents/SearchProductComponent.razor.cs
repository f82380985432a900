/*
 * Backs a modal product search: ShowModal loads the screen's translations, clears earlier results
 * and makes the modal visible. The filter values held in productFilterColumns are turned by
 * FilterBuilder into a Syncfusion Query stored in GridQuery. Double-clicking a row passes that row
 * to OnProductSelected and hides the modal.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Components.ProductComponents;

[Route("/searchProductTemp")]
public partial class SearchProductComponent : ComponentBase
{
	[Parameter] public EventCallback<ProductForSearch> OnProductSelected { get; set; }
	[CascadingParameter(Name = "ApiAddress")] public string ApiAddress { get; set; } = string.Empty;
	[Inject] public LanguageHelper _languageHelper { get; set; } = default!;
	private bool ShowAdvanceSearch = false;
	public ProductFilterColumns productFilterColumns { get; set; } = new ProductFilterColumns();
	public Query GridQuery { get; set; } = new Query();
	public String AdaptorUrl { get; set; } = "api/Helper/SearchProductV2";
	public IEnumerable<ProductForSearch>? SearchedProducts { get; set; }
	public Dictionary<string, string> Dictionary { get; set; } = new Dictionary<string, string>();
	public bool Show { get; set; }

	public string TranslateTxt(string txt)
	{
		// A key missing from the loaded dictionary gives null, so every lookup returns null until
		// ShowModal has loaded it.
		return Dictionary.GetValueOrDefault(txt);
	}

	[Inject] public DictionaryService DictionarySrv { get; set; } = default!;
	public async Task ShowModal()
	{
		// The dictionary is fetched again on each open, before Show is set, so the opened modal
		// already has its texts.
		Dictionary = await DictionarySrv.GetScreenDictionaryAsync(262);
		// Clearing this drops rows left over from an earlier opening.
		SearchedProducts = null;
		Show = true;
		// Called by the pages that hold it, whose own render leaves this component as it was.
		StateHasChanged();
	}

	public void Close()
	{
		// Only the flag changes here, and no re-render is requested in this method.
		Show = false;
	}

	public void SearchHandler()
	{
		var filterQuery = new Query();
		FilterBuilder();
	}

	public void FilterBuilder()
	{
		var _whereFilter = new WhereFilter();
		var whereList = new List<WhereFilter>();

		// Each filled field adds one clause: text fields use "contains" and ids use "equal". An
		// empty string is not null, so it still adds a clause. For example, Sku "AB" with
		// CategoryId 3 gives two clauses.
		if (productFilterColumns.ProductSku != null) { whereList.Add(new WhereFilter() { Condition = "and", Field = "Sku", value = productFilterColumns.ProductSku, Operator = "contains" }); }
		if (productFilterColumns.CategoryId.HasValue) { whereList.Add(new WhereFilter() { Condition = "and", Field = "CategoryId", value = productFilterColumns.CategoryId, Operator = "equal" }); }
		if (productFilterColumns.SupplierId.HasValue) { whereList.Add(new WhereFilter() { Condition = "and", Field = "SupplierId", value = productFilterColumns.SupplierId, Operator = "equal" }); }
		if (productFilterColumns.ProductBarcode != null) { whereList.Add(new WhereFilter() { Condition = "and", Field = "Barcode", value = productFilterColumns.ProductBarcode, Operator = "contains" }); }
		if (productFilterColumns.ProductReference != null) { whereList.Add(new WhereFilter() { Condition = "and", Field = "ProductReference", value = productFilterColumns.ProductReference, Operator = "contains" }); }

		_whereFilter = WhereFilter.And(whereList);
		// A fresh Query replaces the old one, so filters from earlier searches don't pile up.
		GridQuery = new Query().Where(_whereFilter);
		StateHasChanged();
	}

	public void OnRecordClicked(RecordDoubleClickEventArgs<ProductForSearch> args)
	{
		// The clicked row goes to the parent first, and then the modal is hidden.
		OnProductSelected.InvokeAsync(args.RowData);
		Close();
	}

	public void ChangeProduct(IEnumerable<ProductForSearch> products)
	{
		// Replaces any earlier results with the list passed in.
		SearchedProducts = products;
	}

	/// <summary>
	/// A null property means no clause is added for that field.
	/// </summary>
	public class ProductFilterColumns
	{
		public int? SupplierId { get; set; }
		public int? CategoryId { get; set; }
		public string? ProductBarcode { get; set; }
		public string? ProductReference { get; set; }
		public string? ProductName { get; set; }
		public string? ProductSku { get; set; }
		public int? ProductId { get; set; }
	}
}
