/*
 * Shows a multi-select of currencies for a supplier inside a GridItem, with labels taken from
 * DictionaryService. When Id is not zero it loads the supplier's currencies from SupplierService
 * and preselects their ids. For Id above zero, each selection or removal is saved to the service
 * at once. Otherwise changes are kept in SupplierCurrenciesList, and the whole list is sent to the
 * parent through OnCurrencyListChange.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Partners;

namespace GaldaTra.Common.Components.Partners
{
    public class SupplierCurrencies : ComponentBase
    {
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<GridItem>(0);
			builder.AddAttribute(1, "NameTemplate", (RenderFragment)(nameBuilder =>
			{
				nameBuilder.AddContent(2, Translate("Additional Currencies"));
			}));
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(contentBuilder =>
			{
				// Per the field settings below, the selected values are the byte Id of each
				// Currencies item, and Multicurrency holds them through two-way binding.
				contentBuilder.OpenComponent<SfMultiSelect<List<byte>, Currencies>>(4);
				contentBuilder.AddComponentParameter(5, "ID", "default");
				contentBuilder.AddComponentParameter(6, "FloatLabelType", FloatLabelType.Never);
				contentBuilder.AddComponentParameter(7, "Mode", VisualMode.Box);
				contentBuilder.AddComponentParameter(8, "Placeholder", Translate("Choose additional currencies"));
				contentBuilder.AddComponentParameter(9, "DataSource", currencies);
				contentBuilder.AddComponentParameter(10, "ShowDropDownIcon", true);
				contentBuilder.AddComponentParameter(11, "Enabled", Enabled);
				contentBuilder.AddComponentParameter(12, "Value", Multicurrency);
				contentBuilder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<List<byte>>(this, (List<byte> value) => Multicurrency = value));
				contentBuilder.AddComponentParameter(14, "ValueExpression", (Expression<Func<List<byte>>>)(() => Multicurrency));
				contentBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(selectBuilder =>
				{
					selectBuilder.OpenComponent<MultiSelectEvents<List<byte>, Currencies>>(16);
					selectBuilder.AddComponentParameter(17, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<Currencies>>(this, OnValueSelecthandler));
					selectBuilder.AddComponentParameter(18, "OnValueRemove", EventCallback.Factory.Create<RemoveEventArgs<Currencies>>(this, OnValueRemovehandler));
					selectBuilder.CloseComponent();
					selectBuilder.OpenComponent<MultiSelectFieldSettings>(20);
					selectBuilder.AddComponentParameter(21, "Text", "CurrencyName");
					selectBuilder.AddComponentParameter(22, "Value", "Id");
					selectBuilder.CloseComponent();
				}));
				// Stores the rendered multi-select so OnValueSelecthandler can call FocusOutAsync
				// on it. The reference is set only after the component has rendered.
				contentBuilder.AddComponentReferenceCapture(23, component => MultiSelectCurrency = (SfMultiSelect<List<byte>, Currencies>)component);
				contentBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}

		[Parameter]
		public IEnumerable<Currencies> currencies { get; set; }
		[Parameter]
		public int Id { get; set; }
		[Parameter]
		public EventCallback<List<PartnerCurrencyDto>> OnCurrencyListChange { get; set; }
		/// <summary>
		/// Filled from the service on load. When Id is not above zero, the select and remove
		/// handlers edit it in place and then pass it to the parent.
		/// </summary>
		List<PartnerCurrencyDto> SupplierCurrenciesList { get; set; } = new List<PartnerCurrencyDto>();
		[Inject]
		public SupplierService supplierService { get; set; }
		[Inject]
		public DictionaryService DictionarySrv { get; set; }
		public string Translate(string key) => DictionarySrv.GetDictionaryValue(key);
		SfMultiSelect<List<byte>, Currencies> MultiSelectCurrency { get; set; }
		/// <summary>
		/// Runs on every parameter update, so each call with a non-zero Id reloads the list and
		/// replaces any local changes. With Id zero, loading is skipped and the current list is
		/// kept.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			if (Id == 0)
				return;
			SupplierCurrenciesList = (await supplierService.GetSupplierCurrencies(Id)).ToList();
			Multicurrency = SupplierCurrenciesList.Select(p => p.CurrencyId).ToList();
		}
		/// <summary>
		/// Example: with Id 0 and a currency whose id is 3, a PartnerCurrencyDto with PartnerId 0
		/// and CurrencyId 3 is appended and the full list goes to OnCurrencyListChange. In both
		/// branches focus then leaves the multi-select.
		/// </summary>
		async void OnValueSelecthandler(SelectEventArgs<Currencies> args)
		{
			if (Id > 0)
			{
				await supplierService.AddSupplierCurrency(Id, args.ItemData.Id);
			}
			else
			{
				PartnerCurrencyDto Partnercurrency = new PartnerCurrencyDto()
				{
					PartnerId = Id,
					CurrencyId = args.ItemData.Id
				};
				SupplierCurrenciesList.Add(Partnercurrency);
				await OnCurrencyListChange.InvokeAsync(SupplierCurrenciesList);
			}
			await MultiSelectCurrency.FocusOutAsync();
		}
		async void OnValueRemovehandler(RemoveEventArgs<Currencies> args)
		{
			if (Id > 0)
			{
				await supplierService.DeleteSupplierCurrency(Id, args.ItemData.Id);
			}
			else
			{
				// RemoveAll drops every entry with that currency id, so any duplicates added by
				// repeated selections are removed as well.
				SupplierCurrenciesList.RemoveAll(c => c.CurrencyId == args.ItemData.Id);
				await OnCurrencyListChange.InvokeAsync(SupplierCurrenciesList);
			}
			// The handler resumes after awaits, so the re-render is run through InvokeAsync on the
			// component's dispatcher.
			await InvokeAsync(StateHasChanged);
		}
		[Parameter]
		public bool Enabled { get; set; } = true;
		public List<byte> Multicurrency { get; set; } = new List<byte>();
	}
}
