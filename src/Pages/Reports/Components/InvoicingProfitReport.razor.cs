/*
 * Renders an invoicing profit report screen: a paged, sortable Syncfusion grid of
 * InvoicingProfitReportView rows next to a sidebar of filter inputs and an Excel export control.
 * The grid gets its rows through an SfDataManager, whose custom adaptor is given ReportParameters
 * and the report's API path. The sidebar inputs write straight into ReportParameters through
 * two-way bindings, and the Filter button calls the base class's Filter. After the grid renders,
 * its instance is captured into Grid, and the Excel exporter reads it later through a delegate.
 * Nothing renders until PDictionary is set, and the grid itself renders only while Render is true.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using GaldaTra.Common.Components.SearchBoxes;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Pages.Reports.Componets;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Pages.Reports.Components;

/// <summary>
/// Holds only the render logic and one injected service. The state it reads (PDictionary, Render,
/// ReportParameters, DateFormat, Grid) and the handlers it wires (RecordDoubleClickHandler, Filter)
/// come from InvoicingProfitReportBase.
/// </summary>
public class InvoicingProfitReport : InvoicingProfitReportBase
{
    /// <summary>
    /// Blazor's dependency injection sets this before the component's lifecycle methods run; this
    /// render method never reads it.
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Builds the whole UI on every render. The first integer in each builder call is a sequence
    /// number that Blazor uses to match nodes between renders, so each call site needs a fixed
    /// number that stays unique within its fragment. Reusing a number within a fragment can make
    /// diffing pair up unrelated nodes.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Every visible label comes from PDictionary, so the page renders as empty output until
        // PDictionary is assigned and the component renders again.
        if (this.PDictionary != null)
        {
            __builder.OpenElement(0, "h4");
            __builder.AddAttribute(1, "class", "fw-bold");
            __builder.AddAttribute(2, "style", "margin: 0.8rem;");
            // The icon is a fixed markup string inserted as raw HTML, so it is not looked up in
            // PDictionary like the text next to it.
            __builder.AddMarkupContent(4, "<i style=\"color: #2196F3\" class=\"fa-solid fa-info-circle\" aria-hidden=\"true\"></i> ");
            // Labels are fetched from PDictionary using their English text as the key, so changing
            // any key string in this method needs a matching dictionary entry.
            __builder.AddContent(5, this.PDictionary.GetValueOrDefault("Double-click an entry to view more in-depth details."));
            __builder.CloseElement();
            // This Bootstrap row holds two columns. From the md breakpoint up, the grid takes 10
            // of the 12 columns and the sidebar takes the other 2; below md, both span the full
            // width.
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "row");
            {
                __builder.OpenElement(9, "div");
                // On small screens order-2 puts the grid below the sidebar. From md up, order-md-1
                // moves it to the first (left) position.
                __builder.AddAttribute(10, "class", "col-12 col-md-10 order-2 order-md-1");
                // While Render is false, the grid is removed from the render tree. Grid then keeps
                // whatever instance was last captured, and setting Render back to true builds a
                // new grid instance.
                if (this.Render)
                {
                    // The grid is typed to InvoicingProfitReportView, and each column below binds
                    // by a property-name string, so renaming a view model property needs the
                    // matching Field string changed as well.
                    __builder.OpenComponent<Syncfusion.Blazor.Grids.SfGrid<InvoicingProfitReportView>>(12);
                    __builder.AddComponentParameter(13, "Width", "auto");
                    __builder.AddComponentParameter(14, "EnableAltRow", true);
                    __builder.AddComponentParameter(15, "AllowResizing", true);
                    __builder.AddComponentParameter(16, "AllowPaging", true);
                    __builder.AddComponentParameter(17, "ShowColumnChooser", true);
                    __builder.AddComponentParameter(18, "AllowSorting", true);
                    // The toolbar shows only the column chooser button, which goes with
                    // ShowColumnChooser so users can hide and restore columns.
                    __builder.AddComponentParameter(19, "Toolbar", new string[] { "ColumnChooser" });
                    __builder.AddComponentParameter(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        // A double-clicked row is passed to RecordDoubleClickHandler, which is
                        // what the hint in the heading tells users to do.
                        __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridEvents<InvoicingProfitReportView>>(21);
                        __builder2.AddComponentParameter(22, "OnRecordDoubleClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RecordDoubleClickEventArgs<GaldaTra.Common.ViewModels.Reports.InvoicingProfitReportView>>(this, this.RecordDoubleClickHandler));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(23, "\n                    ");
                        __builder2.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(24);
                        // With CustomAdaptor, the data manager hands data reads, paging and
                        // sorting to the adaptor component placed in its ChildContent instead of
                        // fetching anything itself.
                        __builder2.AddComponentParameter(25, "Adaptor", Syncfusion.Blazor.Adaptors.CustomAdaptor);
                        __builder2.AddComponentParameter(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            // CustomAdapterV2 receives the current ReportParameters and the
                            // report's relative API path. The Excel export in the sidebar is given
                            // the same path and parameters, so keep the two in step when changing
                            // either one.
                            __builder3.OpenComponent<GaldaTra.Common.Components.SyncfusionAdaptors.CustomAdapterV2<GaldaTra.Common.ViewModels.Reports.InvoicingProfitReportView>>(27);
                            __builder3.AddComponentParameter(28, "ObjectPatameter", this.ReportParameters);
                            __builder3.AddComponentParameter(29, "URl", "api/InventoryReports/InvoicingProfitReport");
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(30, "\n                    ");
                        // The order of the columns here is their initial display order. Each Field
                        // must name a property of InvoicingProfitReportView for the grid to find
                        // its values.
                        __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(31);
                        __builder2.AddComponentParameter(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(33);
                            __builder3.AddComponentParameter(34, "Field", "Invoice");
                            __builder3.AddComponentParameter(35, "HeaderText", this.PDictionary.GetValueOrDefault("Invoice No."));
                            __builder3.AddComponentParameter(36, "Width", "170px");
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(37, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(38);
                            __builder3.AddComponentParameter(39, "Field", "Date");
                            __builder3.AddComponentParameter(40, "HeaderText", this.PDictionary.GetValueOrDefault("Date"));
                            // Format "d" is the current culture's short date pattern, so the Date
                            // column follows the user's locale.
                            __builder3.AddComponentParameter(41, "Format", "d");
                            __builder3.AddComponentParameter(42, "Width", "120px");
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(43, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(44);
                            __builder3.AddComponentParameter(45, "Field", "CustomerName");
                            __builder3.AddComponentParameter(46, "HeaderText", this.PDictionary.GetValueOrDefault("Customer Name"));
                            __builder3.AddComponentParameter(47, "Width", "150px");
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(48, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(49);
                            __builder3.AddComponentParameter(50, "Field", "Total");
                            __builder3.AddComponentParameter(51, "HeaderText", this.PDictionary.GetValueOrDefault("Total"));
                            // Each money column uses this template shape: the amount formatted
                            // with the row's own CurrencyFormat, a space, then CurrencyName, so
                            // rows in different currencies each keep their own format. For
                            // example, with CurrencyFormat "N2" and CurrencyName "EUR", a Total of
                            // 1500 shows as "1,500.00 EUR" under an English culture.
                            __builder3.AddComponentParameter(52, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                // The template receives the row as object. The as-cast gives null
                                // for anything that is not an InvoicingProfitReportView, and the
                                // ?. chain then skips both ToString and its CurrencyFormat
                                // argument, so only the space is rendered.
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(53, "span");
                                __builder4.AddContent(54, entry?.Total.ToString(entry.CurrencyFormat));
                                __builder4.AddContent(55, " ");
                                // CurrencyName is also read with ?., so a missing row adds nothing
                                // after the space.
                                __builder4.AddContent(56, entry?.CurrencyName);
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(57, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(58);
                            __builder3.AddComponentParameter(59, "Field", "Tax");
                            __builder3.AddComponentParameter(60, "HeaderText", this.PDictionary.GetValueOrDefault("Tax"));
                            // Tax follows the Total template exactly, changing only the property
                            // it formats.
                            __builder3.AddComponentParameter(61, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(62, "span");
                                __builder4.AddContent(63, entry?.Tax.ToString(entry.CurrencyFormat));
                                __builder4.AddContent(64, " ");
                                __builder4.AddContent(65, entry?.CurrencyName);
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(66, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(67);
                            __builder3.AddComponentParameter(68, "Field", "Discount");
                            __builder3.AddComponentParameter(69, "HeaderText", this.PDictionary.GetValueOrDefault("Discount"));
                            // Discount uses the same per-row currency formatting as Total.
                            __builder3.AddComponentParameter(70, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(71, "span");
                                __builder4.AddContent(72, entry?.Discount.ToString(entry.CurrencyFormat));
                                __builder4.AddContent(73, " ");
                                __builder4.AddContent(74, entry?.CurrencyName);
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(75, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(76);
                            __builder3.AddComponentParameter(77, "Field", "Additional");
                            __builder3.AddComponentParameter(78, "HeaderText", this.PDictionary.GetValueOrDefault("Additional"));
                            // Additional uses the same per-row currency formatting as Total.
                            __builder3.AddComponentParameter(79, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(80, "span");
                                __builder4.AddContent(81, entry?.Additional.ToString(entry.CurrencyFormat));
                                __builder4.AddContent(82, " ");
                                __builder4.AddContent(83, entry?.CurrencyName);
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(84, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(85);
                            __builder3.AddComponentParameter(86, "Field", "NetBill");
                            __builder3.AddComponentParameter(87, "HeaderText", this.PDictionary.GetValueOrDefault("Net Bill"));
                            // NetBill uses the same per-row currency formatting; any total it
                            // represents is computed outside this component, not here.
                            __builder3.AddComponentParameter(88, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(89, "span");
                                __builder4.AddContent(90, entry?.NetBill.ToString(entry.CurrencyFormat));
                                __builder4.AddContent(91, " ");
                                __builder4.AddContent(92, entry?.CurrencyName);
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(93, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(94);
                            __builder3.AddComponentParameter(95, "Field", "Cost");
                            __builder3.AddComponentParameter(96, "HeaderText", this.PDictionary.GetValueOrDefault("Cost"));
                            // Cost uses the same per-row currency formatting as Total.
                            __builder3.AddComponentParameter(97, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(98, "span");
                                __builder4.AddContent(99, entry?.Cost.ToString(entry.CurrencyFormat));
                                __builder4.AddContent(100, " ");
                                __builder4.AddContent(101, entry?.CurrencyName);
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(102, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(103);
                            __builder3.AddComponentParameter(104, "Field", "Profit");
                            __builder3.AddComponentParameter(105, "HeaderText", this.PDictionary.GetValueOrDefault("Profit"));
                            // Profit uses the same per-row currency formatting; the value is
                            // displayed as received, and this component does no arithmetic on it.
                            __builder3.AddComponentParameter(106, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(107, "span");
                                __builder4.AddContent(108, entry?.Profit.ToString(entry.CurrencyFormat));
                                __builder4.AddContent(109, " ");
                                __builder4.AddContent(110, entry?.CurrencyName);
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(111, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(112);
                            __builder3.AddComponentParameter(113, "Field", "NetBeforeTax");
                            __builder3.AddComponentParameter(114, "HeaderText", this.PDictionary.GetValueOrDefault("Net Before Tax"));
                            // NetBeforeTax uses the same per-row currency formatting as Total.
                            __builder3.AddComponentParameter(115, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(116, "span");
                                __builder4.AddContent(117, entry?.NetBeforeTax.ToString(entry.CurrencyFormat));
                                __builder4.AddContent(118, " ");
                                __builder4.AddContent(119, entry?.CurrencyName);
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(120, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(121);
                            __builder3.AddComponentParameter(122, "Field", "TotalPercentage");
                            __builder3.AddComponentParameter(123, "HeaderText", this.PDictionary.GetValueOrDefault("Total %"));
                            // TotalPercentage uses a fixed "N2" instead of CurrencyFormat and
                            // appends a percent sign instead of CurrencyName. The value is not
                            // multiplied by 100, so a stored 12.5 appears as "12.50% ".
                            __builder3.AddComponentParameter(124, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(125, "span");
                                __builder4.AddContent(126, entry?.TotalPercentage.ToString("N2"));
                                // The trailing space after the percent sign is part of the
                                // rendered text.
                                __builder4.AddContent(127, "% ");
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(128, "\n                        ");
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(129);
                            __builder3.AddComponentParameter(130, "Field", "CostRatio");
                            __builder3.AddComponentParameter(131, "HeaderText", this.PDictionary.GetValueOrDefault("Cost Ratio"));
                            // CostRatio is formatted the same way as TotalPercentage, so a stored
                            // 0.75 shows as "0.75%" and a stored 75 as "75.00%". The value has to
                            // be a percentage already for the column to read correctly.
                            __builder3.AddComponentParameter(132, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder4) =>
                            {
                                var entry = context as InvoicingProfitReportView;
                                __builder4.OpenElement(133, "span");
                                __builder4.AddContent(134, entry?.CostRatio.ToString("N2"));
                                __builder4.AddContent(135, "% ");
                                __builder4.CloseElement();
                            }
                            ));
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(136, "\n                    ");
                        __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridPageSettings>(137);
                        // The pager shows up to 5 page-number buttons at a time and 20 rows per
                        // page by default. PageSizes fills the page-size dropdown, and its list
                        // includes 20, so the default matches one of the choices.
                        __builder2.AddComponentParameter(138, "PageCount", 5);
                        __builder2.AddComponentParameter(139, "PageSize", 20);
                        __builder2.AddComponentParameter(140, "PageSizes", new string[] { "5", "10", "20", "50" });
                        __builder2.CloseComponent();
                    }
                    ));
                    // After each render of the grid, Blazor assigns the live SfGrid instance to
                    // Grid. Grid is null until the grid's first render completes, so it cannot be
                    // used while the first render tree is being built.
                    __builder.AddComponentReferenceCapture(141, (__value) => {
                        Grid = (Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.InvoicingProfitReportView>)__value;
                    }
                    );
                    __builder.CloseComponent();
                }
                // This closes the grid's column div whether or not the grid rendered, so the row
                // keeps both columns while Render is false.
                __builder.CloseElement();
                __builder.AddMarkupContent(142, "\n        ");
                __builder.OpenElement(143, "div");
                // order-1 puts the sidebar above the grid on small screens, and order-md-2 moves
                // it to the right from md up.
                __builder.AddAttribute(144, "class", "col-12 col-md-2 order-1 order-md-2 side-bar");
                {
                    // ExcelExport gets the same endpoint and ReportParameters as the grid's
                    // adaptor, plus the file name to use.
                    __builder.OpenComponent<GaldaTra.Common.Components.Utilities.ExcelExport<GaldaTra.Common.ViewModels.Reports.InvoicingProfitReportView>>(145);
                    __builder.AddComponentParameter(146, "URL", "api/InventoryReports/InvoicingProfitReport");
                    __builder.AddComponentParameter(147, "ObjectPatameter", this.ReportParameters);
                    __builder.AddComponentParameter(148, "FileName", "InvoicingProfitReport");
                    // This passes a delegate instead of the Grid value because Grid is assigned
                    // only after rendering. Passing the field directly would give the exporter
                    // null on the first render, while the lambda returns whichever grid instance
                    // exists when the exporter calls it.
                    __builder.AddComponentParameter(149, "GetGrid", (System.Func<Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.InvoicingProfitReportView>>)(() => this.Grid));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(150, "\n\n            ");
                    __builder.OpenElement(151, "h4");
                    // The Invoice No. heading labels a text box that is two-way bound to
                    // ReportParameters.SKU.
                    __builder.AddContent(152, this.PDictionary.GetValueOrDefault("Invoice No."));
                    __builder.AddContent(153, ":");
                    __builder.CloseElement();
                    __builder.AddContent(154, " ");
                    __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(155);
                    // Value, ValueChanged and ValueExpression together form a two-way binding.
                    // Each change sets SKU and, because this component is the callback's receiver,
                    // triggers a re-render; ValueExpression identifies the bound property for form
                    // validation.
                    __builder.AddComponentParameter(156, "Value", this.ReportParameters.SKU);
                    __builder.AddComponentParameter(157, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this.ReportParameters.SKU = __value, this.ReportParameters.SKU)));
                    __builder.AddComponentParameter(158, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => this.ReportParameters.SKU));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(159, "\n            ");
                    __builder.OpenElement(160, "h4");
                    __builder.AddContent(161, this.PDictionary.GetValueOrDefault("Customer"));
                    __builder.AddContent(162, ":");
                    __builder.CloseElement();
                    __builder.AddContent(163, " ");
                    __builder.OpenComponent<GaldaTra.Common.Components.SearchBoxes.SearchCustomers>(164);
                    // The customer picker's CustomerIdValue is two-way bound to
                    // ReportParameters.SupplierId, a nullable int, so a cleared selection can be
                    // stored as null.
                    __builder.AddComponentParameter(165, "CustomerIdValue", this.ReportParameters.SupplierId);
                    __builder.AddComponentParameter(166, "CustomerIdValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Int32>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this.ReportParameters.SupplierId = __value, this.ReportParameters.SupplierId)));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(167, "\n            ");
                    __builder.OpenElement(168, "h4");
                    __builder.AddContent(169, this.PDictionary.GetValueOrDefault("Location"));
                    __builder.AddContent(170, ":");
                    __builder.CloseElement();
                    __builder.AddContent(171, " ");
                    __builder.OpenComponent<GaldaTra.Common.Components.SearchBoxes.LocationSelector>(172);
                    // LocationSelector is bound the same way to ReportParameters.LocationId. Its
                    // callback is typed as a nullable Int16, so the selector's id type has to stay
                    // Int16 for this binding to compile.
                    __builder.AddComponentParameter(173, "LocationId", this.ReportParameters.LocationId);
                    __builder.AddComponentParameter(174, "LocationIdChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Int16>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this.ReportParameters.LocationId = __value, this.ReportParameters.LocationId)));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(175, "\n            ");
                    __builder.OpenElement(176, "h4");
                    __builder.AddContent(177, this.PDictionary.GetValueOrDefault("Period"));
                    __builder.AddContent(178, ":");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(179, "\n            ");
                    // The range picker works over non-nullable DateTime and displays dates using
                    // the base class's DateFormat.
                    __builder.OpenComponent<Syncfusion.Blazor.Calendars.SfDateRangePicker<System.DateTime>>(180);
                    __builder.AddComponentParameter(181, "Format", this.DateFormat);
                    __builder.AddComponentParameter(182, "StartDate", this.ReportParameters.DateFrom);
                    // StartDate and EndDate are bound separately, so DateFrom and DateTo are each
                    // updated by their own callback instead of as a single pair.
                    __builder.AddComponentParameter(183, "StartDateChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.DateTime>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this.ReportParameters.DateFrom = __value, this.ReportParameters.DateFrom)));
                    __builder.AddComponentParameter(184, "StartDateExpression", (System.Linq.Expressions.Expression<System.Func<System.DateTime>>)(() => this.ReportParameters.DateFrom));
                    __builder.AddComponentParameter(185, "EndDate", this.ReportParameters.DateTo);
                    __builder.AddComponentParameter(186, "EndDateChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.DateTime>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this.ReportParameters.DateTo = __value, this.ReportParameters.DateTo)));
                    __builder.AddComponentParameter(187, "EndDateExpression", (System.Linq.Expressions.Expression<System.Func<System.DateTime>>)(() => this.ReportParameters.DateTo));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(188, "\n            ");
                    // Clicking this button calls the base class's Filter with the click's
                    // MouseEventArgs. Filter sees whatever values the bindings above have already
                    // written into ReportParameters by then.
                    __builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(189);
                    __builder.AddComponentParameter(190, "IsPrimary", true);
                    // w-100 stretches the button across the sidebar, and mt-3 adds space above it.
                    __builder.AddComponentParameter(191, "class", "w-100 mt-3");
                    __builder.AddComponentParameter(192, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Filter));
                    __builder.AddComponentParameter(193, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        // The button caption comes from PDictionary, like the other labels.
                        __builder2.AddContent(194, this.PDictionary.GetValueOrDefault("Filter"));
                    }
                    ));
                    __builder.CloseComponent();
                }
                __builder.CloseElement();
            }
            // This closes the row div. Nothing is rendered outside the PDictionary check, so while
            // PDictionary is null the component produces no output at all.
            __builder.CloseElement();
        }
    }
}
