/*
 * Renders a product's units as a Syncfusion grid. Expanding a saved unit's row shows a
 * retail-price grid for that unit and, when ShowBarcode is set, a barcode grid beside it. Two
 * modal dialogs, one for a barcode and one for a retail price, are shared by every unit row. The
 * data, flags, permission keys and event handlers used here are all inherited from
 * ProductUnitsBase, so this class only wires them into components and callbacks. Row edit
 * templates bind straight onto each row's DTO, while the dialogs read and write the shared
 * EditBarcode and EditingRetail objects, so those objects must hold the record being edited
 * whenever a dialog renders.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using EditMode = Syncfusion.Blazor.Grids.EditMode;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.BarcodePrinting;
using GaldaTra.Common.ViewModels.UOM;
using Buttons = Syncfusion.Blazor.Buttons;
using Calendars = Syncfusion.Blazor.Calendars;
using ChangeEventArgs = Microsoft.AspNetCore.Components.ChangeEventArgs;
using Inputs = Syncfusion.Blazor.Inputs;
using Navigations = Syncfusion.Blazor.Navigations;
using Popups = Syncfusion.Blazor.Popups;

namespace GaldaTra.Common.Pages.Products.ProductDetails
{
    /// <summary>
    /// Only authorized users reach this component, which is served at the /ProductRetails route.
    /// </summary>
    [Authorize]
    [Route("/ProductRetails")]
    public class ProductUnits : ProductUnitsBase
    {
        /// <summary>
        /// Emitted as raw markup at the end of every render. The style element is not scoped, so
        /// for as long as this component is mounted its rules apply to the whole page. That
        /// includes the bare td and .e-grid .e-altrow rules, which reach any grid on the page. The
        /// ID-based rules hide the UnitsGrid column headers and detail-expand arrows and tint its
        /// rows blue. The class rules (JustifyStart, FlexStart, FlexEnd, master-grid) are used by
        /// the detail sections and the retail dialog.
        /// </summary>
        private const string PageStyles = @"<style>
     .e-grid.sf-grid .e-gridcontent .e-content, .e-grid.sf-grid .e-gridcontent .e-content .e-movablecontent {
         overflow-y: auto;
         overflow-x: hidden;
     }

     .grid-container {
         display: grid;
         grid-template-columns: auto auto;
         width: 100%;
     }

     td {
         text-align: inherit;
     }

     .e-grid .e-altrow {
         background-color: #ffffff !important;
     }


     .e-checkbox-wrapper.e-checkbox-disabled .e-label, .e-css.e-checkbox-wrapper.e-checkbox-disabled .e-label {
         color: black;
         font-weight: bold;
     }



     #UnitsGrid.e-grid .e-gridheader .e-columnheader {
         display: none;
     }


     #UnitsGrid.e-grid {
         box-shadow: none;
        border: none;
     }

    #UnitsToolbar.e-control.e-toolbar.e-lib.e-keyboard {
        border: none;
    }


     #UnitsGrid.e-grid .e-detailrowcollapse, #UnitsGrid.e-grid .e-detailrowexpand {
         border-style: solid;
         border-width: 1px 0 0;
         cursor: pointer;
         visibility: hidden;
     }

     #UnitsGrid.e-detail-intent {
         visibility: collapse;
     }



     #RetailsGrid.e-grid .e-detailrowcollapse, #RetailsGrid.e-grid .e-detailrowexpand {
         border-style: solid;
         border-width: 1px 0 0;
         cursor: pointer;
         visibility: visible;
     }


     #UnitsGrid.e-grid .e-altrow, #UnitsGrid.e-grid .e-row {
         background-color: #dbf0ff !important;
     }







     .e-bigger #BarcodesGrid.e-grid.e-row-responsive .e-gridcontent td[data-cell], .e-bigger #BarcodesGrid.e-grid.e-row-responsive .e-summarycontent td[data-cell], .e-bigger #BarcodesGrid.e-grid.e-row-responsive .e-gridcontent td[data-cell], .e-bigger #BarcodesGrid.e-grid.e-row-responsive .e-summarycontent td[data-cell] {
         padding-bottom: 5px;
         padding-left: 5%;
         padding-top: 5px;
         position: relative;
     }


     #RetailsGrid.e-grid .e-gridheader .e-columnheader {
         display: contents;
     }

     #RetailsGrid.e-grid .e-headercell {
         background-color: inherit;
     }


     .JustifyStart {
         justify-content: flex-start;
         display: flex;
         flex-wrap: wrap;
         color: cornflowerblue;
     }

     .SeperatingBorder {
         border-left: 1px solid #B0DBFC;
         border-right: 1px solid #B0DBFC;
     }

     .FlexEnd {
         display: flex;
         justify-content: flex-end;
         align-items: center;
     }

     .FlexStart {
         display: flex;
         justify-content: flex-start;
         align-items: center;
     }

     .e-tooltip-wrap.e-popup {
         background-color: #ECBDB3;
         border: 1px solid #ECBDB3;
     }

     .e-tooltip-wrap .e-arrow-tip-outer.e-tip-top {
         border-bottom: 8px solid #ECBDB3;
         border-left: 8px solid #ECBDB3;
         border-right: 8px solid #ECBDB3;
     }

     .master-grid {
         white-space: nowrap;
         display: grid;
         grid-template-columns: repeat(2,minmax(min-content,350px));
         justify-content: space-between;
         gap: 0 1.5rem;
     }


 </style>

 ";

        /// <summary>
        /// Below 900px wide, the media query collapses master-grid, the retail dialog layout, to a
        /// single column. It is rendered after PageStyles so that, with the same selector and
        /// specificity, its grid-template-columns rule wins.
        /// </summary>
        private const string SmallScreenStyles = @"<style media=""only screen and (max-width: 900px)"">
     .master-grid {
         grid-template-columns: repeat(1,1fr);
     }
 </style>";

        /// <summary>
        /// Emits the units grid first, then the barcode dialog, the retail dialog and the styles.
        /// The dialogs are siblings of the grid rather than living inside each detail template, so
        /// one instance of each serves every unit row. Each builder method owns a fixed range of
        /// sequence numbers so Blazor's diff can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The grid is typed to ProductUnitsDto, so row contexts passed to templates are those
            // DTOs boxed as object.
            builder.OpenComponent<SfGrid<ProductUnitsDto>>(0);
            builder.AddComponentParameter(1, "ID", "UnitsGrid");
            // UnitsListDto is passed again on every render, so changes to that list or its items
            // show after the component re-renders.
            builder.AddComponentParameter(2, "DataSource", UnitsListDto);
            builder.AddComponentParameter(3, "AllowSorting", true);
            // _languageHelper.IsRTL flips the grid's layout for right-to-left languages. The
            // barcode tooltip reads the same flag to choose its position.
            builder.AddComponentParameter(4, "EnableRtl", _languageHelper.IsRTL);
            // With the adaptive UI in Mobile mode and vertical row rendering, each record is shown
            // as a stacked card of fields on small screens.
            builder.AddComponentParameter(5, "EnableAdaptiveUI", true);
            builder.AddComponentParameter(6, "AdaptiveUIMode", AdaptiveMode.Mobile);
            builder.AddComponentParameter(7, "RowRenderingMode", RowDirection.Vertical);
            // The columns, toolbar and templates come from BuildUnitsGridContent. The grid renders
            // that fragment with its own builder, using sequence numbers 9 through 119.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildUnitsGridContent);
            // Capture uses 254, a number above everything inside the grid content, so numbers keep
            // rising in source order. UnitsGrid is needed by the Add Unit button, which calls
            // AddRecordAsync on it. The button only exists after a render, so the reference is
            // already set when it is clicked.
            builder.AddComponentReferenceCapture(254, value => UnitsGrid = (SfGrid<ProductUnitsDto>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(255, "\n\n\n");
            // BuildBarcodeDialog uses sequence numbers 256 through 381, so the next markup
            // continues at 382. Keep new frames inside that range or renumber everything after it.
            BuildBarcodeDialog(builder);
            builder.AddMarkupContent(382, "\n\n ");
            // BuildRetailDialog uses 383 through 457, which leaves 458 onward for the trailing
            // markup and styles.
            BuildRetailDialog(builder);
            builder.AddMarkupContent(458, "\n\n ");
            builder.AddMarkupContent(459, PageStyles);
            builder.AddMarkupContent(460, SmallScreenStyles);
        }

        /// <summary>
        /// Uses sequence, sequence+1, sequence+2 and sequence+3, so callers leave a gap of four: 43
        /// is followed by 47, 161 by 165 and 224 by 228. The Id column is flagged as the primary
        /// key, which the Syncfusion grid uses to locate the row it is editing or deleting. Visible
        /// false keeps it out of the layout.
        /// </summary>
        private static void AddHiddenIdColumn(RenderTreeBuilder columns, int sequence)
        {
            columns.OpenComponent<GridColumn>(sequence);
            columns.AddComponentParameter(sequence + 1, "IsPrimaryKey", true);
            columns.AddComponentParameter(sequence + 2, "Field", "Id");
            columns.AddComponentParameter(sequence + 3, "Visible", false);
            columns.CloseComponent();
        }

        /// <summary>
        /// Uses sequence through sequence+2, so callers step by three (104, 108, 111, 114 in the
        /// units grid). The e-flat class draws a borderless button, and iconCss supplies both the
        /// icon and a color class.
        /// </summary>
        private static void AddCommandButton(RenderTreeBuilder commands, int sequence, CommandButtonType type, string iconCss)
        {
            commands.OpenComponent<GridCommandColumn>(sequence);
            commands.AddComponentParameter(sequence + 1, "Type", type);
            commands.AddComponentParameter(sequence + 2, "ButtonOption", new CommandButtonOptions { IconCss = iconCss, CssClass = "e-flat" });
            commands.CloseComponent();
        }

        /// <summary>
        /// Builds, in order, the event bindings, edit settings, initial sort, toolbar, columns and
        /// detail template of the units grid. The columns are delegated to BuildUnitColumns, which
        /// owns sequence numbers 43 to 116.
        /// </summary>
        private void BuildUnitsGridContent(RenderTreeBuilder grid)
        {
            grid.OpenComponent<GridEvents<ProductUnitsDto>>(9);
            // RowDataBound calls OnDataBound once for each row as it is bound. OnActionBegin calls
            // UnitsActionBeginHandler before the grid carries out an action such as add, save or
            // delete.
            grid.AddComponentParameter(10, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<ProductUnitsDto>>(this, OnDataBound));
            grid.AddComponentParameter(11, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<ProductUnitsDto>>(this, UnitsActionBeginHandler));
            grid.CloseComponent();
            grid.AddMarkupContent(12, "\n\n     ");

            grid.OpenComponent<GridEditSettings>(13);
            // Editing starts only from the Edit command button, not from a double-click. Normal
            // mode edits the row in place using the EditTemplate of each column.
            grid.AddComponentParameter(14, "AllowEditOnDblClick", false);
            grid.AddComponentParameter(15, "AllowEditing", true);
            grid.AddComponentParameter(16, "AllowAdding", true);
            grid.AddComponentParameter(17, "AllowDeleting", true);
            grid.AddComponentParameter(18, "Mode", EditMode.Normal);
            grid.CloseComponent();
            grid.AddMarkupContent(19, "\n\n    ");

            // Sets the initial sort only, and AllowSorting above still lets the user change it.
            // For example, units with packing 24, 1 and 6 first show as 1, 6, 24.
            grid.OpenComponent<GridSortSettings>(20);
            grid.AddAttribute(21, "ChildContent", (RenderFragment)(sortSettings =>
            {
                sortSettings.OpenComponent<GridSortColumns>(22);
                sortSettings.AddAttribute(23, "ChildContent", (RenderFragment)(sortColumns =>
                {
                    sortColumns.OpenComponent<GridSortColumn>(24);
                    sortColumns.AddComponentParameter(25, "Field", "PackUnits");
                    sortColumns.AddComponentParameter(26, "Direction", SortDirection.Ascending);
                    sortColumns.CloseComponent();
                }));
                sortSettings.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(27, "\n\n     ");

            grid.OpenComponent<Navigations.SfToolbar>(28);
            grid.AddComponentParameter(29, "ID", "UnitsToolbar");
            grid.AddAttribute(30, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Navigations.ToolbarItems>(31);
                toolbar.AddAttribute(32, "ChildContent", (RenderFragment)(items =>
                {
                    // Perms is checked by key, so the button appears only when the "ADD" key is
                    // present and the page is not Disabled. Otherwise the toolbar renders with no
                    // items.
                    if (Perms.ContainsKey("ADD") && !Disabled)
                    {
                        items.OpenComponent<Navigations.ToolbarItem>(33);
                        items.AddAttribute(34, "Template", (RenderFragment)(template =>
                        {
                            template.OpenComponent<MdButton>(35);
                            template.AddComponentParameter(36, "IconClass", "fa-solid fa-plus");
                            // AddRecordAsync opens a blank inline row in Normal edit mode. Saving
                            // it then passes through UnitsActionBeginHandler like any other grid
                            // action.
                            template.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, () => { UnitsGrid.AddRecordAsync(); }));
                            template.AddAttribute(38, "ChildContent", (RenderFragment)(label => label.AddContent(39, TranslateTxt("Add Unit"))));
                            template.CloseComponent();
                        }));
                        items.CloseComponent();
                    }
                }));
                toolbar.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(40, "\n\n    ");

            grid.OpenComponent<GridColumns>(41);
            grid.AddAttribute(42, "ChildContent", (RenderFragment)BuildUnitColumns);
            grid.CloseComponent();
            grid.AddMarkupContent(117, "\n\n    ");

            grid.OpenComponent<GridTemplates>(118);
            // The grid hands each row to the detail template as object. If the cast fails, an
            // empty ProductUnitsDto is used so the template still renders instead of throwing.
            grid.AddAttribute(119, "DetailTemplate", (RenderFragment<object>)(context => detail => BuildUnitDetail(detail, context as ProductUnitsDto ?? new ProductUnitsDto())));
            grid.CloseComponent();
        }

        /// <summary>
        /// Adds a hidden Id column, then unit, pack-units, disabled-flag and command columns. Each
        /// data column pairs a read-only Template with an EditTemplate, and the edit controls write
        /// into the same row object the grid is editing.
        /// </summary>
        private void BuildUnitColumns(RenderTreeBuilder columns)
        {
            AddHiddenIdColumn(columns, 43);
            columns.AddMarkupContent(47, "\n         ");

            columns.OpenComponent<GridColumn>(48);
            columns.AddComponentParameter(49, "Field", "UnitOfMeasureId");
            columns.AddComponentParameter(50, "HeaderText", TranslateTxt("Unit"));
            columns.AddAttribute(51, "Template", (RenderFragment<object>)(context => cell =>
            {
                // Falls back to an empty DTO when the context is not a ProductUnitsDto, which
                // shows a blank bold cell rather than failing.
                var unit = context as ProductUnitsDto ?? new ProductUnitsDto();
                cell.OpenElement(52, "b");
                cell.AddContent(53, unit.UoMName);
                cell.CloseElement();
            }));
            // In Normal edit mode the grid passes the row being edited as the context, so the unit
            // captured here is the live record that gets saved.
            columns.AddAttribute(54, "EditTemplate", (RenderFragment<object>)(context => cell =>
            {
                var unit = context as ProductUnitsDto ?? new ProductUnitsDto();
                cell.OpenComponent<SfDropDownList<byte, UnitOfMeasureDto>>(55);
                // Only AvaliableUnits can be chosen. The whole dropdown is locked when CanEditUnit
                // is false.
                cell.AddComponentParameter(56, "DataSource", AvaliableUnits);
                cell.AddComponentParameter(57, "Enabled", CanEditUnit);
                cell.AddComponentParameter(58, "Value", unit.UnitOfMeasureId);
                // ValueChanged writes the selected byte Id straight onto the row. ValueExpression
                // tells Blazor's form validation which property is bound.
                cell.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<byte>(this, value => unit.UnitOfMeasureId = value));
                cell.AddComponentParameter(60, "ValueExpression", (Expression<Func<byte>>)(() => unit.UnitOfMeasureId));
                cell.AddAttribute(61, "ChildContent", (RenderFragment)(dropDown =>
                {
                    dropDown.OpenComponent<DropDownListEvents<byte, UnitOfMeasureDto>>(62);
                    // OnValueSelect fires with both the selection and the captured row, so
                    // UnitChange can update other fields of that same row.
                    dropDown.AddComponentParameter(63, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<UnitOfMeasureDto>>(this, e => { UnitChange(e, unit); }));
                    dropDown.CloseComponent();
                    dropDown.AddMarkupContent(64, "\n                        ");
                    dropDown.OpenComponent<DropDownListFieldSettings>(65);
                    // The list shows each UnitOfMeasureDto's UnitName and stores its Id, which
                    // must fit the byte value type of the dropdown.
                    dropDown.AddComponentParameter(66, "Text", "UnitName");
                    dropDown.AddComponentParameter(67, "Value", "Id");
                    dropDown.CloseComponent();
                }));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(68, "\n        ");

            columns.OpenComponent<GridColumn>(69);
            columns.AddComponentParameter(70, "Field", "PackUnits");
            columns.AddComponentParameter(71, "HeaderText", TranslateTxt("Pack Units"));
            columns.AddAttribute(72, "Template", (RenderFragment<object>)(context => cell =>
            {
                // Rounds to decimalplaces before display. Math.Round on a decimal rounds half to
                // even, so with 2 places a value of 12.345 shows as 12.34 and 12.355 shows as
                // 12.36.
                var packUnits = Math.Round((context as ProductUnitsDto ?? new ProductUnitsDto()).PackUnits, (int)decimalplaces);
                cell.OpenElement(73, "b");
                cell.AddContent(74, TranslateTxt("Packing"));
                cell.AddContent(75, " : \u00A0\u00A0 ");
                cell.AddContent(76, packUnits);
                cell.CloseElement();
            }));
            columns.AddAttribute(77, "EditTemplate", (RenderFragment<object>)(context => cell =>
            {
                var unit = context as ProductUnitsDto ?? new ProductUnitsDto();
                // Decimals takes a nullable int. Using the same decimalplaces as the display
                // template keeps the edited precision and the shown precision in step.
                int? decimals = (int)decimalplaces;
                cell.OpenComponent<Inputs.SfNumericTextBox<decimal>>(78);
                cell.AddComponentParameter(79, "Decimals", decimals);
                // The title shows CannotEditMessage on hover. It is attached whether or not the
                // box is enabled.
                cell.AddComponentParameter(80, "HtmlAttributes", new Dictionary<string, object> { { "title", CannotEditMessage } });
                cell.AddComponentParameter(81, "Placeholder", TranslateTxt("Pack Units"));
                // The box is editable only when the row's own AllowChanging flag and the page-wide
                // CanEditUnit are both true. If either is false it stays read-only.
                cell.AddComponentParameter(82, "Enabled", unit.AllowChanging && CanEditUnit);
                cell.AddComponentParameter(83, "Value", unit.PackUnits);
                cell.AddComponentParameter(84, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => unit.PackUnits = value));
                cell.AddComponentParameter(85, "ValueExpression", (Expression<Func<decimal>>)(() => unit.PackUnits));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(86, "\n        ");

            columns.OpenComponent<GridColumn>(87);
            columns.AddComponentParameter(88, "Field", "IsDisabled");
            columns.AddAttribute(89, "Template", (RenderFragment<object>)(context => cell =>
            {
                // A red "Disabled" label appears only for disabled units. Enabled units get an
                // empty cell.
                if ((context as ProductUnitsDto ?? new ProductUnitsDto()).IsDisabled)
                {
                    cell.OpenElement(90, "b");
                    cell.AddAttribute(91, "style", "color:red;");
                    cell.AddContent(92, TranslateTxt("Disabled"));
                    cell.CloseElement();
                }
            }));
            columns.AddAttribute(93, "EditTemplate", (RenderFragment<object>)(context => cell =>
            {
                var unit = context as ProductUnitsDto ?? new ProductUnitsDto();
                // Checking or unchecking the box sets IsDisabled on the row being edited. The
                // value is kept once the row is saved.
                cell.OpenComponent<Buttons.SfCheckBox<bool>>(94);
                cell.AddComponentParameter(95, "Label", TranslateTxt("Disabled"));
                cell.AddComponentParameter(96, "Checked", unit.IsDisabled);
                cell.AddComponentParameter(97, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => unit.IsDisabled = value));
                cell.AddComponentParameter(98, "CheckedExpression", (Expression<Func<bool>>)(() => unit.IsDisabled));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(99, "\n        ");

            columns.OpenComponent<GridColumn>(100);
            columns.AddAttribute(101, "ChildContent", (RenderFragment)(column =>
            {
                column.OpenComponent<GridCommandColumns>(102);
                column.AddAttribute(103, "ChildContent", (RenderFragment)(commands =>
                {
                    // Save and Cancel are always declared. The Syncfusion grid shows them only
                    // while a row is in edit state and shows Edit and Delete otherwise.
                    AddCommandButton(commands, 104, CommandButtonType.Save, "fas fa-save colorBlue");
                    commands.AddMarkupContent(107, "\n                ");
                    AddCommandButton(commands, 108, CommandButtonType.Cancel, "e-icons e-cancel-icon colorRed");
                    // Edit and Delete are omitted when the page is Disabled or the matching "EDIT"
                    // or "DELETE" key is missing. Their fixed numbers 111 and 114 stay the same
                    // when one is skipped, which keeps diffing stable as permissions change.
                    if (!Disabled)
                    {
                        if (Perms.ContainsKey("EDIT"))
                        {
                            AddCommandButton(commands, 111, CommandButtonType.Edit, "e-icons e-edit colorBlue");
                        }
                        if (Perms.ContainsKey("DELETE"))
                        {
                            AddCommandButton(commands, 114, CommandButtonType.Delete, "e-icons e-delete colorRed");
                        }
                    }
                }));
                column.CloseComponent();
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// Rows with Id 0 get an empty detail area. Units that have not been saved yet therefore
        /// show no retail or barcode sections, and their add buttons never pass a zero unit id to
        /// the dialog openers.
        /// </summary>
        private void BuildUnitDetail(RenderTreeBuilder detail, ProductUnitsDto units)
        {
            if (units.Id == 0)
            {
                return;
            }

            // One Bootstrap-style row holds two col-sm-6 halves: retail prices on the left and
            // barcodes on the right.
            detail.OpenElement(120, "div");
            detail.AddAttribute(121, "class", "row");
            detail.AddAttribute(122, "style", "margin-bottom: 1rem;");
            BuildRetailsSection(detail, units);
            // When ShowBarcode is false, only the retail half renders.
            if (ShowBarcode)
            {
                BuildBarcodesSection(detail, units);
            }
            detail.CloseElement();
        }

        /// <summary>
        /// Builds a header with the title and an optional Add button, then a retail grid that lists
        /// this unit's ProductRetails.
        /// </summary>
        private void BuildRetailsSection(RenderTreeBuilder section, ProductUnitsDto units)
        {
            section.OpenElement(123, "div");
            section.AddAttribute(124, "class", "col-sm-6");
            section.OpenElement(125, "div");
            section.AddAttribute(126, "class", "row");
            section.OpenElement(127, "div");
            section.AddAttribute(128, "class", "col-sm-6 FlexStart");
            section.OpenElement(129, "h4");
            section.AddAttribute(130, "class", "JustifyStart");
            section.AddContent(131, TranslateTxt("Retail Price"));
            section.CloseElement();
            section.CloseElement();
            section.AddMarkupContent(132, "\n\n                                ");
            section.OpenElement(133, "div");
            section.AddAttribute(134, "class", "col-sm-6 FlexEnd");
            // Adding a price needs the "ADD" key, a page that is not Disabled, and
            // AllowEditingPrice. The barcode Add button does not check AllowEditingPrice.
            if (Perms.ContainsKey("ADD") && !Disabled && AllowEditingPrice)
            {
                section.OpenComponent<MdButton>(135);
                section.AddComponentParameter(136, "IconClass", "fa-solid fa-plus");
                // The lambda captures this row's units, so every detail row opens the shared
                // retail dialog with its own unit Id, passing null as the second argument.
                section.AddComponentParameter(137, "OnClick", EventCallback.Factory.Create(this, () => { OpenRetailEditDialog(units.Id, null); }));
                section.AddAttribute(138, "ChildContent", (RenderFragment)(label => label.AddContent(139, TranslateTxt("Add Retail Price"))));
                section.CloseComponent();
            }
            section.CloseElement();
            section.CloseElement();
            section.AddMarkupContent(140, "\n\n                            ");

            section.OpenComponent<SfGrid<RetailDto>>(141);
            // Binds the retail list carried on this unit's DTO. Each expanded row therefore shows
            // only the prices of its own unit.
            section.AddComponentParameter(142, "DataSource", units.ProductRetails);
            // Filters those rows to the current companyid. The two false arguments turn off
            // case-insensitive and accent-insensitive matching, so CompanyId must equal companyid
            // exactly.
            section.AddComponentParameter(143, "Query", new Syncfusion.Blazor.Data.Query().Where("CompanyId", "equal", companyid, false, false));
            section.AddComponentParameter(144, "EnableAdaptiveUI", true);
            section.AddComponentParameter(145, "AdaptiveUIMode", AdaptiveMode.Mobile);
            section.AddComponentParameter(146, "RowRenderingMode", RowDirection.Vertical);
            // unitId is passed through so the grid's action handler knows which unit an edit or
            // delete belongs to.
            section.AddAttribute(147, "ChildContent", (RenderFragment)(grid => BuildRetailsGridContent(grid, units.Id)));
            // Each expanded detail row renders its own retail grid, and every one assigns to this
            // same field. RetailsGrid therefore refers to whichever of those grids rendered last.
            section.AddComponentReferenceCapture(185, value => RetailsGrid = (SfGrid<RetailDto>)value);
            section.CloseComponent();
            section.CloseElement();
        }

        private void BuildRetailsGridContent(RenderTreeBuilder grid, int unitId)
        {
            grid.OpenComponent<GridEvents<RetailDto>>(148);
            // The lambda captures unitId, so RetailsGridEventHandler receives the owning unit as
            // well as the action arguments.
            grid.AddComponentParameter(149, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<RetailDto>>(this, args => RetailsGridEventHandler(args, unitId)));
            grid.CloseComponent();
            grid.AddMarkupContent(150, "\n\n                                ");

            grid.OpenComponent<GridEditSettings>(151);
            grid.AddComponentParameter(152, "AllowAdding", true);
            grid.AddComponentParameter(153, "AllowDeleting", true);
            grid.AddComponentParameter(154, "AllowEditOnDblClick", false);
            grid.AddComponentParameter(155, "AllowEditing", true);
            // Dialog mode edits a row in a popup instead of inline. ShowDeleteConfirmDialog asks
            // the user to confirm before a delete reaches OnActionBegin.
            grid.AddComponentParameter(156, "Mode", EditMode.Dialog);
            grid.AddComponentParameter(157, "ShowDeleteConfirmDialog", true);
            grid.CloseComponent();
            grid.AddMarkupContent(158, "\n\n                                ");

            grid.OpenComponent<GridColumns>(159);
            grid.AddAttribute(160, "ChildContent", (RenderFragment)(columns =>
            {
                AddHiddenIdColumn(columns, 161);
                columns.AddMarkupContent(165, "\n                                     ");

                columns.OpenComponent<GridColumn>(166);
                columns.AddComponentParameter(167, "Field", "PriceGroupName");
                columns.AddComponentParameter(168, "HeaderText", TranslateTxt("Price Group"));
                columns.CloseComponent();
                columns.AddMarkupContent(169, "\n                                     ");

                columns.OpenComponent<GridColumn>(170);
                columns.AddComponentParameter(171, "Field", "Retail");
                columns.AddComponentParameter(172, "HeaderText", TranslateTxt("Price"));
                // Marks Retail as required for the grid's own edit form, so an empty price fails
                // validation there.
                columns.AddComponentParameter(173, "ValidationRules", new ValidationRules { Required = true });
                columns.CloseComponent();
                columns.AddMarkupContent(174, "\n                                     ");

                columns.OpenComponent<GridColumn>(175);
                columns.AddAttribute(176, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<GridCommandColumns>(177);
                    column.AddAttribute(178, "ChildContent", (RenderFragment)(commands =>
                    {
                        if (!Disabled)
                        {
                            // Editing a price needs both AllowEditingPrice and the "EDIT" key.
                            // Deleting needs only "DELETE", so a price can be removed even when
                            // editing prices is off.
                            if (AllowEditingPrice && Perms.ContainsKey("EDIT"))
                            {
                                AddCommandButton(commands, 179, CommandButtonType.Edit, "e-icons e-edit colorBlue");
                            }
                            if (Perms.ContainsKey("DELETE"))
                            {
                                AddCommandButton(commands, 182, CommandButtonType.Delete, "e-icons e-delete colorRed");
                            }
                        }
                    }));
                    column.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            grid.CloseComponent();
        }

        /// <summary>
        /// Mirrors the retail section: a header with an optional Add Barcode button, then a grid of
        /// the unit's ProductBarcodes.
        /// </summary>
        private void BuildBarcodesSection(RenderTreeBuilder section, ProductUnitsDto units)
        {
            section.OpenElement(186, "div");
            section.AddAttribute(187, "class", "col-sm-6");
            section.OpenElement(188, "div");
            section.AddAttribute(189, "class", "row");
            section.OpenElement(190, "div");
            section.AddAttribute(191, "class", "col-sm-6 FlexStart");
            section.OpenElement(192, "h4");
            section.AddAttribute(193, "class", "JustifyStart");
            section.AddContent(194, TranslateTxt("Barcode"));
            section.CloseElement();
            section.CloseElement();
            section.AddMarkupContent(195, "\n\n                                    ");
            section.OpenElement(196, "div");
            section.AddAttribute(197, "class", "col-sm-6 FlexEnd");
            // Requires the "ADD" key and a page that is not Disabled.
            if (Perms.ContainsKey("ADD") && !Disabled)
            {
                section.OpenComponent<MdButton>(198);
                section.AddComponentParameter(199, "IconClass", "fa-solid fa-plus");
                // Passes the unit's Id, its UoMName with null turned into an empty string, and
                // null as the third argument.
                section.AddComponentParameter(200, "OnClick", EventCallback.Factory.Create(this, () => OpenBarcodeEditDialog(units.Id, units.UoMName ?? string.Empty, null)));
                section.AddAttribute(201, "ChildContent", (RenderFragment)(label => label.AddContent(202, TranslateTxt("Add Barcode"))));
                section.CloseComponent();
            }
            section.CloseElement();
            section.CloseElement();
            section.AddMarkupContent(203, "\n\n\n                                ");

            section.OpenComponent<SfGrid<BarcodeDto>>(204);
            section.AddComponentParameter(205, "ID", "BarcodesGrid");
            // Unlike the retail grid, no company query is applied, so every barcode on the unit
            // DTO is listed.
            section.AddComponentParameter(206, "DataSource", units.ProductBarcodes);
            section.AddComponentParameter(207, "EnableAdaptiveUI", true);
            section.AddComponentParameter(208, "AdaptiveUIMode", AdaptiveMode.Mobile);
            section.AddComponentParameter(209, "RowRenderingMode", RowDirection.Vertical);
            section.AddAttribute(210, "ChildContent", (RenderFragment)(grid => BuildBarcodesGridContent(grid, units.Id)));
            // As with RetailsGrid, each detail row overwrites this field, so it holds the barcode
            // grid rendered last.
            section.AddComponentReferenceCapture(253, value => BarcodesGrid = (SfGrid<BarcodeDto>)value);
            section.CloseComponent();
            section.CloseElement();
        }

        private void BuildBarcodesGridContent(RenderTreeBuilder grid, int unitId)
        {
            grid.OpenComponent<GridEvents<BarcodeDto>>(211);
            // unitId is captured so BarcodeGridEventHandler knows which unit's barcode is being
            // edited or deleted.
            grid.AddComponentParameter(212, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<BarcodeDto>>(this, args => BarcodeGridEventHandler(args, unitId)));
            grid.CloseComponent();
            grid.AddMarkupContent(213, "\n\n                                    ");

            grid.OpenComponent<GridEditSettings>(214);
            grid.AddComponentParameter(215, "AllowEditOnDblClick", false);
            grid.AddComponentParameter(216, "AllowAdding", true);
            grid.AddComponentParameter(217, "AllowEditing", true);
            grid.AddComponentParameter(218, "AllowDeleting", true);
            // Barcode rows edit in a popup and ask for confirmation before a delete.
            grid.AddComponentParameter(219, "Mode", EditMode.Dialog);
            grid.AddComponentParameter(220, "ShowDeleteConfirmDialog", true);
            grid.CloseComponent();
            grid.AddMarkupContent(221, "\n\n                                    ");

            grid.OpenComponent<GridColumns>(222);
            grid.AddAttribute(223, "ChildContent", (RenderFragment)(columns =>
            {
                AddHiddenIdColumn(columns, 224);
                columns.AddMarkupContent(228, "\n                                         ");

                columns.OpenComponent<GridColumn>(229);
                // Gives 70% of the width to the barcode display and 30% to the command buttons.
                columns.AddComponentParameter(230, "Width", "70%");
                columns.AddAttribute(231, "Template", (RenderFragment<object>)(barcodeContext => cell =>
                {
                    var barcode = barcodeContext as BarcodeDto ?? new BarcodeDto();
                    // The expiry line appears only when the product uses expiry dates and this
                    // barcode has one set. In the .NET format string, "/" is replaced by the
                    // current culture's date separator, so the shown separator depends on the
                    // culture.
                    if (Expires && barcode.ExpiryDate.HasValue)
                    {
                        cell.OpenElement(232, "div");
                        cell.OpenElement(233, "b");
                        cell.AddContent(234, TranslateTxt("Expiry Date"));
                        cell.AddContent(235, " : ");
                        cell.AddContent(236, barcode.ExpiryDate.Value.ToString("dd/MM/yyyy"));
                        cell.CloseElement();
                        cell.CloseElement();
                    }
                    // Hands the barcode type, value and system-generated flag to
                    // BarcodePrintComponent2, which draws the barcode in the cell.
                    cell.OpenComponent<BarcodePrintComponent2>(237);
                    cell.AddComponentParameter(238, "barcodeType", barcode.BarcodeTypeId);
                    cell.AddComponentParameter(239, "Barcode", barcode.Barcode);
                    cell.AddComponentParameter(240, "IsSystemGenerated", barcode.IsSystemGenerated);
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
                columns.AddMarkupContent(241, "\n                                        \n                                        ");

                columns.OpenComponent<GridColumn>(242);
                columns.AddComponentParameter(243, "Width", "30%");
                columns.AddAttribute(244, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<GridCommandColumns>(245);
                    column.AddAttribute(246, "ChildContent", (RenderFragment)(commands =>
                    {
                        // Uses the same gating as the units grid: nothing when Disabled, otherwise
                        // Edit and Delete each depend on their own permission key.
                        if (!Disabled)
                        {
                            if (Perms.ContainsKey("EDIT"))
                            {
                                AddCommandButton(commands, 247, CommandButtonType.Edit, "e-icons e-edit colorBlue");
                            }
                            if (Perms.ContainsKey("DELETE"))
                            {
                                AddCommandButton(commands, 250, CommandButtonType.Delete, "e-icons e-delete colorRed");
                            }
                        }
                    }));
                    column.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            grid.CloseComponent();
        }

        /// <summary>
        /// A modal that can be closed with its icon or with Escape, dragged and resized. Its
        /// visibility is two-way bound to BarcodeEditDialog.
        /// </summary>
        private void BuildBarcodeDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Popups.SfDialog>(256);
            builder.AddComponentParameter(257, "IsModal", true);
            builder.AddComponentParameter(258, "ShowCloseIcon", true);
            builder.AddComponentParameter(259, "CloseOnEscape", true);
            builder.AddComponentParameter(260, "AllowDragging", true);
            builder.AddComponentParameter(261, "EnableResize", true);
            builder.AddComponentParameter(262, "Width", "400px");
            builder.AddComponentParameter(263, "Visible", BarcodeEditDialog);
            // When the user closes the dialog, false is written back to BarcodeEditDialog. Without
            // this the flag would stay true, and setting it to true again would not reopen the
            // dialog.
            builder.AddComponentParameter(264, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => BarcodeEditDialog = value));
            builder.AddAttribute(265, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<Popups.DialogTemplates>(266);
                dialog.AddAttribute(267, "Header", (RenderFragment)(header =>
                {
                    header.OpenElement(268, "h1");
                    // BarcodeEditDialogHeader supplies the title text.
                    header.AddContent(269, BarcodeEditDialogHeader);
                    header.CloseElement();
                }));
                // The form body comes from BuildBarcodeDialogContent, which owns sequence numbers
                // 271 to 374. The button below starts at 375.
                dialog.AddAttribute(270, "Content", (RenderFragment)BuildBarcodeDialogContent);
                dialog.CloseComponent();
                dialog.AddMarkupContent(375, "\n    ");
                dialog.OpenComponent<Popups.DialogButtons>(376);
                dialog.AddAttribute(377, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<Popups.DialogButton>(378);
                    buttons.AddComponentParameter(379, "IsPrimary", true);
                    // The primary Save button calls SaveBarcode, which receives the click's
                    // MouseEventArgs.
                    buttons.AddComponentParameter(380, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBarcode));
                    buttons.AddComponentParameter(381, "Content", TranslateTxt("Save"));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The body reads and writes EditBarcode throughout. Some parts appear only for new
        /// barcodes, system-generated barcodes or products that expire.
        /// </summary>
        private void BuildBarcodeDialogContent(RenderTreeBuilder content)
        {
            content.OpenElement(271, "div");

            content.OpenComponent<GridItem>(272);
            content.AddComponentParameter(273, "Name", TranslateTxt("Barcode Type"));
            content.AddAttribute(274, "ChildContent", (RenderFragment)(item =>
            {
                // An Id of 0 marks a new barcode, whose type can be chosen. Existing barcodes show
                // their type as fixed text. The return keeps the dropdown and the label from both
                // rendering.
                if (EditBarcode.Id == 0)
                {
                    item.OpenComponent<SfDropDownList<byte, BarcodeTypeDto>>(275);
                    item.AddComponentParameter(276, "Value", EditBarcode.BarcodeTypeId);
                    item.AddComponentParameter(277, "ValueChanged", EventCallback.Factory.Create<byte>(this, value => EditBarcode.BarcodeTypeId = value));
                    item.AddComponentParameter(278, "ValueExpression", (Expression<Func<byte>>)(() => EditBarcode.BarcodeTypeId));
                    item.AddAttribute(279, "ChildContent", (RenderFragment)(dropDown =>
                    {
                        // The barcode types are loaded from the relative endpoint
                        // api/BarcodeSetup/BarcodeTypes through Syncfusion's WebApiAdaptor, which
                        // expects a response carrying Items and Count.
                        dropDown.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(280);
                        dropDown.AddComponentParameter(281, "Adaptor", Syncfusion.Blazor.Adaptors.WebApiAdaptor);
                        dropDown.AddComponentParameter(282, "Url", "api/BarcodeSetup/BarcodeTypes");
                        dropDown.CloseComponent();
                        dropDown.AddMarkupContent(283, "\n                             ");
                        dropDown.OpenComponent<DropDownListFieldSettings>(284);
                        // Each type is listed by its BarcodePrintType text and stored by its byte
                        // Id in EditBarcode.BarcodeTypeId.
                        dropDown.AddComponentParameter(285, "Text", "BarcodePrintType");
                        dropDown.AddComponentParameter(286, "Value", "Id");
                        dropDown.CloseComponent();
                        dropDown.AddMarkupContent(287, "\n                             ");
                        dropDown.OpenComponent<DropDownListEvents<byte, BarcodeTypeDto>>(288);
                        // ValueChange also calls BarcodeTypeSelect with the old and new selection,
                        // on top of the two-way binding.
                        dropDown.AddComponentParameter(289, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<byte, BarcodeTypeDto>>(this, BarcodeTypeSelect));
                        dropDown.CloseComponent();
                    }));
                    item.CloseComponent();
                    return;
                }
                item.OpenElement(290, "h3");
                item.OpenElement(291, "b");
                // For an existing barcode, the type is shown as the dictionary value looked up for
                // EditBarcode.BarcodePrintType.
                item.AddContent(292, DictionarySrv.GetDictionaryValue(EditBarcode.BarcodePrintType));
                item.CloseElement();
                item.CloseElement();
            }));
            content.CloseComponent();
            content.AddMarkupContent(293, "\n\n                 ");

            content.OpenComponent<GridItem>(294);
            content.AddAttribute(295, "NameTemplate", (RenderFragment)(name =>
            {
                name.OpenElement(296, "span");
                name.AddAttribute(297, "style", "font-size: 1.4rem; font-weight: bold;");
                name.AddContent(298, TranslateTxt("Barcode"));
                name.AddMarkupContent(299, ":\n                         ");
                name.CloseElement();
            }));
            content.AddAttribute(300, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(301, "div");
                item.AddAttribute(302, "style", "width: 100%");
                // With OpensOn set to Custom, hovering does not open the tooltip. It appears only
                // when the captured BarcodeTooltip reference is opened from code, showing
                // BarcodeTooltipMsg over #bardiv and closing 1000 ms after it is told to close.
                item.OpenComponent<Popups.SfTooltip>(303);
                item.AddComponentParameter(304, "ID", "bartooltip");
                // The tooltip sits bottom-left in right-to-left layouts and bottom-right
                // otherwise, so it stays under the text box.
                item.AddComponentParameter(305, "Position", _languageHelper.IsRTL ? Popups.Position.BottomLeft : Popups.Position.BottomRight);
                item.AddComponentParameter(306, "Target", "#bardiv");
                item.AddComponentParameter(307, "CloseDelay", 1000d);
                item.AddComponentParameter(308, "OpensOn", "Custom");
                item.AddComponentParameter(309, "Content", BarcodeTooltipMsg);
                item.AddAttribute(310, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenElement(311, "div");
                    tooltip.AddAttribute(312, "id", "bardiv");
                    tooltip.OpenComponent<Inputs.SfTextBox>(313);
                    // The text box is editable only when enableBarcodeEdit is true and the type Id
                    // is not 2. The placeholder on the next line tests the same type Id, so the
                    // two must change together.
                    tooltip.AddComponentParameter(314, "Enabled", enableBarcodeEdit && EditBarcode.BarcodeTypeId != 2);
                    tooltip.AddComponentParameter(315, "HtmlAttributes", MaxBarcodeChars);
                    tooltip.AddComponentParameter(316, "Placeholder", TranslateTxt(EditBarcode.BarcodeTypeId == 2 ? "Will be Auto-Generated" : "Barcodes with less than 4 digits will be auto generated"));
                    tooltip.AddComponentParameter(317, "Value", EditBarcode.Barcode);
                    tooltip.AddComponentParameter(318, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditBarcode.Barcode = value));
                    tooltip.AddComponentParameter(319, "ValueExpression", (Expression<Func<string>>)(() => EditBarcode.Barcode));
                    // BarcodeTextBox gives inherited code a handle on this input.
                    tooltip.AddComponentReferenceCapture(320, value => BarcodeTextBox = (Inputs.SfTextBox)value);
                    tooltip.CloseComponent();
                    tooltip.CloseElement();
                }));
                item.AddComponentReferenceCapture(321, value => BarcodeTooltip = (Popups.SfTooltip)value);
                item.CloseComponent();
                item.CloseElement();
            }));
            content.CloseComponent();

            // Shown only for system-generated barcodes, as a disabled, read-only indicator. Its
            // binding cannot fire while it is disabled.
            if (EditBarcode.IsSystemGenerated)
            {
                content.OpenComponent<GridItem>(322);
                content.AddAttribute(323, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<Buttons.SfCheckBox<bool>>(324);
                    item.AddComponentParameter(325, "Disabled", true);
                    item.AddComponentParameter(326, "Label", TranslateTxt("System Generated"));
                    item.AddComponentParameter(327, "LabelPosition", Buttons.LabelPosition.After);
                    item.AddComponentParameter(328, "Checked", EditBarcode.IsSystemGenerated);
                    item.AddComponentParameter(329, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => EditBarcode.IsSystemGenerated = value));
                    item.AddComponentParameter(330, "CheckedExpression", (Expression<Func<bool>>)(() => EditBarcode.IsSystemGenerated));
                    item.CloseComponent();
                }));
                content.CloseComponent();
            }

            content.OpenComponent<GridItem>(331);
            content.AddComponentParameter(332, "Name", TranslateTxt("Description"));
            content.AddAttribute(333, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<Inputs.SfTextBox>(334);
                item.AddComponentParameter(335, "Enabled", true);
                item.AddComponentParameter(336, "HtmlAttributes", MaxBarcodeDescriptionChars);
                item.AddComponentParameter(337, "Placeholder", TranslateTxt("Leave empty to autogenerate"));
                item.AddComponentParameter(338, "Value", EditBarcode.ShortDescription);
                item.AddComponentParameter(339, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditBarcode.ShortDescription = value));
                item.AddComponentParameter(340, "ValueExpression", (Expression<Func<string>>)(() => EditBarcode.ShortDescription));
                item.CloseComponent();
            }));
            content.CloseComponent();
            content.AddMarkupContent(341, "\n                 ");

            // Uses the same attributes and empty-means-autogenerate hint as the description above,
            // bound to ForeignDescription.
            content.OpenComponent<GridItem>(342);
            content.AddComponentParameter(343, "Name", TranslateTxt("Foreign Description"));
            content.AddAttribute(344, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<Inputs.SfTextBox>(345);
                item.AddComponentParameter(346, "Enabled", true);
                item.AddComponentParameter(347, "HtmlAttributes", MaxBarcodeDescriptionChars);
                item.AddComponentParameter(348, "Placeholder", TranslateTxt("Leave empty to autogenerate"));
                item.AddComponentParameter(349, "Value", EditBarcode.ForeignDescription);
                item.AddComponentParameter(350, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditBarcode.ForeignDescription = value));
                item.AddComponentParameter(351, "ValueExpression", (Expression<Func<string>>)(() => EditBarcode.ForeignDescription));
                item.CloseComponent();
            }));
            content.CloseComponent();

            // The expiry-date field is rendered only for products where Expires is true.
            if (Expires)
            {
                content.OpenElement(352, "div");
                content.AddAttribute(353, "class", "row");
                content.OpenComponent<GridItem>(354);
                content.AddComponentParameter(355, "Name", TranslateTxt("Expiry Date"));
                content.AddAttribute(356, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(357, "div");
                    item.AddAttribute(358, "style", "width: 100%");
                    item.OpenComponent<Popups.SfTooltip>(359);
                    item.AddComponentParameter(360, "ID", "bartooltip");
                    item.AddComponentParameter(361, "Target", "#bardiv");
                    item.AddComponentParameter(362, "CloseDelay", 1000d);
                    item.AddComponentParameter(363, "OpensOn", "Custom");
                    item.AddComponentParameter(364, "Content", TranslateTxt("Expiry Date is Required"));
                    item.AddAttribute(365, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenElement(366, "div");
                        tooltip.AddAttribute(367, "id", "bardiv");
                        tooltip.OpenComponent<Calendars.SfDatePicker<DateTime?>>(368);
                        tooltip.AddComponentParameter(369, "Format", "dd-MM-yyyy");
                        // Min is today's date at midnight, from the clock of the machine running
                        // the component. Earlier days cannot be picked, and dropping the time of
                        // day keeps today itself selectable.
                        tooltip.AddComponentParameter(370, "Min", new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
                        tooltip.AddComponentParameter(371, "Value", EditBarcode.ExpiryDate);
                        tooltip.AddComponentParameter(372, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => EditBarcode.ExpiryDate = value));
                        tooltip.AddComponentParameter(373, "ValueExpression", (Expression<Func<DateTime?>>)(() => EditBarcode.ExpiryDate));
                        tooltip.CloseComponent();
                        tooltip.CloseElement();
                    }));
                    // ExpiryDateTooltip is opened from code, as OpensOn is Custom, to show "Expiry
                    // Date is Required" under the date picker.
                    item.AddComponentReferenceCapture(374, value => ExpiryDateTooltip = (Popups.SfTooltip)value);
                    item.CloseComponent();
                    item.CloseElement();
                }));
                content.CloseComponent();
                content.CloseElement();
            }

            content.CloseElement();
        }

        /// <summary>
        /// A modal that can be dragged but not resized, 450px wide. It has no header template and
        /// its visibility is two-way bound to RetailEditDialog.
        /// </summary>
        private void BuildRetailDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Popups.SfDialog>(383);
            builder.AddComponentParameter(384, "IsModal", true);
            builder.AddComponentParameter(385, "ShowCloseIcon", true);
            builder.AddComponentParameter(386, "CloseOnEscape", true);
            builder.AddComponentParameter(387, "AllowDragging", true);
            builder.AddComponentParameter(388, "Width", "450px");
            builder.AddComponentParameter(389, "Visible", RetailEditDialog);
            // Writes false back when the user closes the dialog, so a later open can set
            // RetailEditDialog to true again.
            builder.AddComponentParameter(390, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => RetailEditDialog = value));
            builder.AddAttribute(391, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<Popups.DialogTemplates>(392);
                dialog.AddAttribute(393, "Content", (RenderFragment)BuildRetailDialogContent);
                dialog.CloseComponent();
                dialog.AddMarkupContent(451, "\n     ");
                dialog.OpenComponent<Popups.DialogButtons>(452);
                dialog.AddAttribute(453, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<Popups.DialogButton>(454);
                    buttons.AddComponentParameter(455, "IsPrimary", true);
                    // The primary Save button calls SaveRetailPrice with the click arguments.
                    buttons.AddComponentParameter(456, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveRetailPrice));
                    buttons.AddComponentParameter(457, "Content", TranslateTxt("Save"));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The master-grid div lays the fields out in two columns up to 350px wide, or in one
        /// column below 900px.
        /// </summary>
        private void BuildRetailDialogContent(RenderTreeBuilder content)
        {
            content.OpenElement(394, "div");
            content.AddAttribute(395, "class", "master-grid");

            content.OpenComponent<GridItem>(396);
            content.AddComponentParameter(397, "Name", TranslateTxt("Price Group"));
            content.AddAttribute(398, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(399, "b");
                // Price group and unit are shown read-only. Only the price and the profit
                // percentage can be edited.
                item.AddContent(400, EditingRetail.PriceGroupName);
                item.CloseElement();
            }));
            content.CloseComponent();
            content.AddMarkupContent(401, "\n                 ");

            content.OpenComponent<GridItem>(402);
            content.AddComponentParameter(403, "Name", TranslateTxt("Unit"));
            content.AddAttribute(404, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(405, "b");
                item.AddContent(406, EditingRetail.UnitName);
                item.CloseElement();
            }));
            content.CloseComponent();
            content.AddMarkupContent(407, "\n                 ");

            content.OpenComponent<GridItem>(408);
            content.AddAttribute(409, "NameTemplate", (RenderFragment)(name =>
            {
                // TaxPolicy chooses the suffix. When true the label reads "Retail Price (Tax
                // Inclusive): ", otherwise "(Tax Exclusive)", with both phrases passed through
                // TranslateTxt.
                string taxLabel = TaxPolicy ? "(" + TranslateTxt("Tax Inclusive") + ")" : "(" + TranslateTxt("Tax Exclusive") + ")";
                name.OpenElement(410, "b");
                name.AddAttribute(411, "style", "font-size:1.5rem;");
                name.AddContent(412, TranslateTxt("Retail Price"));
                name.AddContent(413, " ");
                name.AddContent(414, taxLabel);
                name.AddContent(415, ": ");
                name.CloseElement();
            }));
            content.AddAttribute(416, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MdNumericTextBox<decimal?>>(417);
                // Changing the price calls ProfitFromPrice, while the profit box below calls
                // PriceFromProfit, so the two inputs are linked in both directions through those
                // handlers.
                item.AddComponentParameter(418, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, ProfitFromPrice));
                item.AddComponentParameter(419, "Enabled", true);
                // The price is a nullable decimal bound with Value and ValueChanged only. Unlike
                // the other inputs, no ValueExpression is passed.
                item.AddComponentParameter(420, "Value", EditingRetail.Retail);
                item.AddComponentParameter(421, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => EditingRetail.Retail = value));
                item.CloseComponent();
            }));
            content.CloseComponent();
            content.AddMarkupContent(422, "\n                ");

            content.OpenComponent<GridItem>(423);
            content.AddComponentParameter(424, "Name", TranslateTxt("Cost"));
            content.AddAttribute(425, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(426, "b");
                // ProductCost is boxed to object and shown exactly as stored, without rounding to
                // decimalplaces.
                item.AddContent(427, (object)ProductCost);
                item.CloseElement();
            }));
            content.CloseComponent();
            content.AddMarkupContent(428, "\n                ");

            content.OpenComponent<GridItem>(429);
            content.AddAttribute(430, "NameTemplate", (RenderFragment)(name =>
            {
                name.OpenElement(431, "b");
                name.AddAttribute(432, "style", "font-size:1.5rem;");
                name.AddContent(433, TranslateTxt("Profit Percentage"));
                name.AddMarkupContent(434, " (%)\n");
                // The "[after tax]" note is added only when SalesTax is not null.
                if (SalesTax != null)
                {
                    name.OpenElement(435, "b");
                    name.AddContent(436, "[");
                    name.AddContent(437, TranslateTxt("after tax"));
                    name.AddContent(438, "]");
                    name.CloseElement();
                }
                name.CloseElement();
            }));
            content.AddAttribute(439, "ChildContent", (RenderFragment)(item =>
            {
                // A profit percentage is only offered when there is a positive cost to measure it
                // against. A cost of zero or less shows the red message instead.
                if (ProductCost > 0)
                {
                    item.OpenComponent<Inputs.SfNumericTextBox<double>>(440);
                    item.AddComponentParameter(441, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, PriceFromProfit));
                    item.AddComponentParameter(442, "Enabled", true);
                    item.AddComponentParameter(443, "Placeholder", TranslateTxt("Retail Price"));
                    item.AddComponentParameter(444, "FloatLabelType", Inputs.FloatLabelType.Never);
                    // profitPercent is a double while Retail is a decimal?, so PriceFromProfit and
                    // ProfitFromPrice convert between the two types.
                    item.AddComponentParameter(445, "Value", EditingRetail.profitPercent);
                    item.AddComponentParameter(446, "ValueChanged", EventCallback.Factory.Create<double>(this, value => EditingRetail.profitPercent = value));
                    item.AddComponentParameter(447, "ValueExpression", (Expression<Func<double>>)(() => EditingRetail.profitPercent));
                    item.CloseComponent();
                    return;
                }
                item.OpenElement(448, "label");
                item.AddAttribute(449, "style", "color:red;");
                item.AddContent(450, TranslateTxt("No Available Cost to calculate profit percentage"));
                item.CloseElement();
            }));
            content.CloseComponent();

            // Closes the master-grid div opened at the top of the dialog body.
            content.CloseElement();
        }
    }
}
