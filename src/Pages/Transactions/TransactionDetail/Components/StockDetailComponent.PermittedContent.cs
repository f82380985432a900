using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SoldaRa.Shared.Extensions;
using Microsoft.Extensions.DependencyInjection;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    public partial class StockDetailComponent : StockDetailComponentbase
    {
        /// <summary>
        /// The page inside Perm: the document layout with the pieces of the other parts in its slots
        /// (each piece keeps its own range of sequence numbers).
        /// </summary>
        private void BuildPermittedContent(RenderTreeBuilder builder, Dictionary<string, string> permissions)
        {
            // Perms follows the permissions passed to each render.
            Perms = permissions;
            // The spinner is drawn over the page, not in its place; only RenderPage decides
            // whether the layout is drawn.
            if (ShowLoader)
            {
                builder.OpenComponent<LoadingSpinner>(3);
                builder.AddComponentParameter(4, "FullScreen", true);
                builder.CloseComponent();
            }
            if (!RenderPage)
                return;

            // Each slot's sequence number marks the start of the range its piece uses. For
            // example, the footer at 784 builds its totals from 785 to 833, so new slots must keep
            // clear of these ranges.
            builder.OpenComponent<TransactionDetailsLayout>(5);
            builder.AddComponentParameter(6, "DocumentTypeName", TranslateTxt(Header.DocumentTypeName));
            builder.AddComponentParameter(7, "RefNo", Header.ReferenceNumber);
            builder.AddComponentParameter(8, "IsEmpty", IsShowEmptyPage());
            // Sale documents go back to the sales list and all others to the purchases list, with
            // the document type in the route.
            builder.AddComponentParameter(9, "ListRoute", IsSaleDocument() ? $"/BO/Sales/{DocumentTypeId}" : $"/BO/Purchases/{DocumentTypeId}");
            builder.AddAttribute(10, "EmptyPageContent", (RenderFragment)RenderRetrieveFromReference);
            builder.AddAttribute(47, "LeftButtons", (RenderFragment)RenderEditButtons);
            builder.AddAttribute(75, "RightButtons", (RenderFragment)RenderActionButtons);
            builder.AddAttribute(121, "HeaderLeft", (RenderFragment)RenderReferenceHeader);
            builder.AddAttribute(132, "HeaderRight", (RenderFragment)RenderReferenceSection);
            builder.AddAttribute(172, "FirstTable", (RenderFragment)RenderPartnerSection);
            builder.AddAttribute(223, "SecondTable", (RenderFragment)RenderLocationSection);
            builder.AddAttribute(255, "ThirdTable", (RenderFragment)RenderTaxAndDiscountItems);
            builder.AddAttribute(322, "MenuItems", (RenderFragment)RenderDetailsHeader);
            builder.AddAttribute(333, "GridDiv", (RenderFragment)RenderDetailsContent);
            builder.AddAttribute(784, "FooterTableItems", (RenderFragment)RenderFooterTableItems);
            builder.CloseComponent();
        }

        /// <summary>
        /// The document's totals over its lines: amount, line discounts, tax, and the net with tax
        /// in the document currency (when it is not the user's) and in the user's currency.
        /// </summary>
        private void RenderFooterTableItems(RenderTreeBuilder builder)
        {
            // Only lines with a product count, and a null value counts as zero. For example,
            // amounts 10, null and 5.5 give a total of 15.5.
            var lines = Header.StockDetails.Where(x => x.HasProduct).ToList();
            AddTotal(builder, 785, "Total", string.Format(NumberFormatString, lines.Sum(x => x.Amount ?? 0)), ChoosenCurrency.CurrencyFullName, true);
            AddTotal(builder, 795, "Discount", string.Format(NumberFormatString, lines.Sum(x => x.DiscountAmount ?? 0)), ChoosenCurrency.CurrencyFullName, true);
            AddTotal(builder, 805, "Tax", string.Format(NumberFormatString, lines.Sum(x => x.TaxAmount ?? 0)), ChoosenCurrency.CurrencyFullName, true);
            // The foreign-currency net appears only when the chosen currency differs from the
            // user's. The last total always uses the user's currency and format.
            AddTotal(builder, 815, "FxNet Inc. Tax", string.Format(NumberFormatString, lines.Sum(x => x.FxNet ?? 0)), ChoosenCurrency.CurrencyFullName, ChoosenCurrency.Id != UserCurrency.Id);
            AddTotal(builder, 825, "Net Inc. Tax", string.Format(UserCurrencyFormat, lines.Sum(x => x.Net ?? 0)), UserCurrency.CurrencyFullName, true);
        }

        /// <summary>
        /// One total takes the sequence numbers from sequence to sequence + 8, so totals must start
        /// at least 9 apart; the footer uses steps of 10.
        /// </summary>
        private void AddTotal(RenderTreeBuilder builder, int sequence, string label, string value, string currency, bool visible)
        {
            builder.OpenComponent<TableItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", TranslateTxt(label));
            builder.AddComponentParameter(sequence + 2, "Visible", visible);
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(sequence + 4, "span");
                item.AddContent(sequence + 5, value);
                item.CloseElement();
                // The space keeps the amount and the currency name apart.
                item.AddContent(sequence + 6, " ");
                item.OpenElement(sequence + 7, "span");
                item.AddContent(sequence + 8, currency);
                item.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void CaptureDetailsGridReference(object value)
        {
            // The grid reference must be a DetailsGrid<GrnDetail>; any other type throws
            // InvalidCastException.
            GridComp = (DetailsGrid<GrnDetail>)value;
        }

        /// <summary>
        /// The return documents that reference this one were opened from the Returns dialog, which
        /// closes.
        /// </summary>
        private void CreateExternalCallback()
        {
            ShowReturns = false;
        }

        /// <summary>
        /// The adjustment reason chosen for a line.
        /// </summary>
        private void NameAdjustChosen(string code, int? id, GrnDetail detail)
        {
            detail.Adjustments = code;
            // The id has to lie in 0–255 to survive the byte cast, and a null id stays null. The
            // line is flagged as changed only after both fields are set.
            detail.ReasonTypeId = (byte?)id;
            ChangeHappened();
        }

        /// <summary>
        /// Clears the line's adjustment so that one can be chosen again.
        /// </summary>
        private void ShowAdjustmentSearchModel(GrnDetail detail)
        {
            PODetailToEdit = detail;
            // The row becomes the one being edited before its adjustment is cleared.
            detail.Adjustments = null;
            detail.AdjustmentId = 0;
        }

        /// <summary>
        /// All the key-down handlers below lead here. e.Context must be a GrnDetail, or the cast
        /// throws.
        /// </summary>
        private Task OnCellKeyDown(MdGridColumn.EventColumn e) => OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context);
        private Task OnCategoryKeyDown(MdGridColumn.EventColumn e) => OnCellKeyDown(e);
        private Task OnAmountKeyDown(MdGridColumn.EventColumn e) => OnCellKeyDown(e);
        private Task OnFxNetKeyDown(MdGridColumn.EventColumn e) => OnCellKeyDown(e);
        private Task OnNetKeyDown(MdGridColumn.EventColumn e) => OnCellKeyDown(e);
        private Task OnFocKeyDown(MdGridColumn.EventColumn e) => OnCellKeyDown(e);
        private Task OnRetailKeyDown(MdGridColumn.EventColumn e) => OnCellKeyDown(e);

        /// <summary>
        /// The fragment has its own builder, so its sequence numbers start at 0 whatever the caller
        /// uses.
        /// </summary>
        private RenderFragment Text(string text) => builder =>
        {
            builder.OpenElement(0, "span");
            builder.AddContent(1, text);
            builder.CloseElement();
        };

        /// <summary>
        /// A context that is not a GrnDetail gives null text, which renders an empty span.
        /// </summary>
        private RenderFragment ProductCodeTemplate(object context) => Text((context as GrnDetail)?.ProductCode);

        /// <summary>
        /// The typed code is trimmed and looked up as a SKU, a supplier reference or a barcode.
        /// </summary>
        private RenderFragment ProductCodeEditTemplate(object context) => builder =>
        {
            // A missing row falls back to a blank GrnDetail so the editor still renders, but edits
            // made to that blank row are stored nowhere.
            var PODetail = context as GrnDetail ?? new GrnDetail();
            builder.OpenComponent<InvalidDataIndicator>(0);
            // Marked invalid while the code is null or empty.
            builder.AddComponentParameter(1, "Invalid", PODetail.ProductCode.IsNullOrEmpty());
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(box =>
            {
                box.OpenComponent<SfTextBox>(3);
                box.AddComponentParameter(4, "ID", PODetail.GetElementId(nameof(PODetail.ProductCode)));
                box.AddComponentParameter(5, "Value", PODetail.ProductCode);
                // ValueChanged keeps the raw typed text on the row. OnChange trims it before
                // AutoFill runs, so the lookup sees the trimmed code.
                box.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PODetail.ProductCode = value));
                box.AddComponentParameter(7, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, async () =>
                {
                    PODetail.ProductCode = PODetail.ProductCode?.Trim();
                    ChangeHappened();
                    await AutoFill(PODetail);
                }));
                box.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment ProductNameTemplate(object context) => Text((context as GrnDetail)?.ProductName);

        private RenderFragment CategoryTemplate(object context) => builder =>
        {
            builder.OpenComponent<CategoryColumn>(0);
            builder.AddComponentParameter(1, "Context", context);
            builder.CloseComponent();
        };

        /// <summary>
        /// Choosing another unit of the product converts the price to it.
        /// </summary>
        private RenderFragment PackingEditTemplate(object context) => builder =>
        {
            var PODetail = context as GrnDetail;
            // Nothing is drawn without units to choose from, which also covers a context that is
            // not a GrnDetail.
            if (PODetail?.Products?.ProductUnits == null || !PODetail.Products.ProductUnits.Any())
                return;
            builder.OpenComponent<ProductUnitChooseComp>(0);
            builder.AddComponentParameter(1, "ProductPO", PODetail.Products);
            builder.AddComponentParameter(2, "UnitName", PODetail.UnitName);
            builder.AddComponentParameter(3, "UnitNameChanged", EventCallback.Factory.Create<string>(this, value => PODetail.UnitName = value));
            builder.AddComponentParameter(4, "ProductUnitId", PODetail.ProductUnitId);
            builder.AddComponentParameter(5, "ProductUnitIdChanged", EventCallback.Factory.Create<int?>(this, value => PODetail.ProductUnitId = value));
            builder.AddComponentParameter(6, "UoMId", PODetail.UnitOfMeasuresId);
            builder.AddComponentParameter(7, "UoMIdChanged", EventCallback.Factory.Create<byte>(this, value => PODetail.UnitOfMeasuresId = value));
            builder.AddComponentParameter(8, "TypeId", PODetail.PackageUnitTypeId);
            builder.AddComponentParameter(9, "TypeIdChanged", EventCallback.Factory.Create<byte>(this, value => PODetail.PackageUnitTypeId = value));
            builder.AddComponentParameter(10, "Ratio", PODetail.PackageUnitRatio);
            builder.AddComponentParameter(11, "RatioChanged", EventCallback.Factory.Create<decimal>(this, value => PODetail.PackageUnitRatio = value));
            // When a unit is chosen, the price is worked out again from the row.
            builder.AddComponentParameter(12, "OnChoseUnit", EventCallback.Factory.Create<ProductUnitPO>(this, () => ChangeUOMCalculatePrice(PODetail)));
            builder.CloseComponent();
        };

        /// <summary>
        /// A context that is not a GrnDetail formats null, which string.Format renders as an empty
        /// string.
        /// </summary>
        private RenderFragment OrderedQtyTemplate(object context) => Text(string.Format(NumberFormatString, (context as GrnDetail)?.OrderedQty));

        private RenderFragment PurchasePriceEditTemplate(object context) => builder =>
        {
            var PODetail = context as GrnDetail ?? new GrnDetail();
            builder.OpenComponent<InvalidDataIndicator>(0);
            // Flagged only once a product code is entered and the unit cost is zero or below, so
            // an empty row is not marked.
            builder.AddComponentParameter(1, "Invalid", !PODetail.ProductCode.IsNullOrEmpty() && PODetail.UnitCost <= 0);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(box =>
            {
                box.OpenComponent<MdNumericTextBox<double>>(3);
                box.AddComponentParameter(4, "ID", PODetail.GetElementId(nameof(PODetail.UnitCost)));
                // The price cannot be edited until the row has a product.
                box.AddComponentParameter(5, "Enabled", PODetail.HasProduct);
                box.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => DetailInfoChanged(PODetail)));
                box.AddComponentParameter(7, "Value", PODetail.UnitCost);
                box.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<double>(this, value => PODetail.UnitCost = value));
                box.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment AmountTemplate(object context) => Text(string.Format(NumberFormatString, (context as GrnDetail)?.Amount));

        /// <summary>
        /// An entered amount sets the unit price (amount over quantity) before the line is worked
        /// out again.
        /// </summary>
        private RenderFragment AmountEditTemplate(object context) => builder =>
        {
            var PODetail = context as GrnDetail ?? new GrnDetail();
            builder.OpenComponent<MdNumericTextBox<double?>>(0);
            builder.AddComponentParameter(1, "ID", PODetail.GetElementId(nameof(PODetail.Amount)));
            builder.AddComponentParameter(2, "Enabled", PODetail.HasProduct);
            builder.AddComponentParameter(3, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () =>
            {
                // AmountChanged runs first, so the line is recomputed from the price the new
                // amount sets. For example, an amount of 50 over a quantity of 4 gives a unit
                // price of 12.5.
                AmountChanged(PODetail);
                DetailInfoChanged(PODetail);
            }));
            builder.AddComponentParameter(4, "Value", PODetail.Amount);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => PODetail.Amount = value));
            builder.CloseComponent();
        };

        private RenderFragment FxNetTemplate(object context) => Text(string.Format(NumberFormatString, (context as GrnDetail)?.FxNet));

        private RenderFragment NetTemplate(object context) => Text(string.Format(UserCurrencyFormat, (context as GrnDetail)?.Net));

        private RenderFragment FocEditTemplate(object context) => builder =>
        {
            var PODetail = context as GrnDetail ?? new GrnDetail();
            builder.OpenComponent<MdNumericTextBox<double?>>(0);
            builder.AddComponentParameter(1, "ID", PODetail.GetElementId(nameof(PODetail.FreeOfCost)));
            builder.AddComponentParameter(2, "Enabled", PODetail.HasProduct);
            // A free-of-cost change only flags the line as changed; the line is not worked out
            // again here.
            builder.AddComponentParameter(3, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeHappened));
            builder.AddComponentParameter(4, "Value", PODetail.FreeOfCost);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => PODetail.FreeOfCost = value));
            builder.CloseComponent();
        };

        /// <summary>
        /// Purchase documents show the retail price and the profit on it; sale documents the profit
        /// on the average cost. "(N/A)" stands for a value that cannot be worked out.
        /// </summary>
        private RenderFragment RetailTemplate(object context) => builder =>
        {
            var PODetail = context as GrnDetail ?? new GrnDetail();
            // A null profit means it cannot be worked out, and it then shows as "(N/A)".
            var profit = GetProfitPercentageV2(PODetail);
            var notAvailable = "(" + TranslateTxt("N/A") + ")";
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: flex;justify-content: space-evenly;");
            if (!IsSaleDocument())
            {
                builder.OpenElement(2, "span");
                // A null retail price shows "(N/A)" instead.
                builder.AddContent(3, GetRetailPrice(PODetail)?.ToString() ?? notAvailable);
                builder.CloseElement();
                // The slash separates the retail price from the profit, so it appears only on
                // non-sale documents.
                builder.AddMarkupContent(4, "<b>/</b>");
            }
            builder.OpenElement(5, "b");
            // Green above zero, red below, and black at exactly zero. A null profit fails both
            // comparisons and is also black.
            builder.AddAttribute(6, "style", profit > 0 ? "color: green;" : profit < 0 ? "color: red;" : "color: black;");
            builder.AddContent(7, profit == null ? notAvailable : $"{profit} %");
            builder.CloseElement();
            builder.CloseElement();
        };
    }
}
