/*
 * Supplies the cell templates and keyboard handlers for a stock detail grid in which every row is
 * a GrnDetail. Display templates write row values into spans, and most numeric ones format through
 * NumberFormatString. Edit templates bind editors two-way to row properties and call
 * DetailInfoChanged on change, and most of them sit inside an InvalidDataIndicator with a
 * per-column validity test. The product and adjustment pickers send selections to NameChosen or
 * NameAdjustChosen and open search modals for their row. The row object is the shared state:
 * bindings write into it, and LineNumberTemplate also sets Cost and LineNumber on it whenever it
 * renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using System.Linq;
using System.Linq.Expressions;
using System.Resources;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Components;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
	public partial class StockDetailComponent : GaldaTra.Common.Pages.Transactions.Components.StockDetailComponentbase
	{
		/// <summary>
		/// Every On...KeyDown handler here sends the key event and its row to the shared OnKeyDown.
		/// Unlike the templates' "as" conversions, the direct cast throws InvalidCastException if
		/// the grid passes a context that is not a GrnDetail.
		/// </summary>
		private Task OnLineNumberKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		/// <summary>
		/// Renders the row-number cell: the row's position under paging, plus a warning tooltip
		/// that is visible when the row's product is disabled.
		/// </summary>
		private RenderFragment LineNumberTemplate(object context)
		{
			// The delegate runs each time the cell renders, so the work below repeats on every
			// redraw, including the writes to the row. A null or non-GrnDetail context falls back
			// to a fresh GrnDetail, so the cell renders defaults instead of failing.
			return __builder2 =>
			{
				// Create a typed context variable
				var PODetail = context as GrnDetail ?? new GrnDetail();

				// GetRowCounterPaging returns a task keyed by the row's TempKey. The render
				// delegate is synchronous, so the .Result two lines down blocks until the number
				// is ready.
				var currentRowIndex = GetRowCounterPaging(PODetail.TempKey);
				// Cost and LineNumber are stored on the row itself, so any code that reads the row
				// sees the values from the last render of this cell.
				PODetail.Cost = CalculateLandingCost(PODetail);
				PODetail.LineNumber = currentRowIndex.Result;
				// A row with no Products yields null here, and ?? turns that into false, which
				// keeps the tooltip hidden.
				var hasWarning = PODetail.Products?.Disabled ?? false;

				// The integers given to the Open and Add calls are render-tree sequence numbers
				// that Blazor uses for diffing. Each call site keeps its own fixed number, and a
				// new call needs a number not already used in the same fragment.
				__builder2.OpenElement(0, "span");
				__builder2.AddContent(1, PODetail.LineNumber);
				__builder2.CloseElement();

				// The tooltip component is always emitted; its Visible parameter, not a branch,
				// decides whether it shows.
				__builder2.OpenComponent<WarningToolTip>(2);
				__builder2.AddComponentParameter(3, "Visible", hasWarning);
				__builder2.AddComponentParameter(4, "ToolTip", TranslateTxt("This product is inactive"));
				__builder2.CloseComponent();
			};
		}

		private Task OnSkuKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		/// <summary>
		/// Edit cell for the SKU column: a product combo box and a search button inside an
		/// invalid-data wrapper.
		/// </summary>
		private RenderFragment SkuEditTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail ?? new GrnDetail();

			__builder2.OpenComponent<InvalidDataIndicator>(0);
			// When Sku is null, ?. yields null, ! keeps it null and ?? yields false. Only a
			// non-empty Sku equal to the literal "New Product" marks the cell invalid: Sku "ABC"
			// gives false, and Sku "New Product" gives true.
			__builder2.AddComponentParameter(1, "Invalid", ((!PODetail.Sku?.IsNullOrEmpty() ?? false) && (PODetail.Sku == "New Product")));
			// ChildContent is a nested fragment with its own builder. Its sequence numbers
			// continue from 3 so they stay distinct within this template.
			__builder2.AddComponentParameter(2, "ChildContent", (RenderFragment)(__builder3 =>
			{
				__builder3.OpenElement(3, "div");
				__builder3.AddAttribute(4, "class", "disc_div");

				__builder3.OpenComponent<ProductComboBox>(5);
				// A selection passes its Sku and Id to NameChosen together with this row. A null
				// selection passes null for both through the ?. operators.
				__builder3.AddComponentParameter(6, "OnProductSelect", EventCallback.Factory.Create<ProductComboBox.ProductComboBoxList>(this, async e => await NameChosen(e?.Sku, e?.Id, PODetail)));
				__builder3.AddComponentParameter(7, "ProductId", PODetail.ProductId);
				// Two-way binding for ProductId: the combo box reports the new id and the lambda
				// stores it on the row. The current value is passed so that the callback's
				// argument type is inferred from it.
				__builder3.AddComponentParameter(8, "ProductIdChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.ProductId = __value, PODetail.ProductId)));
				__builder3.CloseComponent();

				__builder3.OpenComponent<MdButton>(9);
				__builder3.AddComponentParameter(10, "TabIndex", -1);
				__builder3.AddComponentParameter(11, "Width", "25px");
				__builder3.AddComponentParameter(12, "Height", "25px");
				// The closure captures this row, so the search modal opens for the row whose
				// button was clicked.
				__builder3.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, () => ShowProductSearchModel(PODetail)));
				__builder3.AddComponentParameter(14, "IconClass", "fa-solid fa-magnifying-glass");
				__builder3.CloseComponent();

				__builder3.CloseElement();
			}));
			__builder2.CloseComponent();
		});

		private Task OnProductKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		/// <summary>
		/// The same product picker and search button as SkuEditTemplate, used for the product
		/// column and not wrapped in an invalid-data indicator.
		/// </summary>
		private RenderFragment ProductTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail ?? new GrnDetail();

			__builder2.OpenElement(0, "div");
			__builder2.AddAttribute(1, "class", "disc_div");

			__builder2.OpenComponent<ProductComboBox>(2);
			__builder2.AddComponentParameter(3, "OnProductSelect", EventCallback.Factory.Create<ProductComboBox.ProductComboBoxList>(this, async e => await NameChosen(e?.Sku, e?.Id, PODetail)));
			__builder2.AddComponentParameter(4, "ProductId", PODetail.ProductId);
			__builder2.AddComponentParameter(5, "ProductIdChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.ProductId = __value, PODetail.ProductId)));
			__builder2.CloseComponent();

			__builder2.OpenComponent<MdButton>(6);
			__builder2.AddComponentParameter(7, "TabIndex", -1);
			__builder2.AddComponentParameter(8, "Width", "25px");
			__builder2.AddComponentParameter(9, "Height", "25px");
			__builder2.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, () => ShowProductSearchModel(PODetail)));
			__builder2.AddComponentParameter(11, "IconClass", "fa-solid fa-magnifying-glass");
			__builder2.CloseComponent();

			__builder2.CloseElement();
		});

		private Task OnProductNameKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}
		private Task OnUnitKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		/// <summary>
		/// The context must be a GrnDetail here. The "as" conversion has no fallback, so a null
		/// context makes the property reads below throw NullReferenceException.
		/// </summary>
		private RenderFragment UnitTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail;

			// The unit chooser is emitted only for a loaded product with a nonzero Id and at least
			// one ProductUnit; otherwise the cell stays empty. The && chain is evaluated left to
			// right, so Products is null-checked before its members are read.
			if (PODetail.Products != null && PODetail.Products.Id != 0 && PODetail.Products.ProductUnits != null && PODetail.Products.ProductUnits.Any())
			{
				__builder2.OpenComponent<ProductUnitChooseComp>(0);
				// Five two-way bindings follow. Each Changed callback writes back to its own row
				// field: UnitName, ProductUnitId, UnitOfMeasuresId, PackageUnitTypeId and
				// PackageUnitRatio.
				__builder2.AddComponentParameter(1, "ProductPO", PODetail.Products);
				__builder2.AddComponentParameter(2, "OnlyText", true);
				__builder2.AddComponentParameter(3, "UnitName", PODetail.UnitName);
				__builder2.AddComponentParameter(4, "UnitNameChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.UnitName = __value, PODetail.UnitName)));
				__builder2.AddComponentParameter(5, "ProductUnitId", PODetail.ProductUnitId);
				__builder2.AddComponentParameter(6, "ProductUnitIdChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.ProductUnitId = __value, PODetail.ProductUnitId)));
				__builder2.AddComponentParameter(7, "UoMId", PODetail.UnitOfMeasuresId);
				__builder2.AddComponentParameter(8, "UoMIdChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.UnitOfMeasuresId = __value, PODetail.UnitOfMeasuresId)));
				__builder2.AddComponentParameter(9, "TypeId", PODetail.PackageUnitTypeId);
				__builder2.AddComponentParameter(10, "TypeIdChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.PackageUnitTypeId = __value, PODetail.PackageUnitTypeId)));
				__builder2.AddComponentParameter(11, "Ratio", PODetail.PackageUnitRatio);
				__builder2.AddComponentParameter(12, "RatioChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.PackageUnitRatio = __value, PODetail.PackageUnitRatio)));
				__builder2.CloseComponent();
			}
		});

		private Task OnQtyKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment QtyEditTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail ?? new GrnDetail();
			// nameof yields the string "Qty", which keeps the element id tied to the property if
			// it is ever renamed.
			var elemntId = PODetail.GetElementId(nameof(PODetail.Qty));

			__builder2.OpenComponent<InvalidDataIndicator>(0);
			// Invalid when the row has a non-empty ProductCode and a Qty of zero or less. For
			// example, Qty 0 with code "P1" is flagged, while a row with a null code is never
			// flagged.
			__builder2.AddComponentParameter(1, "Invalid", ((!PODetail.ProductCode?.IsNullOrEmpty() ?? false) && (PODetail.Qty <= 0)));
			__builder2.AddComponentParameter(2, "ChildContent", (RenderFragment)(__builder3 =>
			{
				// The editor's type argument double matches Qty, as the inferred ValueChanged
				// callback requires; Price and the discount fields use double? instead.
				__builder3.OpenComponent<MdNumericTextBox<double>>(3);
				__builder3.AddComponentParameter(4, "Id", elemntId);
				// The box accepts input only while HasProduct is true.
				__builder3.AddComponentParameter(5, "Enabled", PODetail.HasProduct);
				// ValueChanged stores the number in Qty, and OnChange separately passes the row to
				// DetailInfoChanged.
				__builder3.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DetailInfoChanged(PODetail)));
				__builder3.AddComponentParameter(7, "Value", PODetail.Qty);
				__builder3.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.Qty = __value, PODetail.Qty)));
				__builder3.CloseComponent();
			}));
			__builder2.CloseComponent();
		});

		private RenderFragment QtyTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail;

			__builder2.OpenElement(0, "span");
			// The span's CSS class comes from ValidateRetrievedQty, which is given the entered Qty
			// and the row's OrderedQty.
			__builder2.AddAttribute(1, "class", ValidateRetrievedQty(PODetail.Qty, PODetail.OrderedQty));
			__builder2.AddContent(2, PODetail.Qty);
			__builder2.CloseElement();
		});

		private Task OnStockQtyKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment StockQtyTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail;
			// A null StockQuantityConverted is shown as a formatted 0 rather than left blank.
			string data = string.Format(NumberFormatString, PODetail.StockQuantityConverted ?? 0);

			__builder2.OpenElement(0, "span");
			__builder2.AddContent(1, data);
			__builder2.CloseElement();
		});

		private Task OnOrderedQtyKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}
		private Task OnPriceKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment PriceTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var data = (context as GrnDetail).Price;
			// string.Format renders a null Price as an empty string, while ValidateClass below
			// gets 0 through ??, so the class is chosen as for a zero price.
			string pu = string.Format(NumberFormatString, data);

			__builder2.OpenElement(0, "span");
			__builder2.AddAttribute(1, "class", ValidateClass(data ?? 0));
			__builder2.AddContent(2, pu);
			__builder2.CloseElement();
		});

		private RenderFragment PriceEditTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail;
			// The id is built from the property name "Price", in the same way as the Qty editor.
			var elemntId = PODetail.GetElementId(nameof(PODetail.Price));

			__builder2.OpenComponent<InvalidDataIndicator>(0);
			// Lifted comparison makes null <= 0 false, so an empty Price alone does not flag the
			// cell. Only a non-empty ProductCode with a Price of zero or less does.
			__builder2.AddComponentParameter(1, "Invalid", (!PODetail.ProductCode?.IsNullOrEmpty() ?? false) && (PODetail.Price <= 0));
			__builder2.AddComponentParameter(2, "ChildContent", (RenderFragment)(__builder3 =>
			{
				__builder3.OpenComponent<MdNumericTextBox<double?>>(3);
				__builder3.AddComponentParameter(4, "Id", elemntId);
				__builder3.AddComponentParameter(5, "Enabled", PODetail.HasProduct);
				__builder3.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DetailInfoChanged(PODetail)));
				__builder3.AddComponentParameter(7, "Value", PODetail.Price);
				__builder3.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.Price = __value, PODetail.Price)));
				__builder3.CloseComponent();
			}));
			__builder2.CloseComponent();
		});

		private Task OnUnitCostKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment UnitCostTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			double data = (context as GrnDetail).UnitCost;
			string formattedData = string.Format(NumberFormatString, data);

			__builder2.OpenElement(0, "span");
			__builder2.AddAttribute(1, "class", ValidateClass(data));
			__builder2.AddContent(2, formattedData);
			__builder2.CloseElement();
		});

		private RenderFragment AdjustmentEditTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail ?? new GrnDetail();

			__builder2.OpenComponent<InvalidDataIndicator>(0);
			// Here == true plays the role that ?? false plays elsewhere: a null ProductCode leaves
			// the test false. With a code present, the cell is flagged when Adjustments is null,
			// empty or the literal "New Adjustment".
			__builder2.AddComponentParameter(1, "Invalid", (!PODetail.ProductCode?.IsNullOrEmpty() == true && (string.IsNullOrEmpty(PODetail.Adjustments) || PODetail.Adjustments == "New Adjustment")));
			__builder2.AddComponentParameter(2, "ChildContent", (RenderFragment)(__builder3 =>
			{
				__builder3.OpenElement(3, "div");
				__builder3.AddAttribute(4, "class", "disc_div");

				__builder3.OpenComponent<AdjustmentComboBox>(5);
				// The selection's Code and Id, or nulls when there is no selection, go to
				// NameAdjustChosen with this row. Unlike the product picker, no async lambda wraps
				// the call.
				__builder3.AddComponentParameter(6, "OnAdjustmentSelect", EventCallback.Factory.Create<AdjustmentComboBox.AdjustmentComboBoxList>(this, e => NameAdjustChosen(e?.Code, e?.Id, PODetail)));
				__builder3.AddComponentParameter(7, "AdjustmentId", PODetail.AdjustmentId);
				__builder3.AddComponentParameter(8, "AdjustmentIdChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.AdjustmentId = __value, PODetail.AdjustmentId)));
				__builder3.AddComponentParameter(9, "EnableFilter", true);
				__builder3.AddComponentParameter(10, "Product", PODetail.Products);
				__builder3.CloseComponent();

				// This search button sets no TabIndex, unlike the two product search buttons.
				__builder3.OpenComponent<MdButton>(11);
				__builder3.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, () => ShowAdjustmentSearchModel(PODetail)));
				__builder3.AddComponentParameter(13, "Width", "25px");
				__builder3.AddComponentParameter(14, "Height", "25px");
				__builder3.AddComponentParameter(15, "IconClass", "fa-solid fa-magnifying-glass");
				__builder3.CloseComponent();

				__builder3.CloseElement();
			}));
			__builder2.CloseComponent();
		});

		private Task OnAvgCostKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment AvgCostTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var data = (context as GrnDetail).AvgCostConverted;
			// Formatted the same way as the other read-only cost and amount columns.
			string cost = string.Format(NumberFormatString, data);

			__builder2.OpenElement(0, "span");
			__builder2.AddContent(1, cost);
			__builder2.CloseElement();
		});

		private Task OnNetOfTaxKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment NetOfTaxTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail;
			string data = string.Format(NumberFormatString, PODetail.NetOfTax);

			__builder2.OpenElement(0, "span");
			__builder2.AddContent(1, data);
			__builder2.CloseElement();
		});

		private Task OnDiscountPercentageKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment DiscountPercentageEditTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var GRNDetail = context as GrnDetail ?? new GrnDetail();

			// The id comes from the property name "DiscountPercentage" via nameof.
			var elemntId = GRNDetail.GetElementId(nameof(GRNDetail.DiscountPercentage));

			__builder2.OpenComponent<InvalidDataIndicator>(0);
			// The discount is invalid when the percentage is negative, or when the discount
			// amount is within 0.001 of the amount or above it. For example, with an amount of
			// 100 and a discount of 99.9995, the sum 99.9995 + 0.001 = 100.0005 exceeds 100, so the row
			// is flagged. The small margin absorbs floating-point error.
			__builder2.AddComponentParameter(1, "Invalid", (!GRNDetail.ProductCode?.IsNullOrEmpty() ?? false) && (GRNDetail.DiscountPercentage < 0 || GRNDetail.DiscountAmount + 0.001 > GRNDetail.Amount));
			__builder2.AddComponentParameter(2, "ChildContent", (RenderFragment)(__builder3 =>
			{
				__builder3.OpenComponent<MdNumericTextBox<double?>>(3);
				__builder3.AddComponentParameter(4, "Id", elemntId);
				__builder3.AddComponentParameter(5, "Enabled", GRNDetail.HasProduct);
				__builder3.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DetailInfoChanged(GRNDetail)));
				__builder3.AddComponentParameter(7, "Value", GRNDetail.DiscountPercentage);
				// The entered percentage is written straight back to the row's DiscountPercentage.
				__builder3.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => GRNDetail.DiscountPercentage = __value, GRNDetail.DiscountPercentage)));
				__builder3.CloseComponent();
			}));
			__builder2.CloseComponent();
		});

		private RenderFragment DiscountPercentageTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var data = context as GrnDetail;

			// The percentage is shown through the same NumberFormatString as the amount columns.
			string discount = string.Format(NumberFormatString, data.DiscountPercentage);

			__builder2.OpenElement(0, "span");
			__builder2.AddContent(1, discount);
			__builder2.CloseElement();
		});

		private Task OnDiscountAmountKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment DiscountAmountTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var data = context as GrnDetail;

			string discount = string.Format(NumberFormatString, data.DiscountAmount);

			__builder2.OpenElement(0, "span");
			__builder2.AddContent(1, discount);
			__builder2.CloseElement();
		});

		private RenderFragment DiscountAmountEditTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var PODetail = context as GrnDetail;
			var elemntId = PODetail.GetElementId(nameof(PODetail.DiscountAmount));

			__builder2.OpenComponent<MdNumericTextBox<double?>>(0);
			__builder2.AddComponentParameter(1, "Id", elemntId);
			// The cap matches the flag rule in DiscountPercentageEditTemplate. With an Amount of
			// 100, Max is 99.999, which sits at the edge of the "DiscountAmount + 0.001 > Amount"
			// test.
			__builder2.AddComponentParameter(2, "Max", PODetail.Amount - 0.001);
			// Without the cast, the literal 0 would be boxed as an int, which does not match the
			// editor's double-typed Min parameter.
			__builder2.AddComponentParameter(3, "Min", (double?)0);
			__builder2.AddComponentParameter(4, "Enabled", PODetail.HasProduct);
			__builder2.AddComponentParameter(5, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DetailInfoChanged(PODetail)));
			__builder2.AddComponentParameter(6, "Value", PODetail.DiscountAmount);
			// This editor has no InvalidDataIndicator; its Min and Max parameters bound the input
			// instead.
			__builder2.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => PODetail.DiscountAmount = __value, PODetail.DiscountAmount)));
			__builder2.CloseComponent();
		});

		private Task OnNetAfterDiscountKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		private RenderFragment NetAfterDiscountTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var data = context as GrnDetail;

			// The net figure shown comes from FxNetAfterDiscount.
			string net = string.Format(NumberFormatString, data.FxNetAfterDiscount);

			__builder2.OpenElement(0, "span");
			__builder2.AddContent(1, net);
			__builder2.CloseElement();
		});

		private Task OnTaxKeyDown(MdGridColumn.EventColumn e)
		{
			return OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
		}

		/// <summary>
		/// The tax percentage and tax amount columns are display-only in this class; neither has an
		/// edit template here.
		/// </summary>
		private RenderFragment TaxPercentageTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var data = context as GrnDetail;

			string taxPercentage = string.Format(NumberFormatString, data.TaxPercentage);

			__builder2.OpenElement(0, "span");
			__builder2.AddContent(1, taxPercentage);
			__builder2.CloseElement();
		});

		private RenderFragment TaxAmountTemplate(object context) => new RenderFragment(__builder2 =>
		{
			// Create a typed context variable
			var data = context as GrnDetail;

			// A null TaxAmount would format to an empty string, leaving the cell blank.
			string taxAmount = string.Format(NumberFormatString, data.TaxAmount);

			__builder2.OpenElement(0, "span");
			__builder2.AddContent(1, taxAmount);
			__builder2.CloseElement();
		});
	}
}
