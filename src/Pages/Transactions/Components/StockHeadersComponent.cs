/*
 * Renders a stock-document header list. When Render is true, a PageTemplate is filled with an
 * optional add button, a search bar, an optional print list and a Syncfusion grid. The grid loads
 * TransactionHeaderParentView rows from DataUrl through a WebApiAdaptor. Query, page size, column
 * choices and filter values come from inherited members such as GridQuery, PageSize, ShowSupplier,
 * IsCustomer and HeaderFilter, and grid events go back to inherited handlers like OnActionBegin
 * and RowDoubleClick. Filter templates write straight into HeaderFilter. A TransactionDetailsModal
 * is rendered after the page in every case, and its reference is captured for the row eye buttons.
 */
#pragma warning disable 1591

using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using ColumnType = Syncfusion.Blazor.Grids.ColumnType;
using FilterType = Syncfusion.Blazor.Grids.FilterType;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Pages.Transactions.Components
{
    /// <summary>
    /// Holds only the markup. All state and handlers except the injected language helper come from
    /// StockHeadersComponentBase.
    /// </summary>
    public class StockHeadersComponent : StockHeadersComponentBase
    {
        #nullable disable
        /// <summary>
        /// Each builder call carries a literal sequence number that Blazor's diff uses to match
        /// frames between renders. New markup needs its own constant number that no other call site
        /// uses, never a computed one, or updates can land on the wrong frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When Render is false, only the details modal is emitted. The page, the grid and the
            // grid reference capture are all skipped, so this render does not set GrnGrid.
            if (Render)
            {
                builder.OpenComponent<GaldaTra.Common.Layouts.PageTemplate>(0);
                builder.AddAttribute(1, "TopLeft", (RenderFragment)(topLeft => { }));
                builder.AddAttribute(2, "TopCenter", (RenderFragment)(topCenter =>
                {
                    // TopCenterContent is whatever the inherited member supplies. It is placed
                    // unchanged into the template's top-centre slot.
                    topCenter.AddContent(3, TopCenterContent);
                }));
                builder.AddAttribute(4, "BottomLeft", (RenderFragment)(bottomLeft =>
                {
                    bottomLeft.OpenElement(5, "div");
                    bottomLeft.AddAttribute(6, "class", "d-flex gap-2 align-items-center");
                    // The button needs an ADD key in Perms, a CallerId other than 3 or 4, and a
                    // DocumentTypeId other than 44. For example, CallerId 2 with DocumentTypeId 11
                    // and ADD granted shows it. CallerId 3 leaves only the empty flex div.
                    if (Perms.ContainsKey("ADD") && CallerId != 3 && CallerId != 4 && DocumentTypeId != 44)
                    {
                        bottomLeft.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(7);
                        bottomLeft.AddComponentParameter(8, "IconClass", "fa-solid fa-plus");
                        // Creating the callback with this as receiver makes Blazor re-render this
                        // component after AddNewHeader runs.
                        bottomLeft.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, AddNewHeader));
                        bottomLeft.AddAttribute(10, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(11, TranslateTxt("Add New"));
                        }));
                        bottomLeft.CloseComponent();
                    }
                    bottomLeft.CloseElement();
                }));
                builder.AddAttribute(12, "BottomRight", (RenderFragment)(bottomRight =>
                {
                    bottomRight.OpenElement(13, "div");
                    bottomRight.AddAttribute(14, "style", "display:flex; gap:1rem;");
                    // The placeholder wording switches between customer and supplier by
                    // IsCustomer, so it matches the party column shown in the grid.
                    string placeHolder = IsCustomer
                        ? TranslateTxt("Search by: Ref#, Customer, Location.")
                        : TranslateTxt("Search by: Ref#, Supplier, Location.");
                    bottomRight.OpenComponent<GaldaTra.Common.Components.Input.SearchBar2>(15);
                    bottomRight.AddComponentParameter(16, "PlaceHolder", placeHolder);
                    // Each search-bar change passes its text to the inherited OnSearch.
                    bottomRight.AddComponentParameter(17, "OnChange", EventCallback.Factory.Create<string>(this, OnSearch));
                    bottomRight.CloseComponent();
                    // The print list appears only for document type 11 and always targets the
                    // fixed Grn list endpoint.
                    if (DocumentTypeId == 11)
                    {
                        bottomRight.OpenComponent<GaldaTra.Common.Components.Utilities.PrintReportList<TransactionHeaderParentView>>(18);
                        bottomRight.AddComponentParameter(19, "URL", "api/Grn/ListDocumentHeaders");
                        // The grid is handed over as a lambda so it reads GrnGrid when invoked.
                        // The field is only assigned by the reference capture after the grid
                        // renders, so it can still be null during the first render.
                        bottomRight.AddComponentParameter(20, "GetGrid", new Func<SfGrid<TransactionHeaderParentView>>(() => GrnGrid));
                        // An anonymous object carries the current DocumentTypeId as the print
                        // list's extra parameter.
                        bottomRight.AddComponentParameter(21, "ObjectPatameter", new { DocumentTypeId });
                        bottomRight.CloseComponent();
                    }
                    bottomRight.CloseElement();
                }));
                builder.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<SfGrid<TransactionHeaderParentView>>(23);
                    // A null grid id becomes an empty string. With EnablePersistence on,
                    // Syncfusion keys saved grid state by this ID, so lists that should keep
                    // separate layouts need separate ids.
                    content.AddComponentParameter(24, "ID", GetGridId() ?? "");
                    content.AddComponentParameter(25, "ShowColumnChooser", true);
                    content.AddComponentParameter(26, "AllowFiltering", true);
                    content.AddComponentParameter(27, "AllowResizing", true);
                    content.AddComponentParameter(28, "AllowPaging", true);
                    content.AddComponentParameter(29, "AllowReordering", true);
                    content.AddComponentParameter(30, "EnablePersistence", true);
                    content.AddComponentParameter(31, "AllowGrouping", true);
                    // GridQuery is passed as the grid's Query, which the data manager applies to
                    // each request it sends to DataUrl.
                    content.AddComponentParameter(32, "Query", GridQuery);
                    content.AddComponentParameter(33, "AllowSorting", true);
                    content.AddComponentParameter(34, "AllowTextWrap", true);
                    content.AddComponentParameter(35, "Height", "100%");
                    content.AddAttribute(36, "ChildContent", (RenderFragment)(grid =>
                    {
                        // Editing, deleting and adding are all off, so rows are opened by double
                        // click or the caller-4 buttons instead.
                        grid.OpenComponent<GridEditSettings>(37);
                        grid.AddComponentParameter(38, "AllowEditing", false);
                        grid.AddComponentParameter(39, "AllowDeleting", false);
                        grid.AddComponentParameter(40, "AllowAdding", false);
                        grid.CloseComponent();

                        grid.OpenComponent<GridTextWrapSettings>(42);
                        grid.AddComponentParameter(43, "WrapMode", WrapMode.Content);
                        grid.CloseComponent();

                        grid.OpenComponent<GridFilterSettings>(45);
                        grid.AddComponentParameter(46, "Type", FilterType.Menu);
                        grid.CloseComponent();

                        grid.OpenComponent<GridPageSettings>(48);
                        // PageCount sets how many page numbers the pager shows. The rows per page
                        // come from the inherited PageSize.
                        grid.AddComponentParameter(49, "PageCount", 5);
                        grid.AddComponentParameter(50, "PageSize", PageSize);
                        grid.CloseComponent();

                        grid.OpenComponent<GridGroupSettings>(52);
                        // The context is cast to CaptionTemplateContext, with an empty one as
                        // fallback. For example, grouping by Status with key 2 over three rows
                        // gives "Grouped By Status : [2] - 3 items".
                        grid.AddAttribute(53, "CaptionTemplate", (RenderFragment<object>)(context => caption =>
                        {
                            var group = context as CaptionTemplateContext ?? new CaptionTemplateContext();
                            string captionText = $"Grouped By {group.HeaderText} : [{group.Key}] - {group.Count} items";
                            // The Arabic caption is used only when the helper's language code
                            // lowercases to "ar". Every other code keeps the English text.
                            if (_languageHelper.LangCode.ToLower() == "ar")
                            {
                                captionText = $"مجمعة حسب {group.HeaderText} : [{group.Key}] - {group.Count} عناصر";
                            }
                            caption.OpenElement(54, "b");
                            caption.AddContent(55, captionText);
                            caption.CloseElement();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<GridEvents<TransactionHeaderParentView>>(57);
                        // A double click passes the row's Id and ReferenceNumber to
                        // RowDoubleClick, the same call made by the check button below.
                        grid.AddComponentParameter(58, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<TransactionHeaderParentView>>(this, args =>
                        {
                            RowDoubleClick(args.RowData.Id, args.RowData.ReferenceNumber);
                        }));
                        // OnActionBegin receives grid actions before the grid performs them.
                        grid.AddComponentParameter(59, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<TransactionHeaderParentView>>(this, OnActionBegin));
                        grid.CloseComponent();

                        // With Offline false, paging, sorting, filtering and grouping are each
                        // sent to DataUrl in WebApiAdaptor's query format, and the server is
                        // expected to answer with the page items and a total count.
                        grid.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(61);
                        grid.AddComponentParameter(62, "Offline", false);
                        grid.AddComponentParameter(63, "Adaptor", Syncfusion.Blazor.Adaptors.WebApiAdaptor);
                        grid.AddComponentParameter(64, "Url", DataUrl);
                        grid.CloseComponent();

                        grid.OpenComponent<GridColumns>(66);
                        grid.AddAttribute(67, "ChildContent", (RenderFragment)(columns =>
                        {
                            columns.OpenComponent<GridColumn>(68);
                            columns.AddComponentParameter(69, "Field", "ReferenceNumber");
                            columns.AddComponentParameter(70, "HeaderText", TranslateTxt("Reference Number"));
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(72);
                            // The column sorts and filters on TargetLocationId while the template
                            // shows TargetLocationName. The header text comes from
                            // GetTargetLocationColumnName(false) and is then translated.
                            columns.AddComponentParameter(73, "Field", "TargetLocationId");
                            columns.AddComponentParameter(74, "HeaderText", TranslateTxt(GetTargetLocationColumnName(false)));
                            columns.AddAttribute(75, "Template", (RenderFragment<object>)(context => cell =>
                            {
                                // If the context is not a TransactionHeaderParentView, a fresh
                                // empty view is used, so the cell renders an empty span instead of
                                // failing.
                                var row = context as TransactionHeaderParentView ?? new TransactionHeaderParentView();
                                cell.OpenElement(76, "span");
                                cell.AddContent(77, row.TargetLocationName);
                                cell.CloseElement();
                            }));
                            // The location filter is a drop-down over UserLocations that shows
                            // LocationName and stores the short LocationId in
                            // HeaderFilter.LocationId. ValueExpression completes Blazor's two-way
                            // binding pattern alongside Value and ValueChanged.
                            columns.AddAttribute(78, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                            {
                                filter.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<short, UserLocationAccessView>>(79);
                                filter.AddComponentParameter(80, "Enabled", true);
                                filter.AddComponentParameter(81, "DataSource", UserLocations);
                                filter.AddComponentParameter(82, "Value", HeaderFilter.LocationId);
                                filter.AddComponentParameter(83, "ValueChanged", EventCallback.Factory.Create<short>(this, value => HeaderFilter.LocationId = value));
                                filter.AddComponentParameter(84, "ValueExpression", (Expression<Func<short>>)(() => HeaderFilter.LocationId));
                                filter.AddAttribute(85, "ChildContent", (RenderFragment)(dropDown =>
                                {
                                    dropDown.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(86);
                                    dropDown.AddComponentParameter(87, "Text", "LocationName");
                                    dropDown.AddComponentParameter(88, "Value", "LocationId");
                                    dropDown.CloseComponent();
                                }));
                                filter.CloseComponent();
                            }));
                            columns.CloseComponent();

                            // A Reason column is added only for document type 14.
                            if (DocumentTypeId == 14)
                            {
                                columns.OpenComponent<GridColumn>(89);
                                columns.AddComponentParameter(90, "Field", "Reason");
                                columns.AddComponentParameter(91, "HeaderText", TranslateTxt("Reason"));
                                columns.CloseComponent();
                            }

                            columns.OpenComponent<GridColumn>(92);
                            columns.AddComponentParameter(93, "Field", "Remarks");
                            columns.AddComponentParameter(94, "HeaderText", TranslateTxt("Description"));
                            columns.CloseComponent();

                            // Party, currency and total columns appear only when ShowSupplier is
                            // true. A customer list shows SupplierName as plain text, while a
                            // supplier list filters by SupplierId through a supplier search box.
                            if (ShowSupplier)
                            {
                                if (IsCustomer)
                                {
                                    columns.OpenComponent<GridColumn>(95);
                                    columns.AddComponentParameter(96, "Field", "SupplierName");
                                    columns.AddComponentParameter(97, "HeaderText", TranslateTxt("Customer"));
                                    columns.CloseComponent();
                                }
                                else
                                {
                                    columns.OpenComponent<GridColumn>(98);
                                    columns.AddComponentParameter(99, "Field", "SupplierId");
                                    columns.AddComponentParameter(100, "HeaderText", TranslateTxt("Supplier"));
                                    columns.AddAttribute(101, "Template", (RenderFragment<object>)(context => cell =>
                                    {
                                        var row = context as TransactionHeaderParentView ?? new TransactionHeaderParentView();
                                        cell.OpenElement(102, "span");
                                        cell.AddContent(103, row.SupplierName);
                                        cell.CloseElement();
                                    }));
                                    columns.AddAttribute(104, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                                    {
                                        filter.OpenComponent<GaldaTra.Common.Components.SearchBoxes.SearchSuppliers>(105);
                                        filter.AddComponentParameter(106, "AllowAdding", false);
                                        // The supplier filter binds a nullable int, so clearing
                                        // the box can set HeaderFilter.SupplierId back to null.
                                        filter.AddComponentParameter(107, "SupplierIdValue", HeaderFilter.SupplierId);
                                        filter.AddComponentParameter(108, "SupplierIdValueChanged", EventCallback.Factory.Create<int?>(this, value => HeaderFilter.SupplierId = value));
                                        filter.CloseComponent();
                                    }));
                                    columns.CloseComponent();
                                }

                                columns.OpenComponent<GridColumn>(109);
                                columns.AddComponentParameter(110, "Field", "CurrencyId");
                                columns.AddComponentParameter(111, "HeaderText", TranslateTxt("Currency"));
                                columns.AddAttribute(112, "Template", (RenderFragment<object>)(context => cell =>
                                {
                                    var row = context as TransactionHeaderParentView ?? new TransactionHeaderParentView();
                                    cell.OpenElement(113, "span");
                                    cell.AddContent(114, row.CurrencyName);
                                    cell.CloseElement();
                                }));
                                columns.AddAttribute(115, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                                {
                                    filter.OpenComponent<GaldaTra.Common.Components.SearchBoxes.SearchCurrencies>(116);
                                    filter.AddComponentParameter(117, "CurrencyId", HeaderFilter.CurrencyId);
                                    // The currency filter is not two-way bound. The chosen
                                    // Currencies object goes to ChangeInCurrency, which is left to
                                    // update the filter state.
                                    filter.AddComponentParameter(118, "CurrencySelected", EventCallback.Factory.Create<Currencies>(this, ChangeInCurrency));
                                    filter.CloseComponent();
                                }));
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(120);
                                columns.AddComponentParameter(121, "Field", "TotalAmountForList");
                                columns.AddComponentParameter(122, "HeaderText", TranslateTxt("Total Amount"));
                                columns.AddComponentParameter(123, "AllowSearching", false);
                                // TotalAmountVisibility decides whether the total column shows,
                                // and AllowSearching false keeps it out of searches.
                                columns.AddComponentParameter(124, "Visible", TotalAmountVisibility);
                                columns.AddAttribute(125, "Template", (RenderFragment<object>)(context => cell =>
                                {
                                    var row = context as TransactionHeaderParentView;
                                    // The total is formatted with exactly three decimals, so 12.5
                                    // becomes "12.500".
                                    string amount = string.Format("{0:0.000}", row.TotalAmountForList);
                                    cell.OpenElement(126, "span");
                                    cell.AddContent(127, amount);
                                    cell.CloseElement();
                                }));
                                columns.CloseComponent();
                            }

                            columns.OpenComponent<GridColumn>(128);
                            columns.AddComponentParameter(129, "Field", "DocumentDate");
                            columns.AddComponentParameter(130, "HeaderText", TranslateTxt("Date"));
                            columns.AddComponentParameter(131, "AllowSearching", false);
                            // Format "d" shows the culture's short date. The filter uses a
                            // DateTime picker bound to HeaderFilter.Date.
                            columns.AddComponentParameter(132, "Format", "d");
                            columns.AddComponentParameter(133, "Type", ColumnType.DateTime);
                            columns.AddAttribute(134, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                            {
                                filter.OpenComponent<Syncfusion.Blazor.Calendars.SfDatePicker<DateTime>>(135);
                                filter.AddComponentParameter(136, "Value", HeaderFilter.Date);
                                filter.AddComponentParameter(137, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => HeaderFilter.Date = value));
                                filter.AddComponentParameter(138, "ValueExpression", (Expression<Func<DateTime>>)(() => HeaderFilter.Date));
                                filter.CloseComponent();
                            }));
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(140);
                            columns.AddComponentParameter(141, "Field", "ItemCounts");
                            columns.AddComponentParameter(142, "HeaderText", TranslateTxt("Item Count"));
                            columns.AddComponentParameter(143, "AllowSearching", false);
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(145);
                            columns.AddComponentParameter(146, "Field", "DocumentStatusId");
                            // The status column cannot be grouped. Cells render an InventoryStatus
                            // badge from DocumentStatusId.
                            columns.AddComponentParameter(147, "AllowGrouping", false);
                            columns.AddComponentParameter(148, "HeaderText", TranslateTxt("Status"));
                            columns.AddComponentParameter(149, "TextAlign", TextAlign.Justify);
                            columns.AddAttribute(150, "Template", (RenderFragment<object>)(context => cell =>
                            {
                                var row = context as TransactionHeaderParentView ?? new TransactionHeaderParentView();
                                cell.OpenComponent<GaldaTra.Common.Components.Utilities.InventoryStatus>(151);
                                cell.AddComponentParameter(152, "StatusId", row.DocumentStatusId);
                                cell.CloseComponent();
                            }));
                            columns.AddAttribute(153, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                            {
                                // The status filter lists DocumentStatusesPO by StatusName and
                                // stores the byte Id in HeaderFilter.StatusId.
                                filter.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<byte, DocumentStatus>>(154);
                                filter.AddComponentParameter(155, "Enabled", true);
                                filter.AddComponentParameter(156, "DataSource", DocumentStatusesPO);
                                filter.AddComponentParameter(157, "Value", HeaderFilter.StatusId);
                                filter.AddComponentParameter(158, "ValueChanged", EventCallback.Factory.Create<byte>(this, value => HeaderFilter.StatusId = value));
                                filter.AddComponentParameter(159, "ValueExpression", (Expression<Func<byte>>)(() => HeaderFilter.StatusId));
                                filter.AddAttribute(160, "ChildContent", (RenderFragment)(dropDown =>
                                {
                                    dropDown.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(161);
                                    dropDown.AddComponentParameter(162, "Text", "StatusName");
                                    dropDown.AddComponentParameter(163, "Value", "Id");
                                    dropDown.CloseComponent();
                                }));
                                filter.CloseComponent();
                            }));
                            columns.CloseComponent();

                            // CallerId 4 adds two button columns with no Field: a check button and
                            // an eye button.
                            if (CallerId == 4)
                            {
                                columns.OpenComponent<GridColumn>(164);
                                columns.AddComponentParameter(165, "AllowSearching", false);
                                columns.AddComponentParameter(166, "AllowGrouping", false);
                                columns.AddAttribute(167, "Template", (RenderFragment<object>)(context => cell =>
                                {
                                    // Each cell's lambda captures its own row, so a click acts on
                                    // the row where the button sits.
                                    var poDetail = context as TransactionHeaderParentView ?? new TransactionHeaderParentView();
                                    cell.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(168);
                                    cell.AddComponentParameter(169, "IconClass", "fa-sharp fa-regular fa-circle-check");
                                    cell.AddComponentParameter(170, "OnClick", EventCallback.Factory.Create(this, () =>
                                    {
                                        // The check button repeats the double-click path with the
                                        // same Id and ReferenceNumber.
                                        RowDoubleClick(poDetail.Id, poDetail.ReferenceNumber);
                                    }));
                                    cell.CloseComponent();
                                }));
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(171);
                                columns.AddComponentParameter(172, "AllowSearching", false);
                                columns.AddComponentParameter(173, "AllowGrouping", false);
                                columns.AddAttribute(174, "Template", (RenderFragment<object>)(context => cell =>
                                {
                                    var poDetail = context as TransactionHeaderParentView ?? new TransactionHeaderParentView();
                                    cell.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(175);
                                    cell.AddComponentParameter(176, "IconClass", "fa-regular fa-eye");
                                    cell.AddComponentParameter(177, "OnClick", EventCallback.Factory.Create(this, () =>
                                    {
                                        // The eye button opens the details modal for the row's Id
                                        // and DocumentTypeId. It relies on
                                        // TransactionDetailsModal, which is captured when the
                                        // modal at the end of the tree renders.
                                        TransactionDetailsModal.OpenModal(poDetail.Id, poDetail.DocumentTypeId);
                                    }));
                                    cell.CloseComponent();
                                }));
                                columns.CloseComponent();
                            }
                        }));
                        grid.CloseComponent();
                    }));
                    // GrnGrid is assigned here once the grid instance exists, and the print list's
                    // lambda reads it.
                    content.AddComponentReferenceCapture(178, value => GrnGrid = (SfGrid<TransactionHeaderParentView>)value);
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
            // The modal sits outside the Render check, so its reference is captured even when the
            // page body is hidden.
            builder.OpenComponent<GaldaTra.Common.Components.Dialogs.TransactionDetailsModal>(179);
            builder.AddComponentReferenceCapture(180, value => TransactionDetailsModal = (GaldaTra.Common.Components.Dialogs.TransactionDetailsModal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// The injected language helper is used here only to choose the group caption language.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private GaldaTra.Common.Helper.LanguageHelper _languageHelper { get; set; }
    }
}
#pragma warning restore 1591
