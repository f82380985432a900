/*
 * Renders a product's stock history: a header with the searched product, a balance tile per
 * location, optional totals, a date range with an Apply button, and a paged grid of movements. The
 * grid pulls its rows from the server through a data manager whose URL is rebuilt from the base's
 * product, location, draft, order and date fields on every render. Double-clicking a row opens its
 * document through NavigateToEntry, and a product picked in the search component goes to
 * SaveSearchedProduct. References to the grid, the search component and the transaction modal are
 * stored back into the base's fields after render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Components.Dialogs;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Components.ProductComponents
{
    /// <summary>
    /// The view of ProductHistoryCompV2Base: the product searched, its balance per location, the
    /// totals, and its movements between DateFrom and DateTo, read from the server with the
    /// location, draft and order choices of the base.
    /// </summary>
    public class ProductHistoryCompV2 : ProductHistoryCompV2Base
    {
        /// <summary>
        /// Read on each render, so changed dates or filters give the data manager a new query
        /// string. Booleans print as True or False and dates as yyyy-MM-dd; for ProductId 12 with
        /// IsMaster false the URL starts
        /// api/Grn/getProductHistory?productId=12&amp;sku=...&amp;isMaster=False.
        /// </summary>
        public string HistoryUrl => $"api/Grn/getProductHistory?productId={ProductId}&sku={Sku}&isMaster={IsMaster}&locationId={LocationIdCheck}"
            + $"&showDraft={ShowDraftEntries}&isDescending={IsDescending}&dateFrom={DateFrom:yyyy-MM-dd}&dateTo={DateTo:yyyy-MM-dd}";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders until PODictionary is loaded, not even the grid or the search
            // component.
            if (PODictionary == null)
                return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal_container");
            // The product header is skipped when HideProductInfo is set or no product has been
            // searched yet.
            if (!HideProductInfo && productForSearch != null)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "header_div");
                builder.OpenElement(4, "b");
                builder.AddContent(5, productForSearch.ProductName);
                builder.CloseElement();
                builder.OpenElement(6, "span");
                builder.AddContent(7, productForSearch.Sku);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-wrap gap-3");
            // A null latestDetails renders no location tiles; the sequence numbers repeat for each
            // tile, which Blazor accepts inside a loop.
            foreach (var location in latestDetails ?? Enumerable.Empty<ProductHistory>())
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "sup-child-div");
                builder.OpenElement(12, "b");
                builder.AddContent(13, location.LocationName);
                builder.CloseElement();
                builder.OpenElement(14, "span");
                builder.AddAttribute(15, "class", ValidateQty(location.Balance));
                // Shown with two decimals, so 3.456 becomes 3.46; the span's class comes from
                // ValidateQty on the same balance.
                builder.AddContent(16, location.Balance.ToString("0.00"));
                builder.CloseElement();
                builder.CloseElement();
            }
            // The three totals share the location tiles' flex row; their starts of 20, 30 and 40
            // leave room for the seven numbers each AddTotal uses.
            if (Totals != null)
            {
                AddTotal(builder, 20, "Total In", Totals.TotalIn);
                AddTotal(builder, 30, "Total Out", Totals.TotalOut);
                AddTotal(builder, 40, "Balance", Totals.Balance);
            }
            builder.CloseElement();

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "d-flex gap-2 align-items-end");
            // The setter lambdas write the picked date straight into DateFrom or DateTo, which
            // HistoryUrl reads on the next render.
            AddDate(builder, 52, "From", DateFrom, value => DateFrom = value);
            AddDate(builder, 60, "To", DateTo, value => DateTo = value);
            builder.OpenComponent<SfButton>(68);
            builder.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, apply));
            builder.AddComponentParameter(70, "ChildContent", (RenderFragment)(b => b.AddContent(71, TranslateTxt("Apply"))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<SfGrid<ProductHistory>>(80);
            builder.AddComponentParameter(81, "AllowPaging", true);
            builder.AddComponentParameter(82, "AllowFiltering", true);
            builder.AddComponentParameter(83, "ShowColumnChooser", true);
            builder.AddComponentParameter(84, "Toolbar", Toolbaritems);
            builder.AddComponentParameter(85, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<SfDataManager>(86);
                grid.AddComponentParameter(87, "Url", HistoryUrl);
                // WebApiAdaptor makes the grid ask the server for each page and filter instead of
                // holding all rows in memory.
                grid.AddComponentParameter(88, "Adaptor", Adaptors.WebApiAdaptor);
                grid.CloseComponent();
                grid.OpenComponent<GridEvents<ProductHistory>>(89);
                grid.AddComponentParameter(90, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClickHandler));
                grid.AddComponentParameter(91, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<ProductHistory>>(this, OnRowDataBound));
                // A double-click passes the row's stock header id and document type id to
                // NavigateToEntry.
                grid.AddComponentParameter(92, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<ProductHistory>>(this,
                    args => NavigateToEntry(args.RowData.StockHeaderId, args.RowData.DocumentTypeId)));
                grid.CloseComponent();
                grid.OpenComponent<GridPageSettings>(93);
                grid.AddComponentParameter(94, "PageSize", 10);
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(95);
                grid.AddComponentParameter(96, "ChildContent", (RenderFragment)(columns =>
                {
                    AddColumn(columns, 200, "ReferenceNumber", "Ref");
                    AddColumn(columns, 204, "PostingDate", "Date", DateFormat);
                    AddColumn(columns, 208, "DocumentTypeName", "Document");
                    AddColumn(columns, 212, "LocationName", "Location");
                    AddColumn(columns, 216, "UnitName", "Uom");
                    // The quantity column is built by hand instead of through AddColumn because
                    // its cell needs a template.
                    columns.OpenComponent<GridColumn>(112);
                    columns.AddComponentParameter(113, "Field", "QtyInBase");
                    columns.AddComponentParameter(114, "HeaderText", TranslateTxt("Qty"));
                    columns.AddComponentParameter(115, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        // A context that is not a ProductHistory falls back to an empty one, so
                        // the cell shows a default quantity instead of throwing.
                        var history = context as ProductHistory ?? new ProductHistory();
                        cell.OpenElement(116, "span");
                        // The class comes from ValidateQty of Qty, while the text is QtyInBase
                        // with two decimals.
                        cell.AddAttribute(117, "class", ValidateQty(history.Qty));
                        cell.AddContent(118, history.QtyInBase.ToString("0.00"));
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();
                    AddColumn(columns, 230, "LandingCost", "Cost", "N2");
                    AddColumn(columns, 234, "AvgCost", "Avg Cost", "N2");
                    AddColumn(columns, 238, "Balance", "Balance", "N2");
                }));
                grid.CloseComponent();
            }));
            // After render the grid instance is stored in Grid, so code in the base can reach the
            // rendered grid.
            builder.AddComponentReferenceCapture(130, grid => Grid = (SfGrid<ProductHistory>)grid);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<SearchProductComponent>(140);
            // A product chosen in the search component goes to SaveSearchedProduct, and the
            // component itself is kept in searchProductComponent.
            builder.AddComponentParameter(141, "OnProductSelected", EventCallback.Factory.Create<ProductForSearch>(this, SaveSearchedProduct));
            builder.AddComponentReferenceCapture(142, search => searchProductComponent = (SearchProductComponent)search);
            builder.CloseComponent();
            builder.OpenComponent<TransactionDetailsModal>(143);
            builder.AddComponentReferenceCapture(144, modal => TransactionDetailsModal = (TransactionDetailsModal)modal);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses seven sequence numbers from the given start: the div, its class, the bold label,
        /// its text, the span, its class and the value with two decimals.
        /// </summary>
        private void AddTotal(RenderTreeBuilder builder, int sequence, string label, double value)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "sup-child-div");
            builder.OpenElement(sequence + 2, "b");
            builder.AddContent(sequence + 3, TranslateTxt(label));
            builder.CloseElement();
            builder.OpenElement(sequence + 4, "span");
            builder.AddAttribute(sequence + 5, "class", ValidateQty(value));
            builder.AddContent(sequence + 6, value.ToString("0.00"));
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses six sequence numbers from the given start. The picker shows value one way and
        /// reports changes through set, which is wrapped in an EventCallback so that this component
        /// re-renders after the date changes.
        /// </summary>
        private void AddDate(RenderTreeBuilder builder, int sequence, string label, DateTime value, Action<DateTime> set)
        {
            builder.OpenElement(sequence, "div");
            builder.AddContent(sequence + 1, TranslateTxt(label));
            builder.OpenComponent<SfDatePicker<DateTime>>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "Value", value);
            builder.AddComponentParameter(sequence + 4, "ValueChanged", EventCallback.Factory.Create(this, set));
            builder.AddComponentParameter(sequence + 5, "Format", DateFormat);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses three or four sequence numbers from the given start, the fourth only when a format
        /// is passed, so callers space their starts four apart.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string header, string format = null)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddComponentParameter(sequence + 1, "Field", field);
            builder.AddComponentParameter(sequence + 2, "HeaderText", TranslateTxt(header));
            if (format != null)
                builder.AddComponentParameter(sequence + 3, "Format", format);
            builder.CloseComponent();
        }
    }
}
