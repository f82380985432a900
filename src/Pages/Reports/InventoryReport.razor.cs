/*
 * Renders the back-office inventory report page at /BO/InventoryReport by building the Blazor
 * render tree in C# rather than from Razor markup. BuildRenderTree places a spinner, a
 * permission-wrapped report section and a product history component. The report section holds a
 * header with print and Excel export, a server-paged Syncfusion grid and a side panel of filters.
 * Every filter input writes into the inherited ReportParameters object, and that same object and
 * ReportUrl are passed to the print component, the export component and the grid's data adaptor,
 * so all three query with the current filters. Grid and ProductHistoryModal are filled by
 * reference capture after rendering, and export reads Grid through a delegate when it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System.ComponentModel.DataAnnotations;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Components.ReportComponents.FilterComponents;
using GaldaTra.Common.Components.SearchBoxes;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Pages.Reports;

/// <summary>
/// Only authenticated users can reach the page. The route fixes its address, and MainLayout wraps
/// it.
/// </summary>
[Authorize]
[Route("/BO/InventoryReport")]
[Layout(typeof(MainLayout))]
public class InventoryReport : InventoryReportBase
{
    /// <summary>
    /// Relative endpoint shared by PrintReport, ExcelExport and the grid's CustomAdapterV2.
    /// Changing it moves all three to the new endpoint together.
    /// </summary>
    private const string ReportUrl = "api/InventoryReports/InventoryReportV2";

    /// <summary>
    /// Sequence numbers are literal constants, so each source position keeps the same number on
    /// every render, and Blazor's diff matches old and new frames by them. The jump from 6 to 239
    /// leaves 7–238 for the report, grid and filter fragments. A new frame needs its own unused
    /// constant, not a computed or reused one.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The spinner is bound both ways: SpinnerVisible feeds ShowSpinner, and ShowSpinnerChanged
        // writes the child's new value back into SpinnerVisible.
        builder.OpenComponent<SpinnerDialogBox>(0);
        builder.AddComponentParameter(1, "ShowSpinner", SpinnerVisible);
        builder.AddComponentParameter(2, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => SpinnerVisible = value));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");

        // The child content is a fragment that receives a string dictionary. Here the dictionary
        // is ignored and the fragment renders RenderReport, so what appears depends on when Perm
        // invokes it for screen code PCBIS.
        builder.OpenComponent<Perm>(4);
        builder.AddComponentParameter(5, "ScreenCode", "PCBIS");
        builder.AddAttribute(6, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content => RenderReport(content)));
        builder.CloseComponent();
        builder.AddMarkupContent(239, "\n\n");

        // The history component sits outside Perm and outside the Render check. Its reference,
        // ProductHistoryModal, is therefore captured after the first render whatever the
        // permission or Render state.
        builder.OpenComponent<ProductHistoryComponentV2<ProductForSearch>>(240);
        builder.AddComponentReferenceCapture(241, value => ProductHistoryModal = (ProductHistoryComponentV2<ProductForSearch>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits the header, the grid column and the filter panel. When the inherited Render flag is
    /// false it emits nothing, leaving only the spinner and the history component on the page.
    /// </summary>
    private void RenderReport(RenderTreeBuilder builder)
    {
        if (!Render)
        {
            return;
        }

        builder.OpenComponent<ReportHeader>(7);
        builder.AddComponentParameter(8, "Title", Translate("Inventory Report"));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
        {
            // PrintReport and ExcelExport get the same ReportParameters instance and URL as the
            // grid adaptor, so print and export use whatever filters are set when they run.
            header.OpenComponent<PrintReport>(10);
            header.AddComponentParameter(11, "ObjectPatameter", (object)ReportParameters);
            header.AddComponentParameter(12, "URL", ReportUrl);
            header.CloseComponent();
            header.AddMarkupContent(13, "\n");
            header.OpenComponent<ExcelExport<InventoryReportView>>(14);
            header.AddComponentParameter(15, "URL", ReportUrl);
            header.AddComponentParameter(16, "ObjectPatameter", (object)ReportParameters);
            header.AddComponentParameter(17, "FileName", "InventoryReport");
            // Passed as a delegate so the export reads the Grid field when invoked. Grid is still
            // null during the first render, because the reference capture assigns it only
            // afterwards.
            header.AddComponentParameter(18, "GetGrid", new Func<SfGrid<InventoryReportView>>(() => Grid));
            header.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\n");

        // The row holds the grid column and then the SidePanel. The column is full width below the
        // lg breakpoint and 10 of 12 columns from lg up, and its flex order changes from 2 to 1 at
        // that breakpoint.
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "row p-3");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "col-12 col-lg-10 order-2 order-lg-1");
        if (Render)
        {
            RenderGrid(builder);
        }
        builder.CloseElement();
        builder.AddMarkupContent(164, "\n\n");

        builder.OpenComponent<SidePanel>(165);
        builder.AddAttribute(166, "ChildContent", (RenderFragment)RenderFilters);
        builder.CloseComponent();
        // Closes the row div, so the SidePanel stays inside the same row as the grid column.
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the SfGrid with sorting, resizing, paging, column chooser and Excel export enabled.
    /// Long cell text is clipped with an ellipsis and shown in full in a tooltip.
    /// </summary>
    private void RenderGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<InventoryReportView>>(24);
        builder.AddComponentParameter(25, "Width", "auto");
        builder.AddComponentParameter(26, "EnableAltRow", true);
        builder.AddComponentParameter(27, "AllowSorting", true);
        builder.AddComponentParameter(28, "AllowResizing", true);
        builder.AddComponentParameter(29, "AllowPaging", true);
        builder.AddComponentParameter(30, "ShowColumnChooser", true);
        // The column chooser is the only toolbar item. It is how users reveal columns that start
        // hidden, such as Reference and Date.
        builder.AddComponentParameter(31, "Toolbar", (object)new string[] { "ColumnChooser" });
        builder.AddComponentParameter(32, "AllowExcelExport", true);
        builder.AddComponentParameter(33, "ClipMode", ClipMode.EllipsisWithTooltip);
        builder.AddAttribute(34, "ChildContent", (RenderFragment)(grid =>
        {
            // Rows are not bound from an in-memory collection. SfDataManager with CustomAdaptor
            // routes each data request, such as page changes or sorting, to the nested
            // CustomAdapterV2, which receives the report parameters and the URL through its URl
            // parameter.
            grid.OpenComponent<SfDataManager>(35);
            grid.AddComponentParameter(36, "Adaptor", Syncfusion.Blazor.Adaptors.CustomAdaptor);
            grid.AddAttribute(37, "ChildContent", (RenderFragment)(dataManager =>
            {
                dataManager.OpenComponent<CustomAdapterV2<InventoryReportView>>(38);
                dataManager.AddComponentParameter(39, "ObjectPatameter", (object)ReportParameters);
                dataManager.AddComponentParameter(40, "URl", ReportUrl);
                dataManager.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(41, "\n");

            grid.OpenComponent<GridPageSettings>(42);
            // Starts at 20 rows per page and offers 5, 10, 20 and 50. PageCount 5 limits the pager
            // to five page numbers at a time.
            grid.AddComponentParameter(43, "PageCount", 5);
            grid.AddComponentParameter(44, "PageSize", 20);
            grid.AddComponentParameter(45, "PageSizes", (object)new string[] { "5", "10", "20", "50" });
            grid.CloseComponent();
            grid.AddMarkupContent(46, "\n");

            grid.OpenComponent<GridColumns>(47);
            grid.AddAttribute(48, "ChildContent", (RenderFragment)RenderColumns);
            grid.CloseComponent();
        }));
        // Runs after the grid renders. Until then Grid is null.
        builder.AddComponentReferenceCapture(163, value => Grid = (SfGrid<InventoryReportView>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Declares the columns in display order. Each Field has to match an InventoryReportView
    /// property name for values and sort requests to line up, and each header text goes through
    /// Translate.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(49);
        columns.AddComponentParameter(50, "MinWidth", "150px");
        columns.AddComponentParameter(51, "Field", "Category");
        columns.AddComponentParameter(52, "HeaderText", Translate("Category"));
        columns.AddComponentParameter(53, "Width", "110px");
        columns.CloseComponent();
        columns.AddMarkupContent(54, "\n");

        columns.OpenComponent<GridColumn>(55);
        columns.AddComponentParameter(56, "MinWidth", "130px");
        columns.AddComponentParameter(57, "Field", "SKU");
        columns.AddComponentParameter(58, "HeaderText", Translate("SKU"));
        columns.AddComponentParameter(59, "Width", "120px");
        columns.CloseComponent();
        columns.AddMarkupContent(60, "\n");

        columns.OpenComponent<GridColumn>(61);
        columns.AddComponentParameter(62, "MinWidth", "230px");
        columns.AddComponentParameter(63, "Field", "ProductName");
        columns.AddComponentParameter(64, "HeaderText", Translate("Product"));
        columns.AddComponentParameter(65, "Width", "200px");
        columns.CloseComponent();
        columns.AddMarkupContent(66, "\n");

        columns.OpenComponent<GridColumn>(67);
        columns.AddComponentParameter(68, "MinWidth", "100px");
        columns.AddComponentParameter(69, "Field", "Unit");
        columns.AddComponentParameter(70, "HeaderText", Translate("Unit"));
        columns.AddComponentParameter(71, "Width", "80px");
        columns.CloseComponent();
        columns.AddMarkupContent(72, "\n");

        // Stock is a stacked header with no Field of its own, and Opening, In, Out and Closing sit
        // beneath it. All four are left out of the column chooser, so they cannot be hidden one by
        // one.
        columns.OpenComponent<GridColumn>(73);
        columns.AddComponentParameter(74, "MinWidth", "360px");
        columns.AddComponentParameter(75, "HeaderText", Translate("Stock"));
        columns.AddComponentParameter(76, "TextAlign", TextAlign.Justify);
        columns.AddAttribute(77, "ChildContent", (RenderFragment)(stock =>
        {
            stock.OpenComponent<GridColumns>(78);
            stock.AddAttribute(79, "ChildContent", (RenderFragment)(stockColumns =>
            {
                stockColumns.OpenComponent<GridColumn>(80);
                stockColumns.AddComponentParameter(81, "MinWidth", "90px");
                stockColumns.AddComponentParameter(82, "Field", "Opening");
                stockColumns.AddComponentParameter(83, "HeaderText", Translate("Opening"));
                stockColumns.AddComponentParameter(84, "ShowInColumnChooser", false);
                stockColumns.AddComponentParameter(85, "Width", "90px");
                stockColumns.CloseComponent();
                stockColumns.AddMarkupContent(86, "\n");

                stockColumns.OpenComponent<GridColumn>(87);
                stockColumns.AddComponentParameter(88, "MinWidth", "90px");
                stockColumns.AddComponentParameter(89, "Field", "In");
                stockColumns.AddComponentParameter(90, "HeaderText", Translate("In"));
                stockColumns.AddComponentParameter(91, "ShowInColumnChooser", false);
                stockColumns.AddComponentParameter(92, "Width", "90px");
                stockColumns.CloseComponent();
                stockColumns.AddMarkupContent(93, "\n");

                stockColumns.OpenComponent<GridColumn>(94);
                stockColumns.AddComponentParameter(95, "MinWidth", "90px");
                stockColumns.AddComponentParameter(96, "Field", "Out");
                stockColumns.AddComponentParameter(97, "HeaderText", Translate("Out"));
                stockColumns.AddComponentParameter(98, "ShowInColumnChooser", false);
                stockColumns.AddComponentParameter(99, "Width", "90px");
                stockColumns.CloseComponent();
                stockColumns.AddMarkupContent(100, "\n");

                stockColumns.OpenComponent<GridColumn>(101);
                stockColumns.AddComponentParameter(102, "MinWidth", "90px");
                stockColumns.AddComponentParameter(103, "Field", "Closing");
                stockColumns.AddComponentParameter(104, "HeaderText", Translate("Closing"));
                stockColumns.AddComponentParameter(105, "ShowInColumnChooser", false);
                stockColumns.AddComponentParameter(106, "Width", "90px");
                stockColumns.CloseComponent();
            }));
            stock.CloseComponent();
        }));
        columns.CloseComponent();
        columns.AddMarkupContent(107, "\n");

        columns.OpenComponent<GridColumn>(108);
        columns.AddComponentParameter(109, "MinWidth", "90px");
        columns.AddComponentParameter(110, "Field", "UnitCost");
        columns.AddComponentParameter(111, "HeaderText", Translate("Cost"));
        columns.AddComponentParameter(112, "Width", "90px");
        // The template replaces the default cell text. context arrives as object, and the as cast
        // yields null for any other type. When item is null, the null-conditional skips the whole
        // chain, including the item.CurrencyFormat argument, so only the space renders. Example:
        // UnitCost 12.5, CurrencyFormat N2 and CurrencyName USD give 12.50 USD in a culture with a
        // dot decimal separator.
        columns.AddAttribute(113, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = context as InventoryReportView;
            cell.OpenElement(114, "span");
            cell.AddContent(115, item?.UnitCost.ToString(item.CurrencyFormat));
            cell.AddContent(116, " ");
            cell.AddContent(117, item?.CurrencyName);
            cell.CloseElement();
        }));
        columns.CloseComponent();
        columns.AddMarkupContent(118, "\n");

        columns.OpenComponent<GridColumn>(119);
        columns.AddComponentParameter(120, "MinWidth", "100px");
        columns.AddComponentParameter(121, "Field", "TotalCost");
        columns.AddComponentParameter(122, "HeaderText", Translate("Total Cost"));
        columns.AddComponentParameter(123, "Width", "100px");
        // Same layout and null handling as Cost, but for TotalCost. Field stays set, so sort
        // requests still name TotalCost, not the formatted text.
        columns.AddAttribute(124, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = context as InventoryReportView;
            cell.OpenElement(125, "span");
            cell.AddContent(126, item?.TotalCost.ToString(item.CurrencyFormat));
            cell.AddContent(127, " ");
            cell.AddContent(128, item?.CurrencyName);
            cell.CloseElement();
        }));
        columns.CloseComponent();
        columns.AddMarkupContent(129, "\n");

        columns.OpenComponent<GridColumn>(130);
        columns.AddComponentParameter(131, "MinWidth", "90px");
        columns.AddComponentParameter(132, "Field", "Reference");
        columns.AddComponentParameter(133, "HeaderText", Translate("Reference"));
        // Hidden at first but still listed in the column chooser, so users can show it. The Date
        // column below behaves the same way.
        columns.AddComponentParameter(134, "Visible", false);
        columns.CloseComponent();
        columns.AddMarkupContent(135, "\n");

        columns.OpenComponent<GridColumn>(136);
        columns.AddComponentParameter(137, "MinWidth", "90px");
        columns.AddComponentParameter(138, "Field", "SupplierName");
        columns.AddComponentParameter(139, "HeaderText", Translate("Supplier"));
        columns.AddComponentParameter(140, "Width", "150px");
        columns.CloseComponent();
        columns.AddMarkupContent(141, "\n");

        columns.OpenComponent<GridColumn>(142);
        columns.AddComponentParameter(143, "MinWidth", "90px");
        columns.AddComponentParameter(144, "Field", "TransactionDate");
        columns.AddComponentParameter(145, "HeaderText", Translate("Date"));
        columns.AddComponentParameter(146, "Visible", false);
        columns.CloseComponent();
        columns.AddMarkupContent(147, "\n");

        columns.OpenComponent<GridColumn>(148);
        columns.AddComponentParameter(149, "MinWidth", "90px");
        columns.AddComponentParameter(150, "Field", "LocationName");
        columns.AddComponentParameter(151, "HeaderText", Translate("Location"));
        columns.AddComponentParameter(152, "Width", "160px");
        columns.CloseComponent();
        columns.AddMarkupContent(153, "\n");

        // Action column with no Field. AutoFit sizes it to the button, and it is excluded from
        // editing and from the column chooser.
        columns.OpenComponent<GridColumn>(154);
        columns.AddComponentParameter(155, "AutoFit", true);
        columns.AddComponentParameter(156, "AllowEditing", false);
        columns.AddComponentParameter(157, "ShowInColumnChooser", false);
        columns.AddAttribute(158, "Template", (RenderFragment<object>)(context => cell =>
        {
            var detail = context as InventoryReportView;
            cell.OpenComponent<SfButton>(159);
            // The lambda captures this row's detail. If the context is not an InventoryReportView,
            // ProductId 0 is passed to the inherited ShowProductHistory.
            cell.AddComponentParameter(160, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowProductHistory(detail?.ProductId ?? 0)));
            cell.AddComponentParameter(161, "IconCss", "fa-solid fa-clock-rotate-left");
            cell.AddComponentParameter(162, "CssClass", "e-outline");
            cell.CloseComponent();
        }));
        columns.CloseComponent();
    }

    /// <summary>
    /// Each control binds two ways to a ReportParameters property through a value parameter and its
    /// Changed callback, so edits only change that shared object. The grid, print and export pick
    /// up the new values through their reference to it, and Filter is the only button on the panel.
    /// Headings come from PDictionary via GetValueOrDefault, unlike the grid headers, which use
    /// Translate.
    /// </summary>
    private void RenderFilters(RenderTreeBuilder filters)
    {
        filters.OpenComponent<InputField>(167);
        filters.AddComponentParameter(168, "Title", DictionaryExtension.GetValueOrDefault(PDictionary, "Search by"));
        filters.AddAttribute(169, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<SfTextBox>(170);
            field.AddComponentParameter(171, "Placeholder", DictionaryExtension.GetValueOrDefault(PDictionary, "barcode, SKU, Supplier Code"));
            field.AddComponentParameter(172, "Value", ReportParameters.SKU);
            field.AddComponentParameter(173, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ReportParameters.SKU = value));
            // ValueExpression tells SfTextBox which property it edits, as @bind-Value would
            // generate. StartDateExpression and EndDateExpression below do the same for the date
            // range.
            field.AddComponentParameter(174, "ValueExpression", (Expression<Func<string>>)(() => ReportParameters.SKU));
            field.CloseComponent();
        }));
        filters.CloseComponent();
        filters.AddMarkupContent(175, "\n");

        filters.OpenComponent<InputField>(176);
        filters.AddComponentParameter(177, "Title", DictionaryExtension.GetValueOrDefault(PDictionary, "Tag"));
        filters.AddAttribute(178, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<TagMultiSelection>(179);
            // Tag ids and their display texts are kept as two separate lists in ReportParameters,
            // each updated by its own Changed callback. LocationMultiSelection below follows the
            // same pattern with short ids.
            field.AddComponentParameter(180, "Tags", ReportParameters.TagsId);
            field.AddComponentParameter(181, "TagsChanged", EventCallback.Factory.Create<List<int>>(this, value => ReportParameters.TagsId = value));
            field.AddComponentParameter(182, "TagsDisplay", ReportParameters.TagsIdDisplay);
            field.AddComponentParameter(183, "TagsDisplayChanged", EventCallback.Factory.Create<List<string>>(this, value => ReportParameters.TagsIdDisplay = value));
            field.CloseComponent();
        }));
        filters.CloseComponent();
        filters.AddMarkupContent(184, "\n");

        filters.OpenComponent<InputField>(185);
        filters.AddAttribute(186, "ChildContent", (RenderFragment)(field =>
        {
            // This field has no Title. Because Required is false, the picker may be left empty.
            // The chosen category, its parent and its name come back through three separate
            // callbacks.
            field.OpenComponent<CategorySelection>(187);
            field.AddComponentParameter(188, "Required", false);
            field.AddComponentParameter(189, "CategoryId", ReportParameters.CategoryId);
            field.AddComponentParameter(190, "CategoryIdChanged", EventCallback.Factory.Create<int>(this, value => ReportParameters.CategoryId = value));
            field.AddComponentParameter(191, "CategoryParentId", ReportParameters.ParentCategoryId);
            field.AddComponentParameter(192, "CategoryParentIdChanged", EventCallback.Factory.Create<int>(this, value => ReportParameters.ParentCategoryId = value));
            field.AddComponentParameter(193, "CategoryName", ReportParameters.CategoryDisplay);
            field.AddComponentParameter(194, "CategoryNameChanged", EventCallback.Factory.Create<string>(this, value => ReportParameters.CategoryDisplay = value));
            field.CloseComponent();
        }));
        filters.CloseComponent();
        filters.AddMarkupContent(195, "\n");

        filters.OpenComponent<InputField>(196);
        filters.AddComponentParameter(197, "Title", DictionaryExtension.GetValueOrDefault(PDictionary, "Location"));
        filters.AddAttribute(198, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<LocationMultiSelection>(199);
            field.AddComponentParameter(200, "Locations", ReportParameters.LocationsId);
            field.AddComponentParameter(201, "LocationsChanged", EventCallback.Factory.Create<List<short>>(this, value => ReportParameters.LocationsId = value));
            field.AddComponentParameter(202, "LocationsDisplay", ReportParameters.LocationsIdDisplay);
            field.AddComponentParameter(203, "LocationsDisplayChanged", EventCallback.Factory.Create<List<string>>(this, value => ReportParameters.LocationsIdDisplay = value));
            field.CloseComponent();
        }));
        filters.CloseComponent();
        filters.AddMarkupContent(204, "\n");

        filters.OpenComponent<InputField>(205);
        filters.AddComponentParameter(206, "Title", DictionaryExtension.GetValueOrDefault(PDictionary, "Supplier"));
        filters.AddAttribute(207, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<SearchSuppliers>(208);
            field.AddComponentParameter(209, "SupplierIdValue", ReportParameters.SupplierId);
            // SupplierId is a nullable int, so the picker's callback can store null as well as an
            // id.
            field.AddComponentParameter(210, "SupplierIdValueChanged", EventCallback.Factory.Create<int?>(this, value => ReportParameters.SupplierId = value));
            field.CloseComponent();
        }));
        filters.CloseComponent();
        filters.AddMarkupContent(211, "\n");

        filters.OpenComponent<InputField>(212);
        filters.AddComponentParameter(213, "Title", DictionaryExtension.GetValueOrDefault(PDictionary, "Period"));
        filters.AddAttribute(214, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<SfDateRangePicker<DateTime>>(215);
            field.AddComponentParameter(216, "Format", DateFormat);
            // Both range ends are non-nullable DateTime, so ReportParameters always holds a start
            // and an end date. DateFormat, inherited, sets only how they are shown.
            field.AddComponentParameter(217, "StartDate", ReportParameters.DateFrom);
            field.AddComponentParameter(218, "StartDateChanged", EventCallback.Factory.Create<DateTime>(this, value => ReportParameters.DateFrom = value));
            field.AddComponentParameter(219, "StartDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateFrom));
            field.AddComponentParameter(220, "EndDate", ReportParameters.DateTo);
            field.AddComponentParameter(221, "EndDateChanged", EventCallback.Factory.Create<DateTime>(this, value => ReportParameters.DateTo = value));
            field.AddComponentParameter(222, "EndDateExpression", (Expression<Func<DateTime>>)(() => ReportParameters.DateTo));
            field.CloseComponent();
        }));
        filters.CloseComponent();
        filters.AddMarkupContent(223, "\n");

        filters.OpenComponent<InputField>(224);
        filters.AddComponentParameter(225, "Title", DictionaryExtension.GetValueOrDefault(PDictionary, "Qty"));
        filters.AddAttribute(226, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<OperatorField>(227);
            // The comparison operator is stored as a byte and the quantity as a nullable int, so
            // Qty can be null while Operator always has a value.
            field.AddComponentParameter(228, "Operator", ReportParameters.Operator);
            field.AddComponentParameter(229, "OperatorChanged", EventCallback.Factory.Create<byte>(this, value => ReportParameters.Operator = value));
            field.AddComponentParameter(230, "Qty", ReportParameters.Qty);
            field.AddComponentParameter(231, "QtyChanged", EventCallback.Factory.Create<int?>(this, value => ReportParameters.Qty = value));
            field.CloseComponent();
        }));
        filters.CloseComponent();
        filters.AddMarkupContent(232, "\n");

        filters.OpenComponent<SfButton>(233);
        filters.AddComponentParameter(234, "IsPrimary", true);
        filters.AddComponentParameter(235, "class", "w-100 mt-3");
        // The inherited Filter handler is bound as a method group. The class parameter makes the
        // button full width with a top margin.
        filters.AddComponentParameter(236, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Filter));
        filters.AddAttribute(237, "ChildContent", (RenderFragment)(button =>
        {
            button.AddContent(238, DictionaryExtension.GetValueOrDefault(PDictionary, "Filter"));
        }));
        filters.CloseComponent();
    }
}
