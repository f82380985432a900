/*
 * Renders a titled Syncfusion grid of tax declaration rows, with one amount column each and a
 * summed footer under most of them. Labels are looked up in LangDictionary, and amounts are
 * rounded and suffixed using the active Company's settings. BuildRenderTree emits the title and
 * the grid, and hands columns to BuildColumns and footers to BuildAggregates. Both of those pass
 * through AddAmountColumn or AddSumColumn into RenderAmount. IsSales switches the label keys, and
 * ShowActualTax controls the System Tax column and its sum. Refresh reloads Company before
 * refreshing the grid.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Components.GridComponents
{
	public class TaxGrid : ComponentBase
	{
		[Parameter]
		public IEnumerable<TaxDeclarationDetailDto> DataSource { get; set; } = new List<TaxDeclarationDetailDto>();
		[Parameter]
		public Dictionary<string, string> LangDictionary { get; set; } = new Dictionary<string, string>();
		[Inject]
		public SharedAuthService sharedAuthService { get; set; }
		[Parameter]
		public CompaniesViewModel Company { get; set; } = new CompaniesViewModel();
		public SfGrid<TaxDeclarationDetailDto> Grid { get; set; }
		[Parameter]
		public bool IsSales { get; set; }
		[Parameter]
		public bool ShowActualTax { get; set; }
		/// <summary>
		/// Label fragment used to build dictionary keys; IsSales false gives "Purchases", so the
		/// title key becomes "Purchases Tax" and the first amount header key "Total Purchases".
		/// </summary>
		public string TaxType => IsSales == false ? "Purchases" : "Sales";
		/// <summary>
		/// Chooses the calculated-tax header key: "Tax Due" for sales, "Tax Paid" for purchases.
		/// </summary>
		public string DueOrPaid => IsSales == false ? "Paid" : "Due";

		public async Task Refresh()
		{
			// Company is fetched before the grid refresh so RenderAmount reads the new
			// DecimalPlaces and CurrencyName when cells and footers re-render.
			Company = await sharedAuthService.GetActiveUserCompany(false);
			// Grid is set only by the reference capture after the first render, so an earlier call
			// just updates Company.
			if (Grid != null)
			{
				await Grid.Refresh();
			}
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "TaxGridTitle");
			builder.OpenElement(2, "span");
			builder.AddContent(3, DictionaryExtension.GetValueOrDefault(LangDictionary, TaxType + " Tax"));
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(4, "\n");

			builder.OpenComponent<SfGrid<TaxDeclarationDetailDto>>(5);
			builder.AddAttribute(6, "DataSource", DataSource);
			builder.AddAttribute(7, "ChildContent", (RenderFragment)(gridContent =>
			{
				BuildColumns(gridContent);
				BuildAggregates(gridContent);
			}));
			// Keeps the rendered grid instance so Refresh can refresh it.
			builder.AddComponentReferenceCapture(91, reference => Grid = (SfGrid<TaxDeclarationDetailDto>)reference);
			builder.CloseComponent();

			builder.AddMarkupContent(92, "\n\n\n");
			builder.AddMarkupContent(93, "<style>\n\n\t/* === HEADING STYLE #3 === */\n\t.TaxGridTitle span {\n\t\tfont-size: 28px;\n\t\tfont-weight: 500;\n\t\tletter-spacing: 0;\n\t\tpadding-bottom: 5px;\n\t}\n\n</style>");
		}

		private void BuildColumns(RenderTreeBuilder builder)
		{
			builder.OpenComponent<GridColumns>(8);
			builder.AddAttribute(9, "ChildContent", (RenderFragment)(columns =>
			{
				columns.OpenComponent<GridColumn>(10);
				columns.AddAttribute(11, "HeaderText", DictionaryExtension.GetValueOrDefault(LangDictionary, "Tax"));
				columns.AddAttribute(12, "Field", "TaxName");
				columns.CloseComponent();

				// Each amount column sits in its own region because AddAmountColumn always uses
				// sequence numbers 0 to 4, and the region gives each call a separate numbering
				// scope for Blazor's diffing.
				columns.OpenRegion(13);
				AddAmountColumn(columns, DictionaryExtension.GetValueOrDefault(LangDictionary, "Total " + TaxType), "Amount", row => row.Amount);
				columns.CloseRegion();

				columns.OpenRegion(22);
				AddAmountColumn(columns, DictionaryExtension.GetValueOrDefault(LangDictionary, "Adjustment"), "AdjustmentAmount", row => row.AdjustmentAmount);
				columns.CloseRegion();

				columns.OpenRegion(31);
				AddAmountColumn(columns, DictionaryExtension.GetValueOrDefault(LangDictionary, "Tax " + DueOrPaid), "CalculatedTaxAmount", row => row.CalculatedTaxAmount);
				columns.CloseRegion();

				columns.OpenRegion(40);
				// Only this column passes a visibility flag; the others leave Visible unset, so
				// the grid's default applies.
				AddAmountColumn(columns, DictionaryExtension.GetValueOrDefault(LangDictionary, "System Tax"), "TaxAmount", row => row.TaxAmount, ShowActualTax);
				columns.CloseRegion();
			}));
			builder.CloseComponent();
		}

		private void BuildAggregates(RenderTreeBuilder builder)
		{
			builder.OpenComponent<GridAggregates>(51);
			builder.AddAttribute(52, "ChildContent", (RenderFragment)(aggregates =>
			{
				aggregates.OpenComponent<GridAggregate>(53);
				aggregates.AddAttribute(54, "ChildContent", (RenderFragment)(aggregate =>
				{
					aggregate.OpenComponent<GridAggregateColumns>(55);
					aggregate.AddAttribute(56, "ChildContent", (RenderFragment)(aggregateColumns =>
					{
						aggregateColumns.OpenRegion(57);
						AddSumColumn(aggregateColumns, "Amount");
						aggregateColumns.CloseRegion();

						aggregateColumns.OpenRegion(66);
						AddSumColumn(aggregateColumns, "AdjustmentAmount");
						aggregateColumns.CloseRegion();

						aggregateColumns.OpenRegion(75);
						AddSumColumn(aggregateColumns, "CalculatedTaxAmount");
						aggregateColumns.CloseRegion();

						// The TaxAmount sum is added only with ShowActualTax, matching the System
						// Tax column that is hidden otherwise.
						if (ShowActualTax)
						{
							aggregateColumns.OpenRegion(83);
							AddSumColumn(aggregateColumns, "TaxAmount");
							aggregateColumns.CloseRegion();
						}
					}));
					aggregate.CloseComponent();
				}));
				aggregates.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void AddAmountColumn(RenderTreeBuilder builder, string headerText, string field, Func<TaxDeclarationDetailDto, double> amount, bool? visible = null)
		{
			builder.OpenComponent<GridColumn>(0);
			builder.AddAttribute(1, "HeaderText", headerText);
			builder.AddAttribute(2, "Field", field);
			if (visible.HasValue)
			{
				builder.AddAttribute(3, "Visible", visible.Value);
			}
			// The row arrives as object; anything that isn't a TaxDeclarationDetailDto is replaced
			// by a fresh one, and the double amount is converted to decimal for rounding.
			builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
			{
				TaxDeclarationDetailDto row = context as TaxDeclarationDetailDto ?? new TaxDeclarationDetailDto();
				RenderAmount(cell, "span", (decimal)amount(row));
			}));
			builder.CloseComponent();
		}

		private void AddSumColumn(RenderTreeBuilder builder, string field)
		{
			builder.OpenComponent<GridAggregateColumn>(0);
			builder.AddAttribute(1, "Field", field);
			builder.AddAttribute(2, "Type", AggregateType.Sum);
			builder.AddAttribute(3, "FooterTemplate", (RenderFragment<object>)(context => footer =>
			{
				// The grid supplies the sum as text, so it is parsed back to decimal to be rounded
				// and labelled like the cells.
				decimal sum = decimal.Parse((context as AggregateTemplateContext ?? new AggregateTemplateContext()).Sum);
				RenderAmount(footer, "div", sum);
			}));
			builder.CloseComponent();
		}

		private void RenderAmount(RenderTreeBuilder builder, string element, decimal value)
		{
			builder.OpenElement(0, element);
			// Math.Round's default rounds half to even, so 12.345 with 2 decimal places shows as
			// 12.34, then a space and CurrencyName.
			builder.AddContent(1, Math.Round(value, (int)Company.DecimalPlaces));
			builder.AddContent(2, " ");
			builder.AddContent(3, Company.CurrencyName);
			builder.CloseElement();
		}
	}
}
