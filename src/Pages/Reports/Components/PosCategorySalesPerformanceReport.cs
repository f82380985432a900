/*
 * Renders a category sales report with three parts: a paged, sortable grid of per-category rows, a
 * sidebar holding a category-code filter box and a card of totals, and an optional modal that
 * embeds a product-level report. The grid binds to GridData, and the totals card sums that same
 * list, so the totals cover every loaded row rather than only the visible page. The filter box
 * writes straight into ReportParameters.Barcode, and the button runs Filter. A double-click on a
 * row goes to RecordDoubleClickHandler. Those handlers, and the state the dialog reads (Render,
 * ShowCategorySummary, SelectedCategoryName, ReportProductsParameters), come from the base class.
 * Money values are formatted with the active company's decimal places, or 3 when no company is
 * set.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using GaldaTra.Common.Pages.Reports.Componets;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Reports.Components;

/// <summary>
/// Holds only markup. The data, parameters, translation helpers and event handlers it uses are
/// inherited from PosCategorySalesPerformanceReportBase, and this type declares no fields of its
/// own.
/// </summary>
public class PosCategorySalesPerformanceReport : PosCategorySalesPerformanceReportBase
{
    /// <summary>
    /// Builds the whole view again on every render. The integer passed with each builder call is
    /// the frame's sequence number, which Blazor uses to match frames between renders. Each call
    /// site keeps its own fixed number, so reordering or reusing numbers would make the diff treat
    /// existing elements as new ones. Every Open call must be closed by its matching Close, in
    /// nesting order, or the tree is malformed.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The heading is the usage hint for the grid. Only the text passes through Translate; the
        // icon markup beside it is static.
        __builder.OpenElement(0, "h4");
        __builder.AddAttribute(1, "class", "fw-bold");
        __builder.AddAttribute(2, "style", "margin: 0.8rem;");
        __builder.AddMarkupContent(3, "<i style=\"color: #2196F3\" class=\"fa-solid fa-info-circle\" aria-hidden=\"true\"></i> ");
        __builder.AddContent(4, Translate("Double-click an entry to view more in-depth details."));
        __builder.CloseElement();
        __builder.AddMarkupContent(5, "\n\n");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "row");
        // The Bootstrap ordering classes put the sidebar first on narrow screens (order-1 against
        // order-2). From the md breakpoint up, the grid comes first and takes 10 of the 12
        // columns, and the sidebar takes the other 2.
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "col-12 col-md-10 order-2 order-md-1");
        // The grid is typed to PosCategorySalesPerformanceView and takes GridData as its
        // DataSource, so any change to that list shows on the next render. Paging, sorting and
        // resizing are all handled inside the grid component.
        __builder.OpenComponent<Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView>>(10);
        __builder.AddComponentParameter(11, "DataSource", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView>>(GridData));
        __builder.AddComponentParameter(12, "Width", "auto");
        __builder.AddComponentParameter(13, "EnableAltRow", true);
        __builder.AddComponentParameter(14, "AllowTextWrap", true);
        __builder.AddComponentParameter(15, "AllowResizing", true);
        __builder.AddComponentParameter(16, "AllowPaging", true);
        __builder.AddComponentParameter(17, "ShowColumnChooser", true);
        __builder.AddComponentParameter(18, "AllowSorting", true);
        // The column chooser is the only toolbar item. Together with ShowColumnChooser it lets
        // users hide columns. Hiding a column does not change the totals card, which computes its
        // sums separately.
        __builder.AddComponentParameter(19, "Toolbar", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new string[] { "ColumnChooser" }));
        __builder.AddComponentParameter(20, "EnableAdaptiveUI", true);
        // In adaptive mobile mode each record is laid out vertically, one field under another,
        // instead of as one wide table row.
        __builder.AddComponentParameter(21, "AdaptiveUIMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.AdaptiveMode>(AdaptiveMode.Mobile));
        __builder.AddComponentParameter(22, "RowRenderingMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.RowDirection>(RowDirection.Vertical));
        // The grid's child content holds, in order, the event hookup, the column list and the
        // paging settings.
        __builder.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridEvents<GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView>>(24);
            // Double-click is the only grid event wired up. The callback is created against this
            // component, so Blazor re-renders it after the base-class handler finishes.
            __builder2.AddComponentParameter(25, "OnRecordDoubleClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Grids.RecordDoubleClickEventArgs<GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RecordDoubleClickEventArgs<GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView>>(this, RecordDoubleClickHandler)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(26, "\n\n            ");
            __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(27);
            __builder2.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(29);
                __builder3.AddComponentParameter(30, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Image")));
                __builder3.AddComponentParameter(31, "Width", "70px");
                __builder3.AddComponentParameter(32, "AllowResizing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                // Templated columns receive the row as object. The is-pattern guard renders
                // nothing when the context is not a PosCategorySalesPerformanceView.
                __builder3.AddAttribute(33, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                {
                    if (context is GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView item)
                    {
                        __builder4.OpenElement(34, "img");
                        // The image URL is built by plain string concatenation. ApiAddress must
                        // therefore end with a slash, and SubDomainUrl is appended directly after
                        // CategoryImage with no separator. CategoryCode is inserted as is.
                        __builder4.AddAttribute(35, "src", $"{ApiAddress}api/PosProducts/{item.CategoryCode}/CategoryImage{SubDomainUrl}");
                        __builder4.AddAttribute(36, "alt", "Image");
                        __builder4.AddAttribute(37, "width", "40");
                        __builder4.CloseElement();
                    }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(38, "\n\n                ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(39);
                // Columns that set Field bind to that property by name. The string must match a
                // property of the row view, or the column has nothing to show.
                __builder3.AddComponentParameter(40, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("CategoryCode"));
                __builder3.AddComponentParameter(41, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Code")));
                __builder3.AddComponentParameter(42, "Width", "60px");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(43, "\n                ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(44);
                __builder3.AddComponentParameter(45, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("CategoryName"));
                __builder3.AddComponentParameter(46, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Category Name")));
                __builder3.AddComponentParameter(47, "Width", "175px");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(48, "\n                ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(49);
                // Quantity has no template, so it uses the grid's default display rather than the
                // company decimal formatting applied to the money columns.
                __builder3.AddComponentParameter(50, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("TotalQuantity"));
                __builder3.AddComponentParameter(51, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Quantity")));
                __builder3.AddComponentParameter(52, "Width", "100px");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(53, "\n\n                ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(54);
                // Field ties this column to Cost, while the template replaces what is shown. For
                // example, with 2 decimal places the N2 format turns 1234.5 into 1,234.50 under a
                // culture that groups with commas.
                __builder3.AddComponentParameter(55, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Cost"));
                __builder3.AddComponentParameter(56, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Sales Cost")));
                __builder3.AddAttribute(57, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                {
                    if (context is GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView item)
                    {
                        __builder4.OpenElement(58, "span");
                        __builder4.AddContent(59, item.Cost.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                        __builder4.CloseElement();
                    }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(60, "\n\n                ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(61);
                // Gross Amount sets no Field. Its value exists only in the template, computed from
                // each row.
                __builder3.AddComponentParameter(62, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Gross Amount")));
                __builder3.AddAttribute(63, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                {
                    if (context is GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView item)
                    {
                        __builder4.OpenElement(64, "span");
                        // Gross adds the discount back onto TotalAmount, so TotalAmount is treated
                        // as the after-discount figure. Amount 90 with discount 10 shows 100 at
                        // the company's decimal places.
                        __builder4.AddContent(65, (item.TotalAmount + item.TotalDiscount).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                        __builder4.CloseElement();
                    }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(66, "\n\n                ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(67);
                __builder3.AddComponentParameter(68, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("TotalDiscount"));
                __builder3.AddComponentParameter(69, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Discount")));
                __builder3.AddAttribute(70, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                {
                    // This template uses as rather than an is-pattern. A context of another type
                    // therefore still renders an empty span instead of no element at all.
                    var item = context as GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView;
                    __builder4.OpenElement(71, "span");
                    // Like the other columns, this falls back to 3 decimal places when no
                    // company is set.
                    __builder4.AddContent(72, item?.TotalDiscount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                    __builder4.CloseElement();
                }));
                __builder3.CloseComponent();
                // Subtotal and Tax columns are added only when VAT applies. Net Amount, added
                // after this block, is shown either way and still adds TotalTax.
                if (ActiveCompany?.VATApplicable ?? true)
                {
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(74);
                    __builder3.AddComponentParameter(75, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Subtotal")));
                    __builder3.AddAttribute(76, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                    {
                        if (context is GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView item)
                        {
                            __builder4.OpenElement(77, "span");
                            // Subtotal is TotalAmount itself, the figure after discount and before
                            // tax. It equals Gross Amount minus Discount: 100 - 10 = 90.
                            __builder4.AddContent(78, item.TotalAmount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }));
                    __builder3.CloseComponent();
                    __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(80);
                    __builder3.AddComponentParameter(81, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Tax")));
                    __builder3.AddAttribute(82, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                    {
                        if (context is GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView item)
                        {
                            __builder4.OpenElement(83, "span");
                            // Tax shows the row's TotalTax with the same decimal formatting as the
                            // other money columns.
                            __builder4.AddContent(84, item.TotalTax.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.CloseElement();
                        }
                    }));
                    __builder3.CloseComponent();
                }
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(86);
                __builder3.AddComponentParameter(87, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Net Amount")));
                __builder3.AddAttribute(88, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                {
                    if (context is GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView item)
                    {
                        __builder4.OpenElement(89, "span");
                        // Net adds tax on top of the subtotal. Amount 90 with tax 13.5 gives
                        // 103.5, shown with the company's decimals.
                        __builder4.AddContent(90, (item.TotalAmount + item.TotalTax).ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                        __builder4.CloseElement();
                    }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(91, "\n\n                ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(92);
                __builder3.AddComponentParameter(93, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Profit")));
                __builder3.AddAttribute(94, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                {
                    if (context is GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView item)
                    {
                        // Profit uses the after-discount, before-tax amount, so tax never counts
                        // as profit and any discount lowers it. Amount 90 and cost 80 give 10. A
                        // cost above the amount gives a negative value.
                        var profit = item.TotalAmount - item.Cost;
                        __builder4.OpenElement(95, "span");
                        __builder4.AddContent(96, profit.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                        __builder4.CloseElement();
                    }
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(97, "\n\n                ");
                __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(98);
                __builder3.AddComponentParameter(99, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Profit %")));
                __builder3.AddAttribute(100, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) =>
                {
                    if (context is GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView item)
                    {
                        var cost = item.Cost;
                        // A cost of zero or below shows N/A instead of a percentage, so the
                        // division never runs with a zero or negative divisor.
                        if (cost > 0)
                        {
                            // This margin is the Profit column measured against cost, so it
                            // leaves tax out too. For example, amount 90 and cost 80 give
                            // (90 - 80) / 80 * 100 = 12.5 %.
                            var profitPercent = ((item.TotalAmount - cost) / cost) * 100;
                            __builder4.OpenElement(101, "span");
                            __builder4.AddContent(102, profitPercent.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            // The percent sign is added as separate content after the formatted
                            // number, so the number keeps the company decimal places. For example,
                            // with 2 places 12.5 shows as 12.50 %.
                            __builder4.AddContent(103, " %");
                            __builder4.CloseElement();
                        }
                        else
                        {
                            __builder4.AddMarkupContent(104, "<span>N/A</span>");
                        }
                    }
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(105, "\n            ");
            // By default each page holds 20 rows. The pager shows at most 5 page-number buttons at
            // a time, and the size dropdown offers 5, 10, 20 or 50 rows per page.
            __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridPageSettings>(106);
            __builder2.AddComponentParameter(107, "PageCount", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
            __builder2.AddComponentParameter(108, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20));
            __builder2.AddComponentParameter(109, "PageSizes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new string[] { "5", "10", "20", "50" }));
            __builder2.CloseComponent();
        }));
        // The captured SfGrid instance is stored in Grid for the base class to use. Blazor assigns
        // it only once the grid has rendered, so Grid is not set while the first render is still
        // being built.
        __builder.AddComponentReferenceCapture(110, (__value) =>
        {
            Grid = (Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.PosCategorySalesPerformanceView>)__value;
        });
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(111, "\n\n    ");
        // Sidebar column: the filter input and button at the top, then the totals card.
        __builder.OpenElement(112, "div");
        __builder.AddAttribute(113, "class", "col-12 col-md-2 order-1 order-md-2 side-bar");
        __builder.OpenElement(114, "div");
        __builder.AddAttribute(115, "class", "side-bar");
        __builder.OpenElement(116, "h4");
        __builder.AddContent(117, Translate("Category Code"));
        __builder.AddContent(118, ":");
        __builder.CloseElement();
        __builder.AddContent(119, " ");
        __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(120);
        // The box is labelled Category Code but binds two-way to ReportParameters.Barcode.
        // ValueChanged only assigns that property. The Filter button is what acts on the value.
        __builder.AddComponentParameter(121, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ReportParameters.Barcode));
        __builder.AddComponentParameter(122, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ReportParameters.Barcode = __value, ReportParameters.Barcode))));
        // ValueExpression names the bound property for the input's validation support. It must
        // point at the same property that Value and ValueChanged use.
        __builder.AddComponentParameter(123, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => ReportParameters.Barcode));
        __builder.CloseComponent();
        __builder.AddMarkupContent(124, "\n            ");
        __builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(125);
        __builder.AddComponentParameter(126, "IsPrimary", true);
        __builder.AddComponentParameter(127, "class", "w-100 mt-3");
        // Filter is a base-class method. Because the callback is created with this component as
        // its receiver, the component re-renders after Filter completes, which refreshes the grid
        // and recomputes the totals.
        __builder.AddComponentParameter(128, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Filter)));
        __builder.AddAttribute(129, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddContent(130, Translate("Filter"));
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(131, "\n\n        ");
        __builder.OpenComponent<Syncfusion.Blazor.Cards.SfCard>(132);
        __builder.AddAttribute(133, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<Syncfusion.Blazor.Cards.CardHeader>(134);
            // The card title is looked up through dictionaryService.GetDictionaryValue rather than
            // Translate, which every other label here uses.
            __builder2.AddComponentParameter(135, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(dictionaryService.GetDictionaryValue("Totals")));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(136, "\n            ");
            __builder2.OpenComponent<Syncfusion.Blazor.Cards.CardContent>(137);
            __builder2.AddAttribute(138, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                // decimalPlaces drives both the Format mask and the Decimals setting of every
                // total box. With 2 it builds #0.00, and with 0 it builds #0 with no decimal
                // point. With no company it falls back to 3 and #0.000. Any value of zero or below
                // takes the #0 branch.
                var decimalPlaces = ActiveCompany?.DecimalPlaces ?? 3;
                var decimalPlace = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(139);
                __builder3.AddAttribute(140, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenElement(141, "b");
                    __builder4.AddContent(142, Translate("Gross Amount"));
                    __builder4.CloseElement();
                }));
                __builder3.AddAttribute(143, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double>>(144);
                    // Each total is summed over all of GridData on every render, not just the
                    // current page. Each one uses the same formula as its grid column; here that
                    // is TotalAmount + TotalDiscount, matching Gross Amount.
                    __builder4.AddComponentParameter(145, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(GridData.Sum(v => v.TotalAmount + v.TotalDiscount)));
                    __builder4.AddComponentParameter(146, "Format", decimalPlace);
                    __builder4.AddComponentParameter(147, "Decimals", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<int>>(decimalPlaces));
                    // With Enabled false the box shows the total but cannot be edited. Its value
                    // comes only from the sum computed on each render.
                    __builder4.AddComponentParameter(148, "Enabled", false);
                    __builder4.AddComponentParameter(149, "ReadOnly", false);
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(150, "\n\n                ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(151);
                __builder3.AddAttribute(152, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenElement(153, "b");
                    __builder4.AddContent(154, Translate("Discount"));
                    __builder4.CloseElement();
                }));
                __builder3.AddAttribute(155, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double>>(156);
                    // The Discount total is the plain sum of TotalDiscount over all rows, matching
                    // the Discount column.
                    __builder4.AddComponentParameter(157, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(GridData.Sum(v => v.TotalDiscount)));
                    __builder4.AddComponentParameter(158, "Format", decimalPlace);
                    __builder4.AddComponentParameter(159, "Decimals", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<int>>(decimalPlaces));
                    __builder4.AddComponentParameter(160, "Enabled", false);
                    __builder4.AddComponentParameter(161, "ReadOnly", false);
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                // When ActiveCompany is null the card still shows Subtotal and Tax, because the
                // null case defaults to true here. The grid columns use the same default.
                if (ActiveCompany?.VATApplicable ?? true)
                {
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(162);
                    __builder3.AddAttribute(163, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenElement(164, "b");
                        __builder4.AddContent(165, Translate("Subtotal"));
                        __builder4.CloseElement();
                    }));
                    __builder3.AddAttribute(166, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double>>(167);
                        // The Subtotal total sums TotalAmount, which should equal the Gross Amount
                        // total minus the Discount total.
                        __builder4.AddComponentParameter(168, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(GridData.Sum(v => v.TotalAmount)));
                        __builder4.AddComponentParameter(169, "Format", decimalPlace);
                        __builder4.AddComponentParameter(170, "Decimals", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<int>>(decimalPlaces));
                        __builder4.AddComponentParameter(171, "Enabled", false);
                        __builder4.AddComponentParameter(172, "ReadOnly", false);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(173);
                    __builder3.AddAttribute(174, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenElement(175, "b");
                        __builder4.AddContent(176, Translate("Tax"));
                        __builder4.CloseElement();
                    }));
                    __builder3.AddAttribute(177, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double>>(178);
                        // The Tax total sums TotalTax over all rows. It is inside the VAT block,
                        // so it disappears together with the Tax column.
                        __builder4.AddComponentParameter(179, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(GridData.Sum(v => v.TotalTax)));
                        __builder4.AddComponentParameter(180, "Format", decimalPlace);
                        __builder4.AddComponentParameter(181, "Decimals", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<int>>(decimalPlaces));
                        __builder4.AddComponentParameter(182, "Enabled", false);
                        __builder4.AddComponentParameter(183, "ReadOnly", false);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(184);
                __builder3.AddAttribute(185, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenElement(186, "b");
                    __builder4.AddContent(187, Translate("Net Amount"));
                    __builder4.CloseElement();
                }));
                __builder3.AddAttribute(188, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double>>(189);
                    // The Net Amount total adds tax to the subtotal sum and stays outside the VAT
                    // block, matching the grid's Net Amount column, which is also always shown.
                    __builder4.AddComponentParameter(190, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(GridData.Sum(v => v.TotalAmount + v.TotalTax)));
                    __builder4.AddComponentParameter(191, "Format", decimalPlace);
                    __builder4.AddComponentParameter(192, "Decimals", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<int>>(decimalPlaces));
                    __builder4.AddComponentParameter(193, "Enabled", false);
                    __builder4.AddComponentParameter(194, "ReadOnly", false);
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        // The dialog is added to the tree only while Render is true. While Render is false, the
        // nested product report does not exist at all. When Render becomes true, Blazor creates a
        // new instance, which starts its own lifecycle.
        if (Render)
        {
            __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(195);
            __builder.AddComponentParameter(196, "Width", "90%");
            __builder.AddComponentParameter(197, "ShowCloseIcon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(198, "IsModal", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            // Visible is bound two-way to ShowCategorySummary. Closing with the X icon writes
            // false back through VisibleChanged, and the Close button below clears the same flag
            // directly.
            __builder.AddComponentParameter(199, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ShowCategorySummary));
            __builder.AddComponentParameter(200, "VisibleChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ShowCategorySummary = __value, ShowCategorySummary))));
            __builder.AddAttribute(201, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(202);
                __builder2.AddAttribute(203, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(204, Translate("Category Summary"));
                    __builder3.AddContent(205, " - ");
                    // The header reads SelectedCategoryName on each render. If that name is null
                    // or empty, the header ends with the dash.
                    __builder3.AddContent(206, SelectedCategoryName);
                }));
                __builder2.AddAttribute(207, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // The nested product report receives the same company, screen code and
                    // PDictionary as this report. Its parameter object is ReportProductsParameters
                    // rather than ReportParameters, so it filters by that object instead of by the
                    // sidebar's text box.
                    __builder3.OpenComponent<GaldaTra.Common.Pages.Reports.Components.PosProductSalesPerformanceReport>(208);
                    __builder3.AddComponentParameter(209, "ActiveCompany", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<SoldaRa.Shared.ViewModels.CompaniesViewModel>(ActiveCompany));
                    __builder3.AddComponentParameter(210, "ReportParameters", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceReportParametersView>(ReportProductsParameters));
                    __builder3.AddComponentParameter(211, "ScreenCode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(ScreenCode));
                    __builder3.AddComponentParameter(212, "PDictionary", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.Dictionary<string, string>>(PDictionary));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(213, "\n        ");
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(214);
                __builder2.AddAttribute(215, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(216);
                    __builder3.AddComponentParameter(217, "CssClass", "default-button");
                    __builder3.AddComponentParameter(218, "IconCss", "fa-solid fa-times fa-solid-white");
                    __builder3.AddComponentParameter(219, "IsPrimary", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddComponentParameter(220, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Close")));
                    // The Close button sets ShowCategorySummary to false directly. The callback
                    // re-renders this component, which hides the dialog but leaves it in the tree
                    // as long as Render stays true.
                    __builder3.AddComponentParameter(221, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { ShowCategorySummary = false; })));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        // This style sets the background colour of the alternate rows that EnableAltRow marks. It
        // is a plain style element, so it applies to every element on the page matching .e-grid
        // .e-altrow, not only this grid.
        __builder.AddMarkupContent(222, "<style>\n    .e-grid .e-altrow {\n        background-color: #f2f2f2;\n    }\n</style>");
    }
}
