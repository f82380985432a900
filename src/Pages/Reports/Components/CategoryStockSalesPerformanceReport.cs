/*
 * Builds by hand the render tree for a category-level sales and stock report. The left side holds
 * a Syncfusion grid of StockReportView rows, with template columns for money amounts, computed
 * Subtotal, Profit and Profit % columns, and Sum footers. The right side holds a sidebar with
 * export and print actions, filter inputs and a card of totals. The filter inputs only write into
 * ReportParameters; Filter runs only when the button is clicked. A double-click on a row goes to
 * RecordDoubleClickHandler, and a modal dialog can then show a product-level report for the chosen
 * category. Every amount is formatted with ActiveCompany's DecimalPlaces, or 3 when there is no
 * company.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.SearchBoxes;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.Reports.Componets;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Pages.Reports.Components
{
    public class CategoryStockSalesPerformanceReport : CategoryStockSalesPerformanceReportBase
    {
        /// <summary>
        /// Each integer passed to the builder marks a fixed position in this source, and Blazor's
        /// diff uses it to match frames between renders. The numbers must stay literal constants
        /// that rise in source order, so insert new positions with fresh larger numbers. Computing
        /// them or reusing one makes the diff match the wrong frames. The gaps between numbers are
        /// harmless because only their order matters.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Heading hint above the grid; the double-click it describes is wired to
            // RecordDoubleClickHandler through GridEvents further down.
            builder.OpenElement(0, "h4");
            builder.AddAttribute(1, "class", "fw-bold");
            builder.AddAttribute(2, "style", "margin: 0.8rem;");
            // The icon is raw markup marked aria-hidden, so screen readers only read the
            // translated sentence that follows it.
            builder.AddMarkupContent(4, "<i style=\"color: #2196F3\" class=\"fa-solid fa-info-circle\" aria-hidden=\"true\"></i> ");
            builder.AddContent(5, Translate("Double-click an entry to view more in-depth details."));
            builder.CloseElement();

            // Bootstrap row holding two columns: the grid column and the sidebar column.
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");

            builder.OpenElement(10, "div");
            // Below the md breakpoint the sidebar's order-1 puts the filters above the grid. From
            // md up, the grid takes 10 of 12 columns on the left and the sidebar the remaining 2
            // on the right.
            builder.AddAttribute(11, "class", "col-12 col-md-10 order-2 order-md-1");

            // The grid is bound directly to GridData. Because DataSource is set again on every
            // render, whatever GridData holds at that render is what the grid shows.
            builder.OpenComponent<SfGrid<StockReportView>>(13);
            builder.AddComponentParameter(14, "DataSource", GridData);
            builder.AddComponentParameter(15, "Height", "100%");
            builder.AddComponentParameter(16, "Width", "100%");
            builder.AddComponentParameter(17, "EnableAltRow", true);
            builder.AddComponentParameter(18, "AllowTextWrap", true);
            builder.AddComponentParameter(19, "AllowResizing", true);
            builder.AddComponentParameter(20, "ShowColumnChooser", true);
            // The toolbar carries only the column chooser button, which needs ShowColumnChooser
            // set above to do anything.
            builder.AddComponentParameter(21, "Toolbar", (object)new string[] { "ColumnChooser" });
            // On mobile-sized screens the grid switches to its adaptive layout and stacks each
            // row's cells vertically instead of in one wide line.
            builder.AddComponentParameter(22, "EnableAdaptiveUI", true);
            builder.AddComponentParameter(23, "AdaptiveUIMode", AdaptiveMode.Mobile);
            builder.AddComponentParameter(24, "RowRenderingMode", RowDirection.Vertical);
            // The grid's child content has three parts in this order: event bindings, the column
            // definitions and the footer aggregates.
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(gridContent =>
            {
                // OnRecordDoubleClick hands the double-clicked row's event args to
                // RecordDoubleClickHandler; EventCallback is created on this component so it
                // re-renders after the handler.
                gridContent.OpenComponent<GridEvents<StockReportView>>(26);
                gridContent.AddComponentParameter(27, "OnRecordDoubleClick",
                    EventCallback.Factory.Create<RecordDoubleClickEventArgs<StockReportView>>(this, RecordDoubleClickHandler));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(29);
                gridContent.AddAttribute(30, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(31);
                    columns.AddComponentParameter(32, "HeaderText", Translate("Image"));
                    columns.AddComponentParameter(33, "Width", "70px");
                    columns.AddComponentParameter(34, "AllowResizing", false);
                    // Templates receive the row as object, so each one casts it back to
                    // StockReportView. If the cast fails, this column renders an empty cell.
                    columns.AddAttribute(35, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        if (item != null)
                        {
                            cell.OpenElement(36, "img");
                            // ApiAddress is concatenated directly in front of "api/", so it has to
                            // end with a slash for the path to be well formed. SubDomainUrl is
                            // appended after the category code's image path.
                            cell.AddAttribute(37, "src", $"{ApiAddress}api/PosProducts/{item.CategoryCode}/CategoryImage{SubDomainUrl}");
                            cell.AddAttribute(38, "alt", "Image");
                            cell.AddAttribute(39, "width", "40");
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    // Code, Category Name and Quantity have no template, so the grid renders the
                    // bound field with its own default formatting.
                    columns.OpenComponent<GridColumn>(42);
                    columns.AddComponentParameter(43, "Field", "CategoryCode");
                    columns.AddComponentParameter(44, "HeaderText", Translate("Code"));
                    columns.AddComponentParameter(45, "Width", "60px");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(47);
                    columns.AddComponentParameter(48, "Field", "CategoryName");
                    columns.AddComponentParameter(49, "HeaderText", Translate("Category Name"));
                    columns.AddComponentParameter(50, "Width", "175px");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(52);
                    columns.AddComponentParameter(53, "Field", "Qty");
                    columns.AddComponentParameter(54, "HeaderText", Translate("Quantity"));
                    columns.AddComponentParameter(55, "Width", "100px");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(57);
                    columns.AddComponentParameter(58, "Field", "AvgCost");
                    columns.AddComponentParameter(59, "HeaderText", Translate("COGS"));
                    // A null AvgCost shows as zero rather than as an empty cell.
                    columns.AddAttribute(60, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        if (item != null)
                        {
                            cell.OpenElement(61, "span");
                            // "N" plus the decimal places is the standard numeric format with
                            // group separators. For example, DecimalPlaces 2 gives "N2", and
                            // 1234.5 shows as "1,234.50" under an en-US current culture.
                            cell.AddContent(63, (item.AvgCost ?? 0d).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(65);
                    columns.AddComponentParameter(66, "Field", "PriceTaxinclusive");
                    columns.AddComponentParameter(67, "HeaderText", Translate("Gross Amount"));
                    columns.AddAttribute(68, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        if (item != null)
                        {
                            cell.OpenElement(69, "span");
                            // PriceTaxinclusive is formatted with no null fallback, unlike the
                            // other amounts; it is also summed into a non-nullable total in the
                            // card below.
                            cell.AddContent(71, item.PriceTaxinclusive.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(73);
                    columns.AddComponentParameter(74, "Field", "DiscountAmount");
                    columns.AddComponentParameter(75, "HeaderText", Translate("Discount"));
                    // This template has no null check on the cast. A context that is not a
                    // StockReportView still renders a span, showing zero.
                    columns.AddAttribute(76, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        cell.OpenElement(77, "span");
                        cell.AddContent(79, (item?.DiscountAmount ?? 0d).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(81);
                    columns.AddComponentParameter(82, "Field", "Subtotal");
                    columns.AddComponentParameter(83, "HeaderText", Translate("Subtotal"));
                    columns.AddAttribute(84, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        if (item != null)
                        {
                            cell.OpenElement(85, "span");
                            // A null DiscountAmount counts as no discount, so a row with no
                            // discount shows its gross amount as the subtotal.
                            cell.AddContent(87, (item.PriceTaxinclusive - (item.DiscountAmount ?? 0d)).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(89);
                    columns.AddComponentParameter(90, "Field", "TaxAmount");
                    columns.AddComponentParameter(91, "HeaderText", Translate("Tax"));
                    // A null TaxAmount shows as zero.
                    columns.AddAttribute(92, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        if (item != null)
                        {
                            cell.OpenElement(93, "span");
                            cell.AddContent(95, (item?.TaxAmount ?? 0d).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(97);
                    columns.AddComponentParameter(98, "Field", "NetAmount");
                    columns.AddComponentParameter(99, "HeaderText", Translate("Net Amount"));
                    // A null NetAmount shows as zero.
                    columns.AddAttribute(100, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        if (item != null)
                        {
                            cell.OpenElement(101, "span");
                            cell.AddContent(103, (item?.NetAmount ?? 0d).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    // Profit has no Field, so its value exists only in this template and no footer
                    // sum is defined for it.
                    columns.OpenComponent<GridColumn>(105);
                    columns.AddComponentParameter(106, "HeaderText", Translate("Profit"));
                    columns.AddAttribute(107, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        if (item != null)
                        {
                            // Profit is the discounted gross minus AvgCost, and Qty takes no part
                            // in it. For example, gross 120, discount 20 and AvgCost 70 give 120 -
                            // 20 - 70 = 30.
                            double PurchasePrice = item.AvgCost ?? 0d;
                            cell.OpenElement(108, "span");
                            cell.AddContent(110, (((item.PriceTaxinclusive - (item.DiscountAmount ?? 0d)) - PurchasePrice)).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(112);
                    columns.AddComponentParameter(113, "HeaderText", Translate("Profit %"));
                    columns.AddAttribute(114, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        StockReportView? item = context as StockReportView;
                        if (item != null)
                        {
                            double PurchasePrice = item.AvgCost ?? 0d;
                            // Dividing by a zero cost would give an infinite or NaN double, so any
                            // AvgCost of zero or below (a null counts as 0) shows "N/A" instead.
                            if (PurchasePrice > 0)
                            {
                                // The percentage is profit over cost, a markup. For example, with
                                // the figures above, 30 / 70 * 100 = 42.857..., shown as "42.857
                                // %" with the default 3 decimals.
                                double profit = (((item.PriceTaxinclusive - (item.DiscountAmount ?? 0d)) - PurchasePrice)) / PurchasePrice * 100d;
                                cell.OpenElement(115, "span");
                                cell.AddContent(117, profit.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                cell.AddContent(118, " %");
                                cell.CloseElement();
                            }
                            else
                            {
                                cell.AddMarkupContent(119, "<span>N/A</span>");
                            }
                        }
                    }));
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();

                // Footer sums cover six fields: PriceTaxinclusive, AvgCost, NetAmount, Subtotal,
                // TaxAmount and DiscountAmount. Code, Name, Qty, Profit and Profit % have none.
                // Each footer attaches to its column by Field, so the order listed here does not
                // have to follow the column order.
                gridContent.OpenComponent<GridAggregates>(121);
                gridContent.AddAttribute(122, "ChildContent", (RenderFragment)(aggregates =>
                {
                    aggregates.OpenComponent<GridAggregate>(123);
                    aggregates.AddAttribute(124, "ChildContent", (RenderFragment)(aggregate =>
                    {
                        aggregate.OpenComponent<GridAggregateColumns>(125);
                        aggregate.AddAttribute(126, "ChildContent", (RenderFragment)(aggregateColumns =>
                        {
                            aggregateColumns.OpenComponent<GridAggregateColumn>(127);
                            aggregateColumns.AddComponentParameter(128, "Field", "PriceTaxinclusive");
                            aggregateColumns.AddComponentParameter(129, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(130, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                // The grid hands the sum over as a string, so it is parsed back to
                                // a double with the current culture and re-formatted with the
                                // company's decimal places, matching the cells. The other five
                                // footers below repeat this pattern for their own fields.
                                double totalSales = double.Parse((context as AggregateTemplateContext ?? new AggregateTemplateContext()).Sum);
                                var salesString = totalSales.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}");
                                footer.OpenElement(131, "span");
                                footer.AddContent(133, salesString);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();

                            aggregateColumns.OpenComponent<GridAggregateColumn>(135);
                            aggregateColumns.AddComponentParameter(136, "Field", "AvgCost");
                            aggregateColumns.AddComponentParameter(137, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(138, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                double totalSales = double.Parse((context as AggregateTemplateContext ?? new AggregateTemplateContext()).Sum);
                                var salesString = totalSales.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}");
                                footer.OpenElement(139, "span");
                                footer.AddContent(141, salesString);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();

                            aggregateColumns.OpenComponent<GridAggregateColumn>(143);
                            aggregateColumns.AddComponentParameter(144, "Field", "NetAmount");
                            aggregateColumns.AddComponentParameter(145, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(146, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                double totalSales = double.Parse((context as AggregateTemplateContext ?? new AggregateTemplateContext()).Sum);
                                var salesString = totalSales.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}");
                                footer.OpenElement(147, "span");
                                footer.AddContent(149, salesString);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();

                            aggregateColumns.OpenComponent<GridAggregateColumn>(151);
                            aggregateColumns.AddComponentParameter(152, "Field", "Subtotal");
                            aggregateColumns.AddComponentParameter(153, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(154, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                double totalSales = double.Parse((context as AggregateTemplateContext ?? new AggregateTemplateContext()).Sum);
                                var salesString = totalSales.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}");
                                footer.OpenElement(155, "span");
                                footer.AddContent(157, salesString);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();

                            aggregateColumns.OpenComponent<GridAggregateColumn>(159);
                            aggregateColumns.AddComponentParameter(160, "Field", "TaxAmount");
                            aggregateColumns.AddComponentParameter(161, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(162, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                double totalSales = double.Parse((context as AggregateTemplateContext ?? new AggregateTemplateContext()).Sum);
                                var salesString = totalSales.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}");
                                footer.OpenElement(163, "span");
                                footer.AddContent(165, salesString);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();

                            aggregateColumns.OpenComponent<GridAggregateColumn>(167);
                            aggregateColumns.AddComponentParameter(168, "Field", "DiscountAmount");
                            aggregateColumns.AddComponentParameter(169, "Type", AggregateType.Sum);
                            aggregateColumns.AddAttribute(170, "FooterTemplate", (RenderFragment<object>)(context => footer =>
                            {
                                double totalSales = double.Parse((context as AggregateTemplateContext ?? new AggregateTemplateContext()).Sum);
                                var salesString = totalSales.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}");
                                footer.OpenElement(171, "span");
                                footer.AddContent(173, salesString);
                                footer.CloseElement();
                            }));
                            aggregateColumns.CloseComponent();
                        }));
                        aggregate.CloseComponent();
                    }));
                    aggregates.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Blazor fills a component reference only after that component has rendered, so Grid
            // is still unset during the first render of this tree.
            builder.AddComponentReferenceCapture(174, value => Grid = (SfGrid<StockReportView>)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(176, "div");
            // Sidebar column: export and print actions first, then the filter inputs and the
            // Filter button, then the totals card.
            builder.AddAttribute(177, "class", "col-12 col-md-2 order-1 order-md-2 side-bar");

            builder.OpenElement(179, "div");
            builder.AddAttribute(180, "class", "side-bar");

            builder.OpenElement(182, "div");
            builder.AddAttribute(183, "class", "d-flex gap-3 flex-wrap justify-content-end");
            builder.AddAttribute(184, "style", "margin: 6px 0;");

            // Excel export is given the report endpoint, the current ReportParameters, an output
            // file name and a way to reach the grid.
            builder.OpenComponent<ExcelExport<StockReportView>>(186);
            builder.AddComponentParameter(187, "URL", "api/InventoryReports/CategoryWiseSalesStockReport");
            builder.AddComponentParameter(188, "ObjectPatameter", (object)ReportParameters);
            builder.AddComponentParameter(189, "FileName", "SalesSummaryReport");
            // Grid is passed as a delegate rather than a value, so the export reads the captured
            // reference when it is used. A plain value would be the unset reference from the first
            // render.
            builder.AddComponentParameter(190, "GetGrid", new Func<SfGrid<StockReportView>>(() => Grid));
            builder.CloseComponent();

            // Print uses the same endpoint, parameters and delegate pattern as the export, with
            // row selection turned off.
            builder.OpenComponent<PrintReportList<StockReportView>>(192);
            builder.AddComponentParameter(193, "ShowSelection", false);
            builder.AddComponentParameter(194, "URL", "api/InventoryReports/CategoryWiseSalesStockReport");
            builder.AddComponentParameter(195, "GetGrid", new Func<SfGrid<StockReportView>>(() => Grid));
            builder.AddComponentParameter(196, "ObjectPatameter", (object)ReportParameters);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(198, "h4");
            builder.AddContent(200, Translate("Category Code"));
            builder.AddContent(201, ":");
            builder.CloseElement();
            builder.AddContent(202, " ");
            // Value, ValueChanged and ValueExpression together are the hand-written form of a
            // two-way bind on ReportParameters.Code. Typing only updates that property; the report
            // is not reloaded here.
            builder.OpenComponent<SfTextBox>(203);
            builder.AddComponentParameter(204, "Value", ReportParameters.Code);
            builder.AddComponentParameter(205, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ReportParameters.Code = value));
            builder.AddComponentParameter(206, "ValueExpression", (Expression<Func<string>>)(() => ReportParameters.Code));
            builder.CloseComponent();

            builder.OpenElement(208, "h4");
            builder.AddContent(210, Translate("Sales Type"));
            builder.AddContent(211, ":");
            builder.CloseElement();
            builder.AddContent(212, " ");
            // The document type selector is limited to sales documents. The chosen types travel as
            // one string kept in ReportParameters.DocumentTypesListString.
            builder.OpenComponent<InventoryDocumentSelector>(213);
            builder.AddComponentParameter(214, "FilterType", Documents.Sales);
            builder.AddComponentParameter(215, "SelectedDocumentTypesString", ReportParameters.DocumentTypesListString);
            builder.AddComponentParameter(216, "SelectedDocumentTypesStringChanged",
                EventCallback.Factory.Create<string>(this, value => ReportParameters.DocumentTypesListString = value));
            builder.CloseComponent();

            builder.OpenElement(218, "h4");
            builder.AddContent(220, Translate("Period"));
            builder.AddContent(221, ":");
            builder.CloseElement();
            // The range picker's start and end are each two-way bound to DateFrom and DateTo and
            // displayed with DateFormat.
            builder.OpenComponent<SfDateRangePicker<DateTime>>(223);
            builder.AddComponentParameter(224, "Format", DateFormat);
            builder.AddComponentParameter(225, "StartDate", ReportParameters.DateFrom);
            builder.AddComponentParameter(226, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, value => ReportParameters.DateFrom = value));
            builder.AddComponentParameter(227, "StartDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateFrom));
            builder.AddComponentParameter(228, "EndDate", ReportParameters.DateTo);
            builder.AddComponentParameter(229, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, value => ReportParameters.DateTo = value));
            builder.AddComponentParameter(230, "EndDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateTo));
            builder.CloseComponent();

            // This button is the only place in this tree where Filter is called, so changes made
            // in the inputs above only take effect once it is clicked.
            builder.OpenComponent<SfButton>(232);
            builder.AddComponentParameter(233, "IsPrimary", true);
            builder.AddComponentParameter(234, "class", "w-100 mt-3");
            builder.AddComponentParameter(235, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Filter));
            builder.AddAttribute(236, "ChildContent", (RenderFragment)(buttonContent =>
            {
                buttonContent.AddContent(237, Translate("Filter"));
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // The totals card sums GridData directly rather than reading the grid's footer
            // aggregates, and it is recomputed on every render.
            builder.OpenComponent<SfCard>(239);
            builder.AddAttribute(240, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(241);
                card.AddComponentParameter(242, "Title", dictionaryService.GetDictionaryValue("Totals"));
                card.CloseComponent();

                card.OpenComponent<CardContent>(244);
                card.AddAttribute(245, "ChildContent", (RenderFragment)(cardContent =>
                {
                    var decimalPlaces = ActiveCompany?.DecimalPlaces ?? 3;
                    // The custom format pattern needs a dot only when there are decimals. For
                    // example, 3 places gives "#0.000", while 0 places gives "#0" so the pattern
                    // does not end in a bare dot.
                    string decimalPlacesString = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";

                    cardContent.OpenComponent<GridItem>(246);
                    cardContent.AddAttribute(247, "NameTemplate", (RenderFragment)(name =>
                    {
                        name.OpenElement(248, "b");
                        name.AddContent(250, Translate("Gross Amount"));
                        name.CloseElement();
                    }));
                    cardContent.AddAttribute(251, "ChildContent", (RenderFragment)(value =>
                    {
                        value.OpenComponent<SfNumericTextBox<double>>(252);
                        // GridData must be non-null whenever this renders, because the totals call
                        // Sum on it. The gross total is a plain double, which is why this box is
                        // typed double.
                        value.AddComponentParameter(253, "Value", GridData.Sum(v => v.PriceTaxinclusive));
                        value.AddComponentParameter(254, "Format", decimalPlacesString);
                        value.AddComponentParameter(255, "Decimals", (int?)decimalPlaces);
                        // Disabled boxes with no spin buttons turn the numeric inputs into
                        // read-only displays of the totals.
                        value.AddComponentParameter(256, "Enabled", false);
                        value.AddComponentParameter(257, "ShowSpinButton", false);
                        value.CloseComponent();
                    }));
                    cardContent.CloseComponent();

                    cardContent.OpenComponent<GridItem>(259);
                    cardContent.AddAttribute(260, "NameTemplate", (RenderFragment)(name =>
                    {
                        name.OpenElement(261, "b");
                        name.AddContent(263, Translate("Discount"));
                        name.CloseElement();
                    }));
                    cardContent.AddAttribute(264, "ChildContent", (RenderFragment)(value =>
                    {
                        value.OpenComponent<SfNumericTextBox<double?>>(265);
                        // Enumerable.Sum over double? skips null values and returns 0 for an empty
                        // list, so null discounts add nothing here, the same as in the grid cells.
                        value.AddComponentParameter(266, "Value", GridData.Sum(v => v.DiscountAmount));
                        value.AddComponentParameter(267, "Format", decimalPlacesString);
                        value.AddComponentParameter(268, "Decimals", (int?)decimalPlaces);
                        value.AddComponentParameter(269, "Enabled", false);
                        value.AddComponentParameter(270, "ShowSpinButton", false);
                        value.CloseComponent();
                    }));
                    cardContent.CloseComponent();

                    cardContent.OpenComponent<GridItem>(272);
                    cardContent.AddAttribute(273, "NameTemplate", (RenderFragment)(name =>
                    {
                        name.OpenElement(274, "b");
                        name.AddContent(276, Translate("Subtotal"));
                        name.CloseElement();
                    }));
                    cardContent.AddAttribute(277, "ChildContent", (RenderFragment)(value =>
                    {
                        value.OpenComponent<SfNumericTextBox<double?>>(278);
                        // A null DiscountAmount counts as no discount, so such a row adds its
                        // gross amount, as the grid cell shows it.
                        value.AddComponentParameter(279, "Value", (double?)GridData.Sum(v => v.PriceTaxinclusive - (v.DiscountAmount ?? 0)));
                        value.AddComponentParameter(280, "Format", decimalPlacesString);
                        value.AddComponentParameter(281, "Decimals", (int?)decimalPlaces);
                        value.AddComponentParameter(282, "Enabled", false);
                        value.AddComponentParameter(283, "ShowSpinButton", false);
                        value.CloseComponent();
                    }));
                    cardContent.CloseComponent();

                    cardContent.OpenComponent<GridItem>(285);
                    cardContent.AddAttribute(286, "NameTemplate", (RenderFragment)(name =>
                    {
                        name.OpenElement(287, "b");
                        name.AddContent(289, Translate("Tax"));
                        name.CloseElement();
                    }));
                    cardContent.AddAttribute(290, "ChildContent", (RenderFragment)(value =>
                    {
                        value.OpenComponent<SfNumericTextBox<double?>>(291);
                        // Tax and net totals use the same nullable Sum, so rows with a null amount
                        // contribute nothing.
                        value.AddComponentParameter(292, "Value", GridData.Sum(v => v.TaxAmount));
                        value.AddComponentParameter(293, "Format", decimalPlacesString);
                        value.AddComponentParameter(294, "Decimals", (int?)decimalPlaces);
                        value.AddComponentParameter(295, "Enabled", false);
                        value.AddComponentParameter(296, "ShowSpinButton", false);
                        value.CloseComponent();
                    }));
                    cardContent.CloseComponent();

                    cardContent.OpenComponent<GridItem>(298);
                    cardContent.AddAttribute(299, "NameTemplate", (RenderFragment)(name =>
                    {
                        name.OpenElement(300, "b");
                        name.AddContent(302, Translate("Net Amount"));
                        name.CloseElement();
                    }));
                    cardContent.AddAttribute(303, "ChildContent", (RenderFragment)(value =>
                    {
                        value.OpenComponent<SfNumericTextBox<double?>>(304);
                        value.AddComponentParameter(305, "Value", GridData.Sum(v => v.NetAmount));
                        value.AddComponentParameter(306, "Format", decimalPlacesString);
                        value.AddComponentParameter(307, "Decimals", (int?)decimalPlaces);
                        value.AddComponentParameter(308, "Enabled", false);
                        value.AddComponentParameter(309, "ShowSpinButton", false);
                        value.CloseComponent();
                    }));
                    cardContent.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // While Render is false the dialog is left out of the tree entirely, not just hidden,
            // so it and its nested report are not built at all.
            if (Render)
            {
                builder.OpenComponent<SfDialog>(310);
                builder.AddComponentParameter(311, "Width", "90%");
                builder.AddComponentParameter(312, "ShowCloseIcon", true);
                builder.AddComponentParameter(313, "IsModal", true);
                // Visible is two-way bound to ShowCategorySummary, so closing with the dialog's
                // own close icon writes false back through VisibleChanged.
                builder.AddComponentParameter(314, "Visible", ShowCategorySummary);
                builder.AddComponentParameter(315, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCategorySummary = value));
                builder.AddAttribute(316, "ChildContent", (RenderFragment)(dialog =>
                {
                    dialog.OpenComponent<DialogTemplates>(317);
                    dialog.AddAttribute(318, "Header", (RenderFragment)(header =>
                    {
                        header.AddContent(319, Translate("Category Summary"));
                        header.AddContent(320, " - ");
                        // The header appends SelectedCategoryName after the translated title.
                        header.AddContent(321, SelectedCategoryName);
                    }));
                    dialog.AddAttribute(322, "Content", (RenderFragment)(content =>
                    {
                        // The dialog body is a ProductStockPerformanceReport limited to sales
                        // documents, sharing this report's company, screen code and dictionary.
                        content.OpenComponent<ProductStockPerformanceReport>(323);
                        content.AddComponentParameter(324, "FilterType", Documents.Sales);
                        content.AddComponentParameter(325, "ActiveCompany", ActiveCompany);
                        // It receives ReportProductsParameters, a separate object from the
                        // sidebar's ReportParameters.
                        content.AddComponentParameter(326, "ReportParameters", ReportProductsParameters);
                        content.AddComponentParameter(327, "ScreenCode", ScreenCode);
                        content.AddComponentParameter(328, "PDictionary", PDictionary);
                        content.CloseComponent();
                    }));
                    dialog.CloseComponent();

                    dialog.OpenComponent<DialogButtons>(330);
                    dialog.AddAttribute(331, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<DialogButton>(332);
                        buttons.AddComponentParameter(333, "CssClass", "default-button");
                        buttons.AddComponentParameter(334, "IconCss", "fa-solid fa-times fa-solid-white");
                        buttons.AddComponentParameter(335, "IsPrimary", true);
                        buttons.AddComponentParameter(336, "Content", Translate("Close"));
                        // The Close button sets the flag directly. The resulting re-render passes
                        // Visible false to the dialog.
                        buttons.AddComponentParameter(337, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCategorySummary = false));
                        buttons.CloseComponent();
                    }));
                    dialog.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // EnableAltRow marks every other row with e-altrow, and this style block colors those
            // rows. It is a plain style element, so the rule applies to every such grid on the
            // page, not only this one.
            builder.AddMarkupContent(338, "<style>\n    .e-grid .e-altrow {\n        background-color: #f2f2f2;\n    }\n</style>");
        }
    }
}
