/*
 * Renders a category-level stock performance report in three parts: a grid of StockReportView rows
 * taken from GridData, a sidebar, and a modal dialog. The sidebar holds filter inputs, an Excel
 * export and a card of totals. The filter inputs write straight into ReportParameters, and the
 * Filter button is the shown path that acts on them. The export reads the same ReportParameters
 * plus the grid reference captured after rendering. When FilterType equals Documents.Sales, the
 * grid gains COGS, Profit and Profit % columns derived from AvgCost, PriceTaxinclusive and
 * DiscountAmount. Double-clicking a row calls the inherited RecordDoubleClickHandler. The dialog
 * at the end shows a product-level report whenever Render and ShowCategorySummary allow it.
 */
using System;
using System.Linq;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Reports;
using GaldaTra.Common.Pages.Reports.Componets;

namespace GaldaTra.Common.Pages.Reports.Components
{
    /// <summary>
    /// Holds only the render logic. GridData, ReportParameters, FilterType, ActiveCompany,
    /// Translate, Filter, RecordDoubleClickHandler, Url, ApiAddress, SubDomainUrl and the dialog
    /// fields are all inherited through CategoryStockPerformanceReportBase.
    /// </summary>
    public class CategoryStockPerformanceReport : CategoryStockPerformanceReportBase
    {
        /// <summary>
        /// Runs on every render and rebuilds the whole tree, so all formatted cells and card totals
        /// are recomputed each time. The first integer on each builder call is a fixed sequence
        /// number for that source position. Blazor matches frames between renders by these numbers,
        /// so they must stay unique and must not shift. The Sales-only columns keep their own
        /// numbers, so a change of FilterType only inserts or removes those frames.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The hint tells users that rows react to a double-click, which matches the
            // OnRecordDoubleClick wiring on the grid below.
            __builder.OpenElement(0, "h4");
            __builder.AddAttribute(1, "class", "fw-bold");
            __builder.AddAttribute(2, "style", "margin: 0.8rem;");
            // The bare attribute is the component's scoped-CSS marker. Elements without it are not
            // matched by the component's isolated stylesheet rules, so new elements in this markup
            // need it too.
            __builder.AddAttribute(3, "b-xch6q1wy3p");
            __builder.AddMarkupContent(4, "<i style=\"color: #2196F3\" class=\"fa-solid fa-info-circle\" aria-hidden=\"true\" b-xch6q1wy3p></i> ");
            __builder.AddContent(5, Translate("Double-click an entry to view more in-depth details."));
            __builder.CloseElement();
            __builder.AddMarkupContent(6, "\n\n");
            // Bootstrap ordering: below the md breakpoint the sidebar (order-1) stacks above the
            // grid (order-2). From md up, the grid takes 10 of 12 columns on the left and the
            // sidebar takes 2 on the right.
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "row");
            __builder.AddAttribute(9, "b-xch6q1wy3p");
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "col-12 col-md-10 order-2 order-md-1");
            __builder.AddAttribute(12, "b-xch6q1wy3p");
            // Configures the report grid: alternate-row shading, text wrapping, user resizing and
            // a column chooser. In adaptive Mobile mode with vertical row rendering, each record
            // is shown as a stacked list of its fields on narrow screens instead of a wide row.
            __builder.OpenComponent<Syncfusion.Blazor.Grids.SfGrid<StockReportView>>(13);
            // The cast only gives the value the static type DataSource expects. The same GridData
            // list also feeds the totals card, so the grid and the card always read the same rows.
            // GridData must be non-null, because the card's Sum calls enumerate it.
            __builder.AddComponentParameter(14, "DataSource", (System.Collections.Generic.IEnumerable<GaldaTra.Common.ViewModels.Reports.StockReportView>)GridData);
            __builder.AddComponentParameter(15, "Width", "auto");
            __builder.AddComponentParameter(16, "EnableAltRow", true);
            __builder.AddComponentParameter(17, "AllowTextWrap", true);
            __builder.AddComponentParameter(18, "AllowResizing", true);
            __builder.AddComponentParameter(19, "ShowColumnChooser", true);
            // The ColumnChooser toolbar item is the button that opens the chooser enabled by
            // ShowColumnChooser. Without it users have no visible way to hide or show columns.
            __builder.AddComponentParameter(20, "Toolbar", new string[] { "ColumnChooser" });
            __builder.AddComponentParameter(21, "EnableAdaptiveUI", true);
            __builder.AddComponentParameter(22, "AdaptiveUIMode", Syncfusion.Blazor.Grids.AdaptiveMode.Mobile);
            __builder.AddComponentParameter(23, "RowRenderingMode", Syncfusion.Blazor.Grids.RowDirection.Vertical);
            __builder.AddComponentParameter(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridEvents<GaldaTra.Common.ViewModels.Reports.StockReportView>>(25);
                // The category summary dialog at the end of this method is driven by
                // ShowCategorySummary, SelectedCategoryName and ReportProductsParameters. What
                // this handler does with those values decides what the dialog shows.
                __builder2.AddComponentParameter(26, "OnRecordDoubleClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RecordDoubleClickEventArgs<GaldaTra.Common.ViewModels.Reports.StockReportView>>(this, RecordDoubleClickHandler));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(27, "\n\n            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(28);
                __builder2.AddComponentParameter(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(30);
                    __builder3.AddComponentParameter(31, "HeaderText", Translate("Image"));
                    __builder3.AddComponentParameter(32, "Width", "70px");
                    // Fixes the image column at 70px even though resizing is on for the grid, so
                    // the 40px thumbnail keeps a stable cell.
                    __builder3.AddComponentParameter(33, "AllowResizing", false);
                    // Template contexts arrive typed as object. This cell casts its context to
                    // StockReportView and renders nothing when the cast fails, leaving the cell
                    // empty.
                    __builder3.AddComponentParameter(34, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                        var data = context as StockReportView;
                        if (data is not null)
                        {
                            __builder4.OpenElement(35, "img");
                            // Builds the image URL by plain concatenation, so no separator is
                            // inserted. ApiAddress must end with "/", and SubDomainUrl is appended
                            // right after "CategoryImage". For example, CategoryCode "C1" yields
                            // ApiAddress + "api/PosProducts/C1/CategoryImage" + SubDomainUrl. The
                            // code is inserted without URL encoding.
                            __builder4.AddAttribute(36, "src", $"{ApiAddress}api/PosProducts/{data.CategoryCode}/CategoryImage{SubDomainUrl}");
                            __builder4.AddAttribute(37, "alt", "Image");
                            __builder4.AddAttribute(38, "width", "40");
                            __builder4.AddAttribute(39, "b-xch6q1wy3p");
                            __builder4.CloseElement();
                        }
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(40, @"

                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(41);
                    // The grid finds each cell value by this Field string, so it must match the
                    // StockReportView property name exactly. The Code and Category Name columns
                    // use the grid's default text rendering.
                    __builder3.AddComponentParameter(42, "Field", "CategoryCode");
                    __builder3.AddComponentParameter(43, "HeaderText", Translate("Code"));
                    __builder3.AddComponentParameter(44, "Width", "60px");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(45, "\n                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(46);
                    __builder3.AddComponentParameter(47, "Field", "CategoryName");
                    __builder3.AddComponentParameter(48, "HeaderText", Translate("Category Name"));
                    __builder3.AddComponentParameter(49, "Width", "175px");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(50, "\n                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(51);
                    // Quantity has no template, so it uses the grid's default number display. The
                    // money columns below are instead formatted to the company's decimal places.
                    __builder3.AddComponentParameter(52, "Field", "Qty");
                    __builder3.AddComponentParameter(53, "HeaderText", Translate("Quantity"));
                    __builder3.AddComponentParameter(54, "Width", "100px");
                    __builder3.CloseComponent();
                    // COGS is added only for sales reports. Because the column is conditional, the
                    // set and position of the later columns depend on FilterType.
                    if (this.FilterType == Documents.Sales)
                    {
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(55);
                        __builder3.AddComponentParameter(56, "Field", "AvgCost");
                        __builder3.AddComponentParameter(57, "HeaderText", Translate("COGS"));

                        __builder3.AddComponentParameter(58, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                            var data = context as StockReportView;
                            if (data is not null)
                            {
                                // A null AvgCost is shown as 0 rather than left blank.
                                var avgCost = data.AvgCost ?? 0;
                                __builder4.OpenElement(59, "span");
                                __builder4.AddAttribute(60, "b-xch6q1wy3p");
                                // "N" plus a digit count formats with group separators under the
                                // current culture. For example, 1234.5 with DecimalPlaces 2 shows
                                // as 1,234.50 in an en-US culture. With no ActiveCompany, or a
                                // null DecimalPlaces, it falls back to 3 places and shows
                                // 1,234.500. Every money cell and footer in the grid uses this
                                // same rule.
                                __builder4.AddContent(61, avgCost.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }));
                        __builder3.CloseComponent();
                    }
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(62);
                    __builder3.AddComponentParameter(63, "Field", "PriceTaxinclusive");
                    __builder3.AddComponentParameter(64, "HeaderText", Translate("Gross Amount"));
                    __builder3.AddComponentParameter(65, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                        var data = context as StockReportView;
                        if (data is not null)
                        {
                            // PriceTaxinclusive is used without a null fallback here, in the
                            // Subtotal, Profit and Profit % cells, and in the card, where its sum
                            // feeds a non-nullable SfNumericTextBox<double>.
                            var grossAmount = data.PriceTaxinclusive;
                            __builder4.OpenElement(66, "span");
                            __builder4.AddAttribute(67, "b-xch6q1wy3p");
                            __builder4.AddContent(68, grossAmount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(69, "\n\n                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(70);
                    __builder3.AddComponentParameter(71, "Field", "DiscountAmount");
                    __builder3.AddComponentParameter(72, "HeaderText", Translate("Discount"));
                    __builder3.AddComponentParameter(73, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                        // Unlike the other money cells, this one renders even when the cast fails,
                        // and then shows zero formatted to the company decimals. A null
                        // DiscountAmount also shows as zero.
                        var data = context as StockReportView;
                        __builder4.OpenElement(74, "span");
                        __builder4.AddAttribute(75, "b-xch6q1wy3p");
                        __builder4.AddContent(76, (data?.DiscountAmount ?? 0).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(77, "\n\n                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(78);
                    __builder3.AddComponentParameter(79, "Field", "Subtotal");
                    __builder3.AddComponentParameter(80, "HeaderText", Translate("Subtotal"));
                    __builder3.AddComponentParameter(81, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                        var data = context as StockReportView;
                        if (data is not null)
                        {
                            var grossAmount = data.PriceTaxinclusive;
                            var discountAmount = data.DiscountAmount;
                            // A null DiscountAmount counts as no discount, so the subtotal is then
                            // the gross amount. For example, gross 100 with a null discount shows
                            // a subtotal of 100, as does gross 100 with a discount of 0.
                            var subtotal = grossAmount - (discountAmount ?? 0);
                            __builder4.OpenElement(82, "span");
                            __builder4.AddAttribute(83, "b-xch6q1wy3p");
                            __builder4.AddContent(84, subtotal.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(85, "\n\n                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(86);
                    __builder3.AddComponentParameter(87, "Field", "TaxAmount");
                    __builder3.AddComponentParameter(88, "HeaderText", Translate("Tax"));
                    __builder3.AddComponentParameter(89, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                        var data = context as StockReportView;
                        if (data is not null)
                        {
                            // A null TaxAmount is shown as 0.
                            var taxAmount = data.TaxAmount ?? 0;
                            __builder4.OpenElement(90, "span");
                            __builder4.AddAttribute(91, "b-xch6q1wy3p");
                            __builder4.AddContent(92, taxAmount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(93, "\n\n                ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(94);
                    __builder3.AddComponentParameter(95, "Field", "NetAmount");
                    __builder3.AddComponentParameter(96, "HeaderText", Translate("Net Amount"));
                    __builder3.AddComponentParameter(97, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                        var data = context as StockReportView;
                        if (data is not null)
                        {
                            // Net Amount shows the stored NetAmount, with null shown as 0. It is
                            // not derived here from subtotal and tax.
                            var netAmount = data.NetAmount ?? 0;
                            __builder4.OpenElement(98, "span");
                            __builder4.AddAttribute(99, "b-xch6q1wy3p");
                            __builder4.AddContent(100, netAmount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }));
                    __builder3.CloseComponent();
                    // Profit and Profit % exist only for sales reports, like the COGS column, and
                    // both rely on AvgCost as the cost figure.
                    if (this.FilterType == Documents.Sales)
                    {
                        // This column has no Field, so its value exists only in this template. No
                        // footer aggregate is defined for it, and it has no property for the grid
                        // to bind.
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(101);
                        __builder3.AddComponentParameter(102, "HeaderText", Translate("Profit"));
                        __builder3.AddComponentParameter(103, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                            var data = context as StockReportView;
                            if (data is not null)
                            {
                                var costOfGoodsSold = data.AvgCost ?? 0;
                                var grossAmount = data.PriceTaxinclusive;
                                var discountAmount = data.DiscountAmount;
                                // This follows the same rule as the Subtotal column. A null
                                // discount leaves the subtotal at the gross amount.
                                var subtotal = grossAmount - (discountAmount ?? 0);
                                // Worked example: gross 120, discount 20 and AvgCost 70 give a
                                // subtotal of 100 and a profit of 30. A null AvgCost counts as 0,
                                // so the profit then equals the subtotal.
                                var profit = subtotal - costOfGoodsSold;
                                __builder4.OpenElement(104, "span");
                                __builder4.AddAttribute(105, "b-xch6q1wy3p");
                                __builder4.AddContent(106, profit.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }));
                        __builder3.CloseComponent();
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(107);
                        __builder3.AddComponentParameter(108, "HeaderText", Translate("Profit %"));
                        __builder3.AddComponentParameter(109, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) => {
                            var data = context as StockReportView;
                            if (data is not null)
                            {
                                var costOfGoodsSold = data.AvgCost ?? 0;
                                // A null, zero or negative cost shows "N/A" instead of a
                                // percentage. This avoids dividing by zero and avoids percentages
                                // taken over a non-positive base.
                                if (costOfGoodsSold > 0)
                                {
                                    var grossAmount = data.PriceTaxinclusive;
                                    var discountAmount = data.DiscountAmount;
                                    var subtotal = grossAmount - (discountAmount ?? 0);
                                    // The percentage is measured against cost, not against the
                                    // subtotal. For example, subtotal 100 and cost 70 give (100 -
                                    // 70) / 70 * 100 = 42.857, shown as "42.857 %" at 3 places.
                                    // Relative to the subtotal, the same row would be 30.
                                    var profitPercentage = ((subtotal - costOfGoodsSold) / costOfGoodsSold) * 100;
                                    __builder4.OpenElement(110, "span");
                                    __builder4.AddAttribute(111, "b-xch6q1wy3p");
                                    __builder4.AddContent(112, profitPercentage.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                    // The percent sign is added as separate text, so the number
                                    // keeps the same "N" format as the other money cells.
                                    __builder4.AddContent(113, " %");
                                    __builder4.CloseElement();
                                }
                                else
                                {
                                    __builder4.AddMarkupContent(114, "<span b-xch6q1wy3p>N/A</span>");
                                }
                            }
                        }));
                        __builder3.CloseComponent();
                    }
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(115, "\n\n            ");
                // Defines footer sums for six fields. Each footer template receives an
                // AggregateTemplateContext whose Sum is text. The text is parsed back to double
                // and reformatted with the company decimals, so the footers use the same rounding
                // as the cells above them.
                __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridAggregates>(116);
                __builder2.AddComponentParameter(117, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridAggregate>(118);
                    __builder3.AddComponentParameter(119, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumns>(120);
                        __builder4.AddComponentParameter(121, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumn>(122);
                            __builder5.AddComponentParameter(123, "Field", "PriceTaxinclusive");
                            __builder5.AddComponentParameter(124, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                            __builder5.AddComponentParameter(125, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder6) => {
                                // The fallback context keeps the member access from running on
                                // null when the context is not an AggregateTemplateContext.
                                // double.Parse reads the Sum text under the current culture. For
                                // example, a sum of 1500.25 at 2 places displays as 1,500.25.
                                var sum = double.Parse((context as Syncfusion.Blazor.Grids.AggregateTemplateContext ?? new Syncfusion.Blazor.Grids.AggregateTemplateContext()).Sum);
                                __builder6.OpenElement(126, "span");
                                __builder6.AddAttribute(127, "b-xch6q1wy3p");
                                __builder6.AddContent(128, sum.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder6.CloseElement();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(129, @"

                        ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumn>(130);
                            // The AvgCost sum is defined whatever FilterType is, although its COGS
                            // column is added only for sales reports.
                            __builder5.AddComponentParameter(131, "Field", "AvgCost");
                            __builder5.AddComponentParameter(132, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                            __builder5.AddComponentParameter(133, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder6) => {
                                var sum = double.Parse((context as Syncfusion.Blazor.Grids.AggregateTemplateContext ?? new Syncfusion.Blazor.Grids.AggregateTemplateContext()).Sum);
                                __builder6.OpenElement(134, "span");
                                __builder6.AddAttribute(135, "b-xch6q1wy3p");
                                __builder6.AddContent(136, sum.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder6.CloseElement();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(137, @"

                        ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumn>(138);
                            __builder5.AddComponentParameter(139, "Field", "NetAmount");
                            __builder5.AddComponentParameter(140, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                            __builder5.AddComponentParameter(141, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder6) => {
                                var sum = double.Parse((context as Syncfusion.Blazor.Grids.AggregateTemplateContext ?? new Syncfusion.Blazor.Grids.AggregateTemplateContext()).Sum);
                                __builder6.OpenElement(142, "span");
                                __builder6.AddAttribute(143, "b-xch6q1wy3p");
                                __builder6.AddContent(144, sum.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder6.CloseElement();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(145, @"


                        ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumn>(146);
                            // Grid aggregates work on the row field named in Field. This footer
                            // therefore sums the rows' Subtotal field, not the value the Subtotal
                            // column's template computes from PriceTaxinclusive and
                            // DiscountAmount.
                            __builder5.AddComponentParameter(147, "Field", "Subtotal");
                            __builder5.AddComponentParameter(148, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                            __builder5.AddComponentParameter(149, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder6) => {
                                var sum = double.Parse((context as Syncfusion.Blazor.Grids.AggregateTemplateContext ?? new Syncfusion.Blazor.Grids.AggregateTemplateContext()).Sum);
                                __builder6.OpenElement(150, "span");
                                __builder6.AddAttribute(151, "b-xch6q1wy3p");
                                __builder6.AddContent(152, sum.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder6.CloseElement();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(153, @"

                        ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumn>(154);
                            __builder5.AddComponentParameter(155, "Field", "TaxAmount");
                            __builder5.AddComponentParameter(156, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                            __builder5.AddComponentParameter(157, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder6) => {
                                var sum = double.Parse((context as Syncfusion.Blazor.Grids.AggregateTemplateContext ?? new Syncfusion.Blazor.Grids.AggregateTemplateContext()).Sum);
                                __builder6.OpenElement(158, "span");
                                __builder6.AddAttribute(159, "b-xch6q1wy3p");
                                __builder6.AddContent(160, sum.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder6.CloseElement();
                            }));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(161, @"

                        ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumn>(162);
                            __builder5.AddComponentParameter(163, "Field", "DiscountAmount");
                            __builder5.AddComponentParameter(164, "Type", Syncfusion.Blazor.Grids.AggregateType.Sum);
                            __builder5.AddComponentParameter(165, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder6) => {
                                var sum = double.Parse((context as Syncfusion.Blazor.Grids.AggregateTemplateContext ?? new Syncfusion.Blazor.Grids.AggregateTemplateContext()).Sum);
                                __builder6.OpenElement(166, "span");
                                __builder6.AddAttribute(167, "b-xch6q1wy3p");
                                __builder6.AddContent(168, sum.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder6.CloseElement();
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            // Stores the grid instance in Grid. Blazor assigns component references only after the
            // grid has rendered, so Grid is null during the first render.
            __builder.AddComponentReferenceCapture(169, (__value) => {
                this.Grid = (Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.StockReportView>)__value;
            });
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(170, "\n\n    ");
            __builder.OpenElement(171, "div");
            __builder.AddAttribute(172, "class", "col-12 col-md-2 order-1 order-md-2 side-bar");
            __builder.AddAttribute(173, "b-xch6q1wy3p");
            __builder.OpenElement(174, "div");
            __builder.AddAttribute(175, "class", "side-bar");
            __builder.AddAttribute(176, "b-xch6q1wy3p");
            // Excel export of the same rows, sent to Url with ReportParameters as its parameter
            // object. GetGrid is a delegate rather than the Grid value itself, so the export reads
            // the reference when it runs, after the capture above has set it. Passing Grid
            // directly would hand over null on the first render.
            __builder.OpenComponent<GaldaTra.Common.Components.Utilities.ExcelExport<GaldaTra.Common.ViewModels.Reports.StockReportView>>(177);
            __builder.AddComponentParameter(178, "URL", this.Url);
            __builder.AddComponentParameter(179, "ObjectPatameter", this.ReportParameters);
            // The export file name is fixed and does not change with FilterType or the selected
            // period.
            __builder.AddComponentParameter(180, "FileName", "SalesSummaryReport");
            __builder.AddComponentParameter(181, "GetGrid", new Func<Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.StockReportView>>(() => this.Grid));
            __builder.CloseComponent();
            __builder.AddMarkupContent(182, "\n\n            ");
            __builder.OpenElement(183, "h4");
            __builder.AddAttribute(184, "b-xch6q1wy3p");
            __builder.AddContent(185, Translate("Category Code"));
            __builder.AddContent(186, ":");
            __builder.CloseElement();
            __builder.AddContent(187, " ");
            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(188);
            // Two-way binding: ValueChanged writes typed text back into ReportParameters.Code, and
            // ValueExpression names that property for the input. ReportParameters must be non-null
            // at render time, because every sidebar input dereferences it.
            __builder.AddComponentParameter(189, "Value", this.ReportParameters.Code);
            __builder.AddComponentParameter(190, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (__value) => this.ReportParameters.Code = __value, this.ReportParameters.Code)));
            __builder.AddComponentParameter(191, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => this.ReportParameters.Code));
            __builder.CloseComponent();
            __builder.AddMarkupContent(192, "\n            ");
            __builder.OpenElement(193, "h4");
            __builder.AddAttribute(194, "b-xch6q1wy3p");
            __builder.AddContent(195, Translate("Sales Type"));
            __builder.AddContent(196, ":");
            __builder.CloseElement();
            __builder.AddContent(197, " ");
            __builder.OpenComponent<GaldaTra.Common.Components.SearchBoxes.InventoryDocumentSelector>(198);
            // The selector receives the same FilterType that decides the Sales-only grid columns.
            // Its selection is bound to DocumentTypesListString as one string, not as a list.
            __builder.AddComponentParameter(199, "FilterType", this.FilterType);
            __builder.AddComponentParameter(200, "SelectedDocumentTypesString", this.ReportParameters.DocumentTypesListString);
            __builder.AddComponentParameter(201, "SelectedDocumentTypesStringChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (__value) => this.ReportParameters.DocumentTypesListString = __value, this.ReportParameters.DocumentTypesListString)));
            __builder.CloseComponent();
            __builder.AddMarkupContent(202, "\n            ");
            __builder.OpenElement(203, "h4");
            __builder.AddAttribute(204, "b-xch6q1wy3p");
            __builder.AddContent(205, Translate("Period"));
            __builder.AddContent(206, ":");
            __builder.CloseElement();
            __builder.AddMarkupContent(207, "\n            ");
            __builder.OpenComponent<Syncfusion.Blazor.Calendars.SfDateRangePicker<System.DateTime>>(208);
            // DateFrom and DateTo are bound separately through StartDate and EndDate and displayed
            // in DateFormat. Both are non-nullable DateTime, so the parameters always hold a start
            // and an end value.
            __builder.AddComponentParameter(209, "Format", this.DateFormat);
            __builder.AddComponentParameter(210, "StartDate", this.ReportParameters.DateFrom);
            __builder.AddComponentParameter(211, "StartDateChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.DateTime>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (__value) => this.ReportParameters.DateFrom = __value, this.ReportParameters.DateFrom)));
            __builder.AddComponentParameter(212, "StartDateExpression", (System.Linq.Expressions.Expression<System.Func<System.DateTime>>)(() => this.ReportParameters.DateFrom));
            __builder.AddComponentParameter(213, "EndDate", this.ReportParameters.DateTo);
            __builder.AddComponentParameter(214, "EndDateChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.DateTime>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (__value) => this.ReportParameters.DateTo = __value, this.ReportParameters.DateTo)));
            __builder.AddComponentParameter(215, "EndDateExpression", (System.Linq.Expressions.Expression<System.Func<System.DateTime>>)(() => this.ReportParameters.DateTo));
            __builder.CloseComponent();
            __builder.AddMarkupContent(216, "\n            ");
            __builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(217);
            __builder.AddComponentParameter(218, "IsPrimary", true);
            __builder.AddComponentParameter(219, "class", "w-100 mt-3");
            // The inputs above change only ReportParameters. This button is the shown path that
            // calls Filter, and it is the point where those values are acted on.
            __builder.AddComponentParameter(220, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Filter));
            __builder.AddComponentParameter(221, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(222, Translate("Filter"));
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(223, "\n\n        ");
            // The totals card sums GridData directly with LINQ on every render, separately from
            // the grid's footer aggregates. Its values update whenever the component re-renders
            // with new GridData.
            __builder.OpenComponent<Syncfusion.Blazor.Cards.SfCard>(224);
            __builder.AddComponentParameter(225, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Syncfusion.Blazor.Cards.CardHeader>(226);
                // The card title is looked up through dictionaryService.GetDictionaryValue, while
                // the other labels go through Translate.
                __builder2.AddComponentParameter(227, "Title", dictionaryService.GetDictionaryValue("Totals"));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(228, "\n            ");
                __builder2.OpenComponent<Syncfusion.Blazor.Cards.CardContent>(229);
                __builder2.AddComponentParameter(230, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(231);
                    __builder3.AddComponentParameter(232, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(233, "b");
                        __builder4.AddAttribute(234, "b-xch6q1wy3p");
                        __builder4.AddContent(235, Translate("Gross Amount"));
                        __builder4.CloseElement();
                    }));
                    __builder3.AddComponentParameter(236, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        var decimalPlaces = ActiveCompany?.DecimalPlaces ?? 3;
                        // Builds a custom numeric format from the decimal places. For example, 3
                        // gives "#0.000" and 2 gives "#0.00". A value of 0 gives "#0", which
                        // avoids a format ending in a bare decimal point. Every total box repeats
                        // this pattern.
                        string decimalPlacesString = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";

                        __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double>>(237);
                        // Sums the non-nullable gross amounts, and an empty GridData gives 0. This
                        // box is SfNumericTextBox<double>, while the other totals use double?.
                        __builder4.AddComponentParameter(238, "Value", GridData.Sum(v => v.PriceTaxinclusive));
                        __builder4.AddComponentParameter(239, "Format", decimalPlacesString);
                        __builder4.AddComponentParameter(240, "Decimals", (int?)decimalPlaces);
                        // Disabled with no spin buttons, the numeric box acts as a read-only
                        // formatted display.
                        __builder4.AddAttribute(241, "Enabled", false);
                        __builder4.AddAttribute(242, "ShowSpinButton", false);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(243, "\n\n                ");
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(244);
                    __builder3.AddComponentParameter(245, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(246, "b");
                        __builder4.AddAttribute(247, "b-xch6q1wy3p");
                        __builder4.AddContent(248, Translate("Discount"));
                        __builder4.CloseElement();
                    }));
                    __builder3.AddComponentParameter(249, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        var decimalPlaces = ActiveCompany?.DecimalPlaces ?? 3;
                        string decimalPlacesString = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";

                        __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double?>>(250);
                        // Sum over double? skips null discounts and returns 0 when all values are
                        // null or the list is empty, so the box never receives null.
                        __builder4.AddComponentParameter(251, "Value", GridData.Sum(v => v.DiscountAmount));
                        __builder4.AddComponentParameter(252, "Format", decimalPlacesString);
                        __builder4.AddComponentParameter(253, "Decimals", (int?)decimalPlaces);
                        __builder4.AddAttribute(254, "Enabled", false);
                        __builder4.AddAttribute(255, "ShowSpinButton", false);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(256, "\n\n                ");
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(257);
                    __builder3.AddComponentParameter(258, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(259, "b");
                        __builder4.AddAttribute(260, "b-xch6q1wy3p");
                        __builder4.AddContent(261, Translate("Subtotal"));
                        __builder4.CloseElement();
                    }));
                    __builder3.AddComponentParameter(262, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        var decimalPlaces = ActiveCompany?.DecimalPlaces ?? 3;
                        string decimalPlacesString = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";

                        __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double?>>(263);
                        // The lambda returns double?, so Sum uses the nullable overload and its
                        // result matches the SfNumericTextBox<double?> type.
                        __builder4.AddComponentParameter(264, "Value", GridData.Sum(v =>
                        {
                            var grossAmount = v.PriceTaxinclusive;
                            var discountAmount = v.DiscountAmount;
                            // A null discount counts as no discount, so such a row adds its gross
                            // amount, as in the Subtotal column. For example, rows (100,
                            // discount 10) and (50, null) total 140.
                            return (double?)(grossAmount - (discountAmount ?? 0));
                        }));
                        __builder4.AddComponentParameter(265, "Format", decimalPlacesString);
                        __builder4.AddComponentParameter(266, "Decimals", (int?)decimalPlaces);
                        __builder4.AddAttribute(267, "Enabled", false);
                        __builder4.AddAttribute(268, "ShowSpinButton", false);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(269, "\n\n                ");
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(270);
                    __builder3.AddComponentParameter(271, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(272, "b");
                        __builder4.AddAttribute(273, "b-xch6q1wy3p");
                        __builder4.AddContent(274, Translate("Tax"));
                        __builder4.CloseElement();
                    }));
                    __builder3.AddComponentParameter(275, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        var decimalPlaces = ActiveCompany?.DecimalPlaces ?? 3;
                        string decimalPlacesString = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";

                        __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double?>>(276);
                        // Null TaxAmount values are skipped by the nullable Sum, so they add
                        // nothing to the total.
                        __builder4.AddComponentParameter(277, "Value", GridData.Sum(v => v.TaxAmount));
                        __builder4.AddComponentParameter(278, "Format", decimalPlacesString);
                        __builder4.AddComponentParameter(279, "Decimals", (int?)decimalPlaces);
                        __builder4.AddAttribute(280, "Enabled", false);
                        __builder4.AddAttribute(281, "ShowSpinButton", false);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(282, "\n\n                ");
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(283);
                    __builder3.AddComponentParameter(284, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(285, "b");
                        __builder4.AddAttribute(286, "b-xch6q1wy3p");
                        __builder4.AddContent(287, Translate("Net Amount"));
                        __builder4.CloseElement();
                    }));
                    __builder3.AddComponentParameter(288, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        var decimalPlaces = ActiveCompany?.DecimalPlaces ?? 3;
                        string decimalPlacesString = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";

                        __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double?>>(289);
                        // Null NetAmount values are skipped in the same way, and an empty list
                        // shows 0.
                        __builder4.AddComponentParameter(290, "Value", GridData.Sum(v => v.NetAmount));
                        __builder4.AddComponentParameter(291, "Format", decimalPlacesString);
                        __builder4.AddComponentParameter(292, "Decimals", (int?)decimalPlaces);
                        __builder4.AddAttribute(293, "Enabled", false);
                        __builder4.AddAttribute(294, "ShowSpinButton", false);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));

            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            // When Render is false, the dialog and its nested product report are left out of the
            // tree entirely and not instantiated. When Render is true, visibility depends only on
            // ShowCategorySummary.
            if(this.Render)
            {
                __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(295);
                __builder.AddComponentParameter(296, "Width", "90%");
                __builder.AddComponentParameter(297, "ShowCloseIcon", true);
                __builder.AddComponentParameter(298, "IsModal", true);
                // Two-way binding: closing through the dialog's own close icon writes false back
                // into ShowCategorySummary through VisibleChanged, so the field and the dialog
                // stay in step.
                __builder.AddComponentParameter(299, "Visible", this.ShowCategorySummary);
                __builder.AddComponentParameter(300, "VisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (__value) => this.ShowCategorySummary = __value, this.ShowCategorySummary)));
                __builder.AddComponentParameter(301, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(302);
                    __builder2.AddComponentParameter(303, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(304, Translate("Category Summary"));
                        __builder3.AddContent(305, " - ");
                        // The header appends the selected category's name after the translated
                        // title and a dash. An empty name leaves just the title and the dash.
                        __builder3.AddContent(306, this.SelectedCategoryName);
                    }));
                    __builder2.AddComponentParameter(307, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        // The nested product report receives ReportProductsParameters, which is
                        // separate from the ReportParameters edited in the sidebar. It also
                        // receives the same FilterType, ActiveCompany, ScreenCode and PDictionary
                        // as this report.
                        __builder3.OpenComponent<GaldaTra.Common.Pages.Reports.Components.ProductStockPerformanceReport>(308);
                        __builder3.AddComponentParameter(309, "FilterType", this.FilterType);
                        __builder3.AddComponentParameter(310, "ActiveCompany", this.ActiveCompany);
                        __builder3.AddComponentParameter(311, "ReportParameters", this.ReportProductsParameters);
                        __builder3.AddComponentParameter(312, "ScreenCode", this.ScreenCode);
                        __builder3.AddComponentParameter(313, "PDictionary", this.PDictionary);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(314, "\n        ");
                    __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(315);
                    __builder2.AddComponentParameter(316, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(317);
                        __builder3.AddComponentParameter(318, "CssClass", "default-button");
                        __builder3.AddComponentParameter(319, "IconCss", "fa-solid fa-times fa-solid-white");
                        __builder3.AddComponentParameter(320, "IsPrimary", true);
                        __builder3.AddComponentParameter(321, "Content", Translate("Close"));
                        __builder3.AddComponentParameter(322, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                        {
                            // Clearing ShowCategorySummary hides the dialog on the next render.
                            // Render is left unchanged, so the dialog stays in the tree and can be
                            // shown again.
                            this.ShowCategorySummary = false;
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            // The selector has no scope attribute, so this rule shades alternate rows of every
            // Syncfusion grid on the page while the component is rendered, not only this one. It
            // supplies the colour for the EnableAltRow setting on the grid above.
            __builder.AddMarkupContent(323, "<style b-xch6q1wy3p>\n    .e-grid .e-altrow {\n        background-color: #f2f2f2;\n    }\n</style>");
        }
    }
}
