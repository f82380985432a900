/*
 * Shows a grid of per-product point-of-sale sales performance figures, and only while the
 * inherited ShowGrid flag is true. Rows come through an SfDataManager whose custom adaptor child
 * gets the inherited ReportParameters object and the api/PosReports/SalesPerformance route. Plain
 * columns bind straight to row fields. The money columns are worked out per row in templates from
 * Cost, TotalQuantity, TotalAmount, TotalDiscount and TotalTax, and use the active company's
 * decimal places, or 3 when there is no active company. After rendering, the grid instance is
 * stored in the inherited Grid member so the base class can reach it.
 */
#pragma warning disable 1591

namespace GaldaTra.Common.Pages.Reports.Components
{
    /// <summary>
    /// Adds only the markup. The state it reads (ShowGrid, ReportParameters, ApiAddress,
    /// SubDomainUrl, ActiveCompany, Translate, Grid) is inherited from the base class.
    /// </summary>
    public class PosProductSalesPerformanceReport : GaldaTra.Common.Pages.Reports.Componets.PosProductSalesPerformanceReportBase
    {
        /// <summary>
        /// Each integer first argument marks a frame that Blazor uses to diff renders. A number
        /// must stay tied to its call site, including across the conditional Tax column, or the
        /// diff may reuse the wrong frames.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // When ShowGrid is false, nothing renders and Grid is not reassigned here. The base
            // class can therefore hold the grid back until the report parameters are ready.
            if (ShowGrid)
            {
                // The grid is typed to PosSalesPerformanceView. That type is also what every cell
                // template casts its context to.
                __builder.OpenComponent<Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView>>(0);
                __builder.AddComponentParameter(1, "Width", "auto");
                __builder.AddComponentParameter(2, "EnableAltRow", true);
                __builder.AddComponentParameter(3, "AllowTextWrap", true);
                __builder.AddComponentParameter(4, "AllowResizing", true);
                __builder.AddComponentParameter(5, "AllowPaging", true);
                __builder.AddComponentParameter(6, "ShowColumnChooser", true);
                __builder.AddComponentParameter(7, "AllowSorting", true);
                // The Toolbar entry "ColumnChooser" gives the button that ShowColumnChooser
                // enables, so users can hide columns such as Image or Profit %.
                __builder.AddComponentParameter(8, "Toolbar", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new string[] {
"ColumnChooser"
}));
                __builder.AddComponentParameter(9, "EnableAdaptiveUI", true);
                // On mobile-sized screens the adaptive layout applies, and the vertical row
                // direction stacks each record's columns as label/value pairs instead of one wide
                // row.
                __builder.AddComponentParameter(10, "AdaptiveUIMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.AdaptiveMode>(Syncfusion.Blazor.Grids.AdaptiveMode.Mobile));
                __builder.AddComponentParameter(11, "RowRenderingMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.RowDirection>(Syncfusion.Blazor.Grids.RowDirection.Vertical));
                __builder.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(13);
                    // CustomAdaptor tells the data manager that its child component supplies the
                    // data. Paging and sorting requests from the grid therefore go to that
                    // component and are not applied to a local list.
                    __builder2.AddComponentParameter(14, "Adaptor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Adaptors>(Syncfusion.Blazor.Adaptors.CustomAdaptor));
                    __builder2.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<GaldaTra.Common.Components.SyncfusionAdaptors.CustomAdapterV2<GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView>>(16);
                        // The whole ReportParameters object is passed through as an object under
                        // the parameter name ObjectPatameter. The adaptor is expected to send it
                        // with each request to the URl route given next.
                        __builder3.AddComponentParameter(17, "ObjectPatameter", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(ReportParameters));
                        __builder3.AddComponentParameter(18, "URl", "api/PosReports/SalesPerformance");
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(19, "\n\n        ");
                    __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(20);
                    __builder2.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(22);
                        // Every header goes through Translate, so labels follow the current
                        // language. The strings passed in serve as lookup keys.
                        __builder3.AddComponentParameter(23, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Image")));
                        __builder3.AddComponentParameter(24, "Width", "70px");
                        // Resizing is turned off only for this column so the fixed 70px fits the
                        // 40-pixel-wide thumbnail.
                        __builder3.AddComponentParameter(25, "AllowResizing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder3.AddAttribute(26, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            // Templates receive the row as object. The as-cast yields null for
                            // anything that is not a PosSalesPerformanceView, and the cell is then
                            // left empty instead of throwing.
                            var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                            if (product != null)
                            {
                                __builder4.OpenElement(27, "img");
                                __builder4.AddAttribute(28, "src", $"{ApiAddress}api/PosProducts/{product.Barcode}/Image{SubDomainUrl}");
                                __builder4.AddAttribute(29, "alt", "Image");
                                __builder4.AddAttribute(30, "width", "40");
                                __builder4.AddAttribute(31, "b-82tviikw92");
                                __builder4.CloseElement();
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(32, "\n\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(33);
                        // Columns with a Field bind directly to that property name. The name must
                        // match a property of PosSalesPerformanceView for the value to appear.
                        __builder3.AddComponentParameter(34, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("CategoryCode"));
                        __builder3.AddComponentParameter(35, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Code")));
                        __builder3.AddComponentParameter(36, "Width", "60px");
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(37, "\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(38);
                        __builder3.AddComponentParameter(39, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("CategoryName"));
                        __builder3.AddComponentParameter(40, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Category Name")));
                        __builder3.AddComponentParameter(41, "Width", "175px");
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(42, "\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(43);
                        __builder3.AddComponentParameter(44, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Barcode"));
                        __builder3.AddComponentParameter(45, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Barcode")));
                        __builder3.AddComponentParameter(46, "Width", "130px");
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(47, "\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(48);
                        __builder3.AddComponentParameter(49, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("SKU"));
                        __builder3.AddComponentParameter(50, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("SKU")));
                        __builder3.AddComponentParameter(51, "Width", "150px");
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(52, "\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(53);
                        __builder3.AddComponentParameter(54, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("ProductDescription"));
                        __builder3.AddComponentParameter(55, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Name")));
                        __builder3.AddComponentParameter(56, "Width", "180px");
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(57, "\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(58);
                        // TotalQuantity is shown raw with no format string. It is also the
                        // multiplier that turns Cost into the extended cost used by the Cost,
                        // Profit Amount and Profit % columns.
                        __builder3.AddComponentParameter(59, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("TotalQuantity"));
                        __builder3.AddComponentParameter(60, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Quantity")));
                        __builder3.AddComponentParameter(61, "Width", "100px");
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(62, "\n\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(63);
                        // The Field binds this column to Cost, while the template below shows Cost
                        // multiplied by TotalQuantity, not the bound value.
                        __builder3.AddComponentParameter(64, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Cost"));
                        __builder3.AddComponentParameter(65, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Cost")));
                        __builder3.AddAttribute(66, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                            if (product != null)
                            {
                                // For example, a Cost of 2.5 and a TotalQuantity of 4 give 10.
                                // This is the same product that the profit columns recompute.
                                double cost = product.Cost * product.TotalQuantity;
                                __builder4.OpenElement(67, "span");
                                __builder4.AddAttribute(68, "b-82tviikw92");
                                // The "N" format uses the current culture with the company's
                                // decimal places. With 2 places, 1234.5 shows as 1,234.50. With no
                                // active company it falls back to N3 and shows 10.000.
                                __builder4.AddContent(69, cost.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(70, "\n\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(71);
                        __builder3.AddComponentParameter(72, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Gross Amount")));
                        __builder3.AddAttribute(73, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                            if (product != null)
                            {
                                // Gross is net plus discount, so a TotalAmount of 90 and a
                                // TotalDiscount of 10 show 100. TotalAmount is therefore taken as
                                // already net of discount.
                                double grossAmount = (product.TotalAmount + product.TotalDiscount);
                                __builder4.OpenElement(74, "span");
                                __builder4.AddAttribute(75, "b-82tviikw92");
                                __builder4.AddContent(76, grossAmount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(77, "\n\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(78);
                        __builder3.AddComponentParameter(79, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("TotalDiscount"));
                        __builder3.AddComponentParameter(80, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Discount")));
                        // Unlike the other money templates, this one has no null guard. A
                        // non-matching row renders an empty span holding only the space and
                        // currency name.
                        __builder3.AddAttribute(81, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                            __builder4.OpenElement(82, "span");
                            __builder4.AddAttribute(83, "b-82tviikw92");
                            __builder4.AddContent(84, product?.TotalDiscount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                            __builder4.AddContent(85, " ");
                            // This is the only money column that appends the company's
                            // CurrencyName. With no active company, only the number and a trailing
                            // space appear.
                            __builder4.AddContent(86, ActiveCompany?.CurrencyName);
                            __builder4.CloseElement();
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(87, "\n\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(88);
                        __builder3.AddComponentParameter(89, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Net Amount")));
                        __builder3.AddAttribute(90, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                            if (product != null)
                            {
                                // Net Amount is TotalAmount unchanged. It is the base that Gross
                                // adds the discount to and Amount adds the tax to.
                                double netAmount = product.TotalAmount;
                                __builder4.OpenElement(91, "span");
                                __builder4.AddAttribute(92, "b-82tviikw92");
                                __builder4.AddContent(93, netAmount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                        // The Tax column is added only when the active company has VATApplicable
                        // set to true. A null company hides it. Amount and the profit columns
                        // still add TotalTax either way.
                        if (ActiveCompany?.VATApplicable == true)
                        {
                            __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(94);
                            __builder3.AddComponentParameter(95, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Tax")));
                            __builder3.AddAttribute(96, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                                var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                                if (product != null)
                                {
                                    // TotalTax is shown as it is, formatted like the other money
                                    // columns.
                                    double tax = product.TotalTax;
                                    __builder4.OpenElement(97, "span");
                                    __builder4.AddAttribute(98, "b-82tviikw92");
                                    __builder4.AddContent(99, tax.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                    __builder4.CloseElement();
                                }
                            }
                            ));
                            __builder3.CloseComponent();
                        }
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(100);
                        __builder3.AddComponentParameter(101, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Amount")));
                        __builder3.AddAttribute(102, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                            if (product != null)
                            {
                                // Amount is net plus tax. For example, a TotalAmount of 90 and a
                                // TotalTax of 4.5 give 94.5.
                                double amount = product.TotalAmount + product.TotalTax;
                                __builder4.OpenElement(103, "span");
                                __builder4.AddAttribute(104, "b-82tviikw92");
                                __builder4.AddContent(105, amount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(106, "\n\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(107);
                        __builder3.AddComponentParameter(108, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Profit Amount")));
                        __builder3.AddAttribute(109, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                            if (product != null)
                            {
                                double cost = product.Cost * product.TotalQuantity;
                                // Profit is Amount minus extended cost. Continuing the example,
                                // 94.5 − 10 = 84.5. It can be negative when cost exceeds the taxed
                                // amount.
                                double profitAmount = (product.TotalAmount + product.TotalTax) - cost;
                                __builder4.OpenElement(110, "span");
                                __builder4.AddAttribute(111, "b-82tviikw92");
                                __builder4.AddContent(112, profitAmount.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                __builder4.CloseElement();
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(113, "\n\n            ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(114);
                        __builder3.AddComponentParameter(115, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Profit %")));
                        __builder3.AddAttribute(116, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
                            var product = context as GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView;
                            if (product != null)
                            {
                                double cost = product.Cost * product.TotalQuantity;
                                // The check excludes zero or negative extended cost, which would
                                // otherwise divide by zero or give a misleading sign. Those rows
                                // show N/A.
                                if (cost > 0)
                                {
                                    // Profit is divided by extended cost, not by the amount. For
                                    // example, (90 + 4.5 − 10) / 10 × 100 = 845, which shows as
                                    // 845.000 % with three decimal places.
                                    double profitPercentage = ((product.TotalAmount + product.TotalTax - cost) / cost) * 100;
                                    __builder4.OpenElement(117, "span");
                                    __builder4.AddAttribute(118, "b-82tviikw92");
                                    __builder4.AddContent(119, profitPercentage.ToString($"N{ActiveCompany?.DecimalPlaces ?? 3}"));
                                    __builder4.AddContent(120, " %");
                                    __builder4.CloseElement();
                                }
                                else
                                {
                                    // N/A is written as fixed markup because it needs no
                                    // formatting or translation.
                                    __builder4.AddMarkupContent(121, "<span b-82tviikw92>N/A</span>");
                                }
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(122, "\n        ");
                    __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridPageSettings>(123);
                    // The pager opens at 20 rows per page and shows up to 5 page-number buttons at
                    // a time. The users' size choices are 5, 10, 20 and 50, and the default of 20
                    // is one of them.
                    __builder2.AddComponentParameter(124, "PageCount", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
                    __builder2.AddComponentParameter(125, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20));
                    __builder2.AddComponentParameter(126, "PageSizes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new string[] {"5", "10", "20", "50"}));
                    __builder2.CloseComponent();
                }
                ));
                // The reference capture runs after the grid component is created. Grid stays
                // unassigned until the first render in which ShowGrid is true, so base-class code
                // must not use it earlier.
                __builder.AddComponentReferenceCapture(127, (__value) => {
                    Grid = (Syncfusion.Blazor.Grids.SfGrid<GaldaTra.Common.ViewModels.Reports.PosSalesPerformanceView>)__value;
                }
                );
                // Closing the grid here ends the block started under the ShowGrid check. All of
                // the grid's parameters, child content and the reference capture must come before
                // this call.
                __builder.CloseComponent();
            }
        }
    }
}
#pragma warning restore 1591
