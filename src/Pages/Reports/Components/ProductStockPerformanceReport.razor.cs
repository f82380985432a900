/*
 * Renders a paged, sortable Syncfusion grid of SalesStockReportView rows for a product stock
 * performance report, and renders it only while the inherited ShowGrid flag is true. The grid is
 * not bound to a list. An SfDataManager in custom adaptor mode hosts CustomAdapterV2, which
 * receives the inherited ReportParameters object and Url string through its ObjectPatameter and
 * URl parameters. Money cells are formatted with the active company's decimal places, falling back
 * to three. The row templates compute Subtotal, Profit and Profit % rather than reading them from
 * fields. When FilterType equals Documents.Sales, cost and profit columns are added, and the
 * rendered grid instance is stored in the inherited Grid member.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.TreeGrid;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Drawing;
using System.Net.Http;
using Blazored.SessionStorage;
using Syncfusion.Blazor.Grids;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Pages.Reports.Componets;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Pages.Reports.Components
{
    /// <summary>
    /// The markup depends on state declared in ProductStockPerformanceReportBase: ShowGrid,
    /// ReportParameters, Url, FilterType, ActiveCompany, ApiAddress, SubDomainUrl, Translate and
    /// Grid. Changing how the report behaves therefore usually means changing the base class; this
    /// class only describes layout and per-cell formatting.
    /// </summary>
    public class ProductStockPerformanceReport: ProductStockPerformanceReportBase
    {
        /// <summary>
        /// Runs on every render of the component. Each integer passed with a frame is a sequence
        /// number that Blazor's diff uses to match frames between renders, so a number must stay
        /// tied to one position in the tree. Because the Sales-only columns keep their own numbers,
        /// they can appear or disappear when FilterType changes without their neighbours being
        /// treated as replaced.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // When ShowGrid is false, nothing at all is emitted, so the existing grid and its data
            // manager are removed. The next time the flag becomes true, a new grid instance is
            // built and the reference capture at the end runs again for it.
            if (ShowGrid)
            {
            // The grid is typed to SalesStockReportView, so every row context handed to the
            // templates below is expected to be that type. Paging, sorting, resizing, text wrap
            // and alternate row shading are all switched on here.
            __builder.OpenComponent<Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.SalesStockReportView>>(0);
            __builder.AddComponentParameter(1, "Width", "auto");
            __builder.AddComponentParameter(2, "EnableAltRow", true);
            __builder.AddComponentParameter(3, "AllowTextWrap", true);
            __builder.AddComponentParameter(4, "AllowResizing", true);
            __builder.AddComponentParameter(5, "AllowPaging", true);
            __builder.AddComponentParameter(6, "ShowColumnChooser", true);
            __builder.AddComponentParameter(7, "AllowSorting", true);
            // Toolbar accepts an object. This one-item string array adds only the built-in column
            // chooser button, which works together with ShowColumnChooser above.
            __builder.AddComponentParameter(8, "Toolbar", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new string[] {
                "ColumnChooser"}));
            // Mobile adaptive mode together with vertical row rendering lays each record out as
            // stacked label and value pairs on small screens instead of a wide horizontal row.
            __builder.AddComponentParameter(9, "EnableAdaptiveUI", true);
            __builder.AddComponentParameter(10, "AdaptiveUIMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.AdaptiveMode>(Syncfusion.Blazor.Grids.AdaptiveMode.Mobile));
            __builder.AddComponentParameter(11, "RowRenderingMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.RowDirection>(Syncfusion.Blazor.Grids.RowDirection.Vertical));
            __builder.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                // CustomAdaptor mode makes the data manager ask its child adaptor component for
                // data on paging and sorting, instead of holding the rows itself.
                __builder2.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(13);
                __builder2.AddComponentParameter(14, "Adaptor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Adaptors>(Syncfusion.Blazor.Adaptors.CustomAdaptor));
                __builder2.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                    // The adaptor is given the same row type as the grid, so the records it
                    // returns can be shown by the column templates without conversion.
                    __builder3.OpenComponent<GaldaTra.Common.Components.SyncfusionAdaptors.CustomAdapterV2<GaldaTra.Common.ViewModels.Reports.SalesStockReportView>>(16);
                    // ReportParameters is passed as a plain object and Url as a string. Component
                    // parameters are supplied again on each render, so assigning new values in the
                    // base class and then re-rendering hands those values to the adaptor.
                    __builder3.AddComponentParameter(17, "ObjectPatameter", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(this.ReportParameters));
                    __builder3.AddComponentParameter(18, "URl", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Url));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(19, "\n\n        ");
                // Two separate GridAggregate blocks each define one summary row. One sums
                // NetAmount and the other sums TaxAmount.
                __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridAggregates>(20);
                __builder2.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridAggregate>(22);
                    __builder3.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumns>(24);
                        __builder4.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumn>(26);
                            // The Field name comes from nameof, so renaming NetAmount on the view
                            // model keeps this aggregate bound. The ColumnName places the summary
                            // under the column whose header uses the same translated text.
                            __builder5.AddComponentParameter(27, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.NetAmount)));
                            __builder5.AddComponentParameter(28, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(Syncfusion.Blazor.Grids.AggregateType.Sum));
                            __builder5.AddComponentParameter(29, "ColumnName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Net Amount")));
                            // This sum is drawn in the group footer template. The context is read
                            // as an AggregateTemplateContext.
                            __builder5.AddAttribute(30, "GroupFooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                                __builder6.OpenElement(31, "span");
                                __builder6.AddAttribute(32, "b-o0rxdujt21");
                                // The aggregate's Sum is parsed to a double and formatted again
                                // with the N format and the company's decimal places. For example,
                                // a Sum of 1234.5 with DecimalPlaces 2 renders as 1,234.50 under
                                // an en-US culture, and as 1,234.500 when ActiveCompany is null
                                // and three places are used.
                                __builder6.AddContent(33, double.Parse((context as Syncfusion.Blazor.Grids.AggregateTemplateContext ?? new Syncfusion.Blazor.Grids.AggregateTemplateContext()).Sum).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder6.CloseElement();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(34, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridAggregate>(35);
                    __builder3.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumns>(37);
                        __builder4.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridAggregateColumn>(39);
                            // The tax total is bound by nameof(SalesStockReportView.TaxAmount) and
                            // summed the same way as the net amount.
                            __builder5.AddComponentParameter(40, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.TaxAmount)));
                            __builder5.AddComponentParameter(41, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(Syncfusion.Blazor.Grids.AggregateType.Sum));
                            __builder5.AddComponentParameter(42, "ColumnName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Tax")));
                            // Unlike the net amount aggregate, this sum is drawn in the group
                            // caption template rather than the group footer.
                            __builder5.AddAttribute(43, "GroupCaptionTemplate", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                                __builder6.OpenElement(44, "span");
                                __builder6.AddAttribute(45, "b-o0rxdujt21");
                                // The formatting matches the net amount aggregate, so both totals
                                // show the same number of decimal places.
                                __builder6.AddContent(46, double.Parse((context as Syncfusion.Blazor.Grids.AggregateTemplateContext ?? new Syncfusion.Blazor.Grids.AggregateTemplateContext()).Sum).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder6.CloseElement();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(47, "\n\n        ");
                // Column order here is the display order. The two blocks that depend on FilterType
                // insert columns in the middle of the row, one after Quantity and two after Net
                // Amount.
                __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(48);
                __builder2.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(50);
                    // The image column has no Field, so its cell comes only from the template. Its
                    // fixed 70px width, with resizing turned off, leaves room for the 40px
                    // thumbnail.
                    __builder3.AddComponentParameter(51, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Image")));
                    __builder3.AddComponentParameter(52, "Width", "70px");
                    __builder3.AddComponentParameter(53, "AllowResizing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder3.AddAttribute(54, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                        // If the row context is not a SalesStockReportView, the cell is left empty
                        // instead of throwing.
                        var item = context as SalesStockReportView;

                        if (item != null)
                        {
                            __builder4.OpenElement(55, "img");
                            // The URL is built by plain concatenation. ApiAddress must therefore
                            // end with a separator before api, the row's Barcode goes in as a path
                            // segment as it is, and SubDomainUrl is appended directly after Image
                            // with nothing added between them.
                            __builder4.AddAttribute(56, "src", $"{ApiAddress}api/PosProducts/{item.Barcode}/Image{SubDomainUrl}");
                            __builder4.AddAttribute(57, "alt", "Image");
                            __builder4.AddAttribute(58, "width", "40");
                            __builder4.AddAttribute(59, "b-o0rxdujt21");
                            __builder4.CloseElement();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(60, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(61);
                    // Barcode, SKU, Name, Unit and Quantity are plain bound columns with no
                    // template. The grid shows their values as they arrive and sorts them by field
                    // name.
                    __builder3.AddComponentParameter(62, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.Barcode)));
                    __builder3.AddComponentParameter(63, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Barcode")));
                    __builder3.AddComponentParameter(64, "Width", "130px");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(65, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(66);
                    __builder3.AddComponentParameter(67, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.SKU)));
                    __builder3.AddComponentParameter(68, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("SKU")));
                    __builder3.AddComponentParameter(69, "Width", "150px");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(70, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(71);
                    __builder3.AddComponentParameter(72, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.ProductName)));
                    __builder3.AddComponentParameter(73, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Name")));
                    __builder3.AddComponentParameter(74, "Width", "180px");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(75, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(76);
                    __builder3.AddComponentParameter(77, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.UnitName)));
                    __builder3.AddComponentParameter(78, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Unit")));
                    __builder3.AddComponentParameter(79, "Width", "130px");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(80, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(81);
                    __builder3.AddComponentParameter(82, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.Qty)));
                    __builder3.AddComponentParameter(83, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Quantity")));
                    __builder3.AddComponentParameter(84, "Width", "100px");
                    __builder3.CloseComponent();
                    // The COGS column exists only when the report is filtered to sales documents.
                    // For any other FilterType, the column is not in the tree at all.
                    if (this.FilterType == Documents.Sales)
                    {
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(85);
                        // The nameof expression yields only the string AvgCost. The grid resolves
                        // that name against the row objects, so the name on StockReportView has to
                        // match a property on the grid's rows.
                        __builder3.AddComponentParameter(86, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(StockReportView.AvgCost)));
                        __builder3.AddComponentParameter(87, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("COGS")));
                        __builder3.AddAttribute(88, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            // The cell is drawn only when the row context is a StockReportView. A
                            // null AvgCost is shown as zero, for example 0.000 with the default
                            // three places.
                            var item = context as StockReportView;
                            if (item != null)
                            {
                                var value = item.AvgCost ?? 0;
                                __builder4.OpenElement(89, "span");
                                __builder4.AddAttribute(90, "b-o0rxdujt21");
                                __builder4.AddContent(91, value.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    // Gross Amount has no Field. Its value comes only from the template, so the
                    // grid has no field name to sort this column by.
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(92);
                    __builder3.AddComponentParameter(93, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Gross Amount")));
                    __builder3.AddAttribute(94, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                        var item = context as SalesStockReportView;
                        if (item != null)
                        {
                            // PriceTaxinclusive is formatted directly with no null fallback,
                            // unlike the nullable amounts in the other columns.
                            var value = item.PriceTaxinclusive;
                            __builder4.OpenElement(95, "span");
                            __builder4.AddAttribute(96, "b-o0rxdujt21");
                            __builder4.AddContent(97, value.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(98, "\n\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(99);
                    __builder3.AddComponentParameter(100, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.DiscountAmount)));
                    __builder3.AddComponentParameter(101, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Discount")));
                    // This template has no null check on the row. A missing row or a null
                    // DiscountAmount both fall through to zero, so the cell always shows a
                    // formatted number.
                    __builder3.AddAttribute(102, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                        var item = context as SalesStockReportView;

                        __builder4.OpenElement(103, "span");
                        __builder4.AddAttribute(104, "b-o0rxdujt21");
                        __builder4.AddContent(105, (item?.DiscountAmount ?? 0).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(106, "\n\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(107);
                    __builder3.AddComponentParameter(108, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Subtotal")));
                    __builder3.AddAttribute(109, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                        var item = context as SalesStockReportView;
                        if (item != null)
                        {
                            // Subtotal is the tax-inclusive price minus the discount, with a null
                            // discount treated as zero. For example, a price of 115 and a discount
                            // of 15 give 100, shown as 100.000 with the default three places.
                            var value = item.PriceTaxinclusive - (item.DiscountAmount ?? 0);
                            __builder4.OpenElement(110, "span");
                            __builder4.AddAttribute(111, "b-o0rxdujt21");
                            __builder4.AddContent(112, value.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(113, "\n\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(114);
                    __builder3.AddComponentParameter(115, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.TaxAmount)));
                    __builder3.AddComponentParameter(116, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Tax")));
                    __builder3.AddAttribute(117, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                        var item = context as SalesStockReportView;
                        if (item != null)
                        {
                            // A null TaxAmount is shown as zero rather than as an empty cell,
                            // which keeps the column numeric.
                            var value = item.TaxAmount ?? 0;
                            __builder4.OpenElement(118, "span");
                            __builder4.AddAttribute(119, "b-o0rxdujt21");
                            __builder4.AddContent(120, value.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(121, "\n\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(122);
                    __builder3.AddComponentParameter(123, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(SalesStockReportView.NetAmount)));
                    __builder3.AddComponentParameter(124, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Net Amount")));
                    __builder3.AddAttribute(125, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                        var item = context as SalesStockReportView;
                        if (item != null)
                        {
                            // NetAmount is displayed as stored, with null shown as zero. It is not
                            // derived from the other columns here.
                            var value = item.NetAmount ?? 0;
                            __builder4.OpenElement(126, "span");
                            __builder4.AddAttribute(127, "b-o0rxdujt21");
                            __builder4.AddContent(128, value.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    // Profit and Profit % appear only for sales documents. Both come after Net
                    // Amount in the column order.
                    if (this.FilterType == Documents.Sales)
                    {
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(129);
                        __builder3.AddComponentParameter(130, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Profit")));
                        __builder3.AddAttribute(131, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var item = context as SalesStockReportView;
                            if (item != null)
                            {
                                // Profit is the subtotal minus AvgCost, with both nullable parts
                                // treated as zero. For example, a price of 115, a discount of 15
                                // and an AvgCost of 60 give 40, shown as 40.000.
                                var value = (item.PriceTaxinclusive - (item.DiscountAmount ?? 0)) - (item.AvgCost ?? 0);
                                __builder4.OpenElement(132, "span");
                                __builder4.AddAttribute(133, "b-o0rxdujt21");
                                __builder4.AddContent(134, value.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(135);
                        __builder3.AddComponentParameter(136, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Profit %")));
                        __builder3.AddAttribute(137, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var pr = context as SalesStockReportView;
                            if (pr != null)
                            {
                                // The lifted comparison is false when AvgCost is null, so a null,
                                // zero or negative cost goes to the N/A branch. This prevents
                                // dividing by zero below.
                                if (pr.AvgCost > 0)
                                {
                                    // The percentage is taken against cost, not against price.
                                    // Using the same row as before, (100 - 60) / 60 * 100 gives
                                    // 66.667, which renders as 66.667 % with three decimal places.
                                    var profitpercentage = ((pr.PriceTaxinclusive - (pr.DiscountAmount ?? 0)) - (double)pr.AvgCost) / (double)pr.AvgCost * 100;
                                    __builder4.OpenElement(138, "span");
                                    __builder4.AddAttribute(139, "b-o0rxdujt21");
                                    __builder4.AddContent(140, profitpercentage.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                    __builder4.AddContent(141, " %");
                                    __builder4.CloseElement();
                                }
                                else
                                {
                                    // N/A is written as fixed markup, so rows that have no usable
                                    // cost still show a visible value in the column.
                                    __builder4.AddMarkupContent(142, "<span b-o0rxdujt21>N/A</span>");
                                }
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(143, "\n\n        ");
                // The pager shows five numbered page buttons at a time and starts with 20 rows per
                // page. Because 20 is one of the listed size options, the page size dropdown
                // starts on a matching entry.
                __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridPageSettings>(144);
                __builder2.AddComponentParameter(145, "PageCount", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
                __builder2.AddComponentParameter(146, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20));
                // The page size options are given as strings in an object-typed parameter. Each
                // entry becomes one choice in the dropdown.
                __builder2.AddComponentParameter(147, "PageSizes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new string[] {
                "5",
                "10",
                "20",
                "50"}));
                __builder2.CloseComponent();
            }
            ));
            // After the grid renders, its instance is stored in the inherited Grid member so that
            // base class code can call into it. Grid does not refer to this instance until this
            // capture has run.
            __builder.AddComponentReferenceCapture(148, (__value) => {
            // The captured value arrives as object and is cast to the same generic SfGrid type
            // opened above. The row type here must stay in step with that declaration.
            Grid = (Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.SalesStockReportView>)__value;
        }
            );
            __builder.CloseComponent();
            }
        }
    }
}
