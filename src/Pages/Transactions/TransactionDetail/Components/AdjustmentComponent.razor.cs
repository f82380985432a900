/*
 * Renders a stock adjustment document page: a permission wrapper, a transaction layout with action
 * buttons, header fields, a grid of lines, and the dialogs used to search, create or pick
 * products. Every value shown and every handler called comes from members of
 * AdjustmentComponentbase, such as Header, the edit flags and the event handlers; this class only
 * lays out markup and wires callbacks to them. An unsaved document gets an editable batch grid
 * whose columns are built here, and a saved one gets AdjustmentDetailsGrid. The quantity column
 * templates work out book, entered and difference quantities from StockQuantity, Qty and the
 * QtyDiffChange and StockQuantityChange flags. The difference template also writes QtyDifference
 * and TotalCost back into each line as it renders.
 */
#pragma warning disable CS0436 // Type conflicts with imported type
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Caching.Memory;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Components.GridComponents.ImportExcel;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Components.Transactions;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.Products.CreateProducts;
using GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Products;
using SoldaRa.Shared.Helpers;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    /// <summary>
    /// Holds no state of its own. Render passes read base-class fields on every call, so a change
    /// made by a handler (for example EnableDetailsEdit) shows up on the next render without
    /// further wiring.
    /// </summary>
    public class AdjustmentComponent : AdjustmentComponentbase
    {
        /// <summary>
        /// The whole page sits inside Perm, which receives the screen code. Its ChildContent takes
        /// a permission dictionary, so Perm decides which permissions reach RenderContent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GaldaTra.Common.Components.Utilities.Perm>(0);
            builder.AddComponentParameter(1, "ScreenCode", "IIA");
            // The outer lambda receives the permission dictionary and the inner one receives the
            // builder. This curried form adapts RenderContent to the RenderFragment<T> shape that
            // Perm expects.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(permissions => content => RenderContent(content, permissions)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment that writes the translated key at the given sequence number. Button
        /// ChildContent slots take a fragment rather than a string, so labels go through this
        /// helper.
        /// </summary>
        private RenderFragment Text(int sequence, string key) => builder => builder.AddContent(sequence, TranslateTxt(key));

        private void RenderContent(RenderTreeBuilder builder, Dictionary<string, string> permissions)
        {
            // Perms is assigned before the render check, so the base class holds the latest
            // permissions even while nothing is drawn yet.
            Perms = permissions;
            // While render is false, nothing inside Perm is emitted, dialogs included. In that
            // state the SearchModal, ExpiryProductBarcodeSelect and CreateProductDialogRef
            // references are not captured yet.
            if (!render)
            {
                return;
            }

            // Sequence numbers are fixed literals because Blazor diffs render trees by sequence.
            // They must stay unique and unchanged within this builder. The gaps between slot
            // attributes (7, 23, 48, 55, 58, 127) leave room for the numbers used inside each
            // slot's fragment.
            builder.OpenComponent<TransactionDetailsLayout>(3);
            builder.AddComponentParameter(4, "DocumentTypeName", TranslateTxt("Adjustments"));
            builder.AddComponentParameter(5, "ListRoute", "/BO/Adjustments");
            builder.AddComponentParameter(6, "RefNo", Header.ReferenceNumber);
            // The permission dictionary is captured in the closure because a plain RenderFragment
            // only receives the builder.
            builder.AddAttribute(7, "LeftButtons", (RenderFragment)(buttons => RenderLeftButtons(buttons, permissions)));
            builder.AddAttribute(23, "RightButtons", (RenderFragment)RenderRightButtons);
            builder.AddAttribute(48, "HeaderLeft", (RenderFragment)RenderHeaderLeft);
            builder.AddAttribute(55, "HeaderRight", (RenderFragment)RenderHeaderRight);
            builder.AddAttribute(58, "HeaderInfo", (RenderFragment)RenderHeaderInfo);
            builder.AddAttribute(127, "GridDiv", (RenderFragment)RenderGridDiv);
            builder.CloseComponent();

            // A product picked in the search dialog goes to SaveSearchedProduct. The captured
            // reference lets the base class open this dialog for a given row, for example through
            // ShowProductSearchModel.
            builder.OpenComponent<SearchProductComponent>(442);
            builder.AddComponentParameter(443, "OnProductSelected", EventCallback.Factory.Create<ProductForSearch>(this, SaveSearchedProduct));
            builder.AddComponentReferenceCapture(444, value => SearchModal = (SearchProductComponent)value);
            builder.CloseComponent();

            // Rendered with no parameters, so anything it shows is driven by its own state.
            builder.OpenComponent<ProductHistoryComponentV2<ProductForSearch>>(445);
            builder.CloseComponent();

            // A chosen barcode string is forwarded to NewBarcodeAdded, and the component reference
            // is kept so the base class can open the picker.
            builder.OpenComponent<ExpiryProductBarcodeSelect>(446);
            builder.AddComponentParameter(447, "BarcodeSelected", EventCallback.Factory.Create<string>(this, barcode => NewBarcodeAdded(barcode)));
            builder.AddComponentReferenceCapture(448, value => ExpiryProductBarcodeSelect = (ExpiryProductBarcodeSelect)value);
            builder.CloseComponent();

            // When the dialog reports a newly added product's SKU, NewProRefAdded receives it. The
            // reference is stored in CreateProductDialogRef.
            builder.OpenComponent<CreateProductDialog>(450);
            builder.AddComponentParameter(451, "ProductAddedSku", EventCallback.Factory.Create<string>(this, NewProRefAdded));
            builder.AddComponentReferenceCapture(452, value => CreateProductDialogRef = (CreateProductDialog)value);
            builder.CloseComponent();
        }

        private void RenderLeftButtons(RenderTreeBuilder builder, Dictionary<string, string> permissions)
        {
            // Edit Header appears only when all four hold: the page is not already in header-edit
            // mode, the status id is neither 21 nor 8, and the permission dictionary has the
            // "EDIT" key. Clicking it sets EnableDetailsEdit, so on the next render Save and
            // Discard replace it. At most one of the two button sets is visible at a time.
            if (!EnableDetailsEdit && Header.DocumentStatusId != 21 && Header.DocumentStatusId != 8 && permissions.ContainsKey("EDIT"))
            {
                builder.OpenComponent<MdButton>(8);
                builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => EnableDetailsEdit = true));
                builder.AddComponentParameter(10, "IconClass", "fa-solid fa-pen");
                builder.AddAttribute(11, "ChildContent", Text(12, "Edit Header"));
                builder.CloseComponent();
            }

            // Save and Discard are shown only while the header is in edit mode. Discard is wired
            // straight to the base Discard handler.
            if (EnableDetailsEdit)
            {
                builder.OpenComponent<MdButton>(13);
                builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, () => SaveBatchHandler()));
                builder.AddComponentParameter(15, "IconClass", "fa-solid fa-save");
                builder.AddAttribute(16, "ChildContent", Text(17, "Save"));
                builder.CloseComponent();

                builder.OpenComponent<MdButton>(18);
                builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, Discard));
                builder.AddComponentParameter(20, "IconClass", "fa-solid fa-times");
                builder.AddAttribute(21, "ChildContent", Text(22, "Discard Changes"));
                builder.CloseComponent();
            }
        }

        private void RenderRightButtons(RenderTreeBuilder builder)
        {
            // ShowPostButton decides visibility. The FullScreen loading type is passed to MdButton
            // along with the PostConfirmation handler.
            if (ShowPostButton())
            {
                builder.OpenComponent<MdButton>(24);
                builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, PostConfirmation));
                builder.AddComponentParameter(26, "LoadingType", MdButton.LoadingTypes.FullScreen);
                builder.AddAttribute(27, "ChildContent", Text(28, "POST"));
                builder.CloseComponent();
            }

            // Any reason category other than 1 shows the system-generated notice.
            // RenderReasonField uses the same test to lock the reason field, so the two stay
            // consistent. ChosenReasonType is dereferenced directly here, so it must be set before
            // this renders.
            if (ChosenReasonType.ReasonTypeCategoryId != 1)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "system-generated-text");
                builder.AddContent(32, TranslateTxt("System generated - Cannot Be modified"));
                builder.CloseElement();
            }

            // CheckShowDelete gates the button. Confirm is set to true on MdButton before Delete
            // is bound as the click handler.
            if (CheckShowDelete())
            {
                builder.OpenComponent<MdButton>(33);
                builder.AddComponentParameter(34, "Color", MdButton.Colors.Red);
                builder.AddComponentParameter(35, "Confirm", true);
                builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, Delete));
                builder.AddAttribute(37, "ChildContent", Text(38, "Delete"));
                builder.CloseComponent();
            }

            // CheckShowUnPost gates the button, and UnPost runs under the full-screen loading
            // type.
            if (CheckShowUnPost())
            {
                builder.OpenComponent<MdButton>(39);
                builder.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create(this, UnPost));
                builder.AddComponentParameter(41, "IconClass", "fa-solid fa-arrow-rotate-left");
                builder.AddComponentParameter(42, "LoadingType", MdButton.LoadingTypes.FullScreen);
                builder.AddAttribute(43, "ChildContent", Text(44, "UnPost"));
                builder.CloseComponent();
            }

            // The print control is only offered for a saved document. Its URL embeds POId: with
            // POId 57 it becomes "api/Grn/Header/57". The report id is DocumentTypeId.
            if (!isNew)
            {
                builder.OpenComponent<PrintReport>(45);
                builder.AddComponentParameter(46, "URL", $"api/Grn/Header/{POId}");
                builder.AddComponentParameter(47, "ReportId", DocumentTypeId);
                builder.CloseComponent();
            }
        }

        private void RenderHeaderLeft(RenderTreeBuilder builder)
        {
            // A saved document shows its reference number plus an audit-history control keyed by
            // Header.Id. The early return keeps the "Draft" label from also being drawn.
            if (!isNew)
            {
                builder.AddContent(49, Header.ReferenceNumber);
                builder.OpenComponent<TransactionHistory>(50);
                builder.AddComponentParameter(51, "Route", $"api/Grn/getStockHeaderAudits?stockHeaderId={Header.Id}");
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(52, "span");
            builder.AddContent(54, TranslateTxt("Draft"));
            builder.CloseElement();
        }

        private void RenderHeaderRight(RenderTreeBuilder builder)
        {
            // The status badge needs a stored status, so it appears only for saved documents.
            if (!isNew)
            {
                builder.OpenComponent<InventoryStatus>(56);
                builder.AddComponentParameter(57, "StatusId", Header.DocumentStatusId);
                builder.CloseComponent();
            }
        }

        private void RenderHeaderInfo(RenderTreeBuilder builder)
        {
            // Header info is made of four GridItem cells: reason, target location, date and
            // description.
            builder.OpenComponent<GridItem>(59);
            builder.AddComponentParameter(60, "Name", TranslateTxt("Reason"));
            builder.AddAttribute(61, "ChildContent", (RenderFragment)RenderReasonField);
            builder.CloseComponent();

            builder.OpenComponent<GridItem>(82);
            builder.AddComponentParameter(83, "Name", TranslateTxt("Target Location"));
            builder.AddAttribute(84, "ChildContent", (RenderFragment)RenderLocationField);
            builder.CloseComponent();

            builder.OpenComponent<GridItem>(99);
            builder.AddComponentParameter(100, "Name", TranslateTxt("Date"));
            builder.AddAttribute(101, "ChildContent", (RenderFragment)(dateBuilder =>
            {
                dateBuilder.OpenComponent<InvDatePicker<DateTime?>>(102);
                // The date picker is editable only in header-edit mode on an unapproved document.
                // Its ValueChanged writes the picked date straight into Header.DocumentDate, so
                // Discard in the base class is what undoes it.
                dateBuilder.AddComponentParameter(103, "Enabled", !IsApproved && EnableDetailsEdit);
                dateBuilder.AddComponentParameter(104, "Value", Header.DocumentDate);
                dateBuilder.AddComponentParameter(105, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Header.DocumentDate = value));
                dateBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridItem>(107);
            // The description cell spans the full row. Its label comes from RenderDescriptionName,
            // which adds a length counter.
            builder.AddComponentParameter(108, "SpanAll", true);
            builder.AddComponentParameter(109, "Name", TranslateTxt("Description"));
            builder.AddAttribute(110, "NameTemplate", (RenderFragment)RenderDescriptionName);
            builder.AddAttribute(119, "ChildContent", (RenderFragment)(remarksBuilder =>
            {
                remarksBuilder.OpenComponent<MdTextBox>(120);
                remarksBuilder.AddComponentParameter(121, "Enabled", EnableDetailsEdit);
                remarksBuilder.AddComponentParameter(122, "Multiline", true);
                // OnInput marks the document as changed on each keystroke, while ValueChanged
                // updates Header.Remarks. MaxLength uses the same MaxRemarksLength that the label
                // counter shows.
                remarksBuilder.AddComponentParameter(123, "OnInput", EventCallback.Factory.Create(this, () => IsChangesHappend = true));
                remarksBuilder.AddComponentParameter(124, "MaxLength", MaxRemarksLength);
                remarksBuilder.AddComponentParameter(125, "Value", Header.Remarks);
                remarksBuilder.AddComponentParameter(126, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Header.Remarks = value));
                remarksBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderReasonField(RenderTreeBuilder builder)
        {
            // There are three cases, checked in order. A category other than 1 shows
            // ChosenReasonType.Reason read-only, even on an unapproved document. An unapproved
            // category-1 document gets the dropdown. An approved one shows Header.Reason
            // read-only.
            if (ChosenReasonType.ReasonTypeCategoryId != 1)
            {
                builder.OpenComponent<SfTextBox>(62);
                builder.AddComponentParameter(63, "Enabled", false);
                builder.AddComponentParameter(64, "Value", ChosenReasonType.Reason);
                builder.CloseComponent();
                return;
            }

            if (!IsApproved)
            {
                builder.OpenComponent<SfDropDownList<byte?, ReasonTypes>>(65);
                // Inside this branch the dropdown is always visible, but it only accepts input
                // once header-edit mode is on.
                builder.AddComponentParameter(66, "Enabled", !IsApproved && EnableDetailsEdit);
                builder.AddComponentParameter(67, "DataSource", (IEnumerable<ReasonTypes>)ReasonsToChoose);
                builder.AddComponentParameter(68, "Value", Header.ReasonTypeId);
                builder.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<byte?>(this, value => Header.ReasonTypeId = value));
                // Value, ValueChanged and ValueExpression together form the two-way binding to
                // Header.ReasonTypeId. The ValueChange event inside ChildContent additionally
                // calls changesInReason after a selection.
                builder.AddComponentParameter(70, "ValueExpression", (Expression<Func<byte?>>)(() => Header.ReasonTypeId));
                builder.AddAttribute(71, "ChildContent", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<DropDownListEvents<byte?, ReasonTypes>>(72);
                    settings.AddComponentParameter(73, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<byte?, ReasonTypes>>(this, changesInReason));
                    settings.CloseComponent();
                    settings.OpenComponent<DropDownListFieldSettings>(75);
                    // Field settings map each ReasonTypes item's Reason property to the shown text
                    // and its Id to the bound byte? value.
                    settings.AddComponentParameter(76, "Text", "Reason");
                    settings.AddComponentParameter(77, "Value", "Id");
                    settings.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<SfTextBox>(78);
            builder.AddComponentParameter(79, "Enabled", false);
            builder.AddComponentParameter(80, "Value", Header.Reason);
            builder.CloseComponent();
        }

        private void RenderLocationField(RenderTreeBuilder builder)
        {
            // The location dropdown uses the same binding pattern as the reason list, over
            // UserLocations. Its value type is a non-nullable short, so Header.TargetLocationId
            // always holds a number, and after a pick changesInLocation is notified.
            builder.OpenComponent<SfDropDownList<short, UserLocationAccessView>>(85);
            builder.AddComponentParameter(86, "Enabled", !IsApproved && EnableDetailsEdit);
            builder.AddComponentParameter(87, "DataSource", (IEnumerable<UserLocationAccessView>)UserLocations);
            builder.AddComponentParameter(88, "Value", Header.TargetLocationId);
            builder.AddComponentParameter(89, "ValueChanged", EventCallback.Factory.Create<short>(this, value => Header.TargetLocationId = value));
            builder.AddComponentParameter(90, "ValueExpression", (Expression<Func<short>>)(() => Header.TargetLocationId));
            builder.AddAttribute(91, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListEvents<short, UserLocationAccessView>>(92);
                settings.AddComponentParameter(93, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<short, UserLocationAccessView>>(this, changesInLocation));
                settings.CloseComponent();
                settings.OpenComponent<DropDownListFieldSettings>(95);
                // Each UserLocationAccessView shows its LocationName, and its LocationId becomes
                // the bound value.
                settings.AddComponentParameter(96, "Text", "LocationName");
                settings.AddComponentParameter(97, "Value", "LocationId");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderDescriptionName(RenderTreeBuilder builder)
        {
            builder.OpenElement(111, "span");
            builder.AddContent(113, TranslateTxt("Description"));
            // The null-conditional chain yields null when Header or Remarks is null, and null > 0
            // is false, so the counter appears only for non-empty remarks. For example, 12
            // characters with MaxRemarksLength set to 250 renders "12 / 250".
            if (Header?.Remarks?.Length > 0)
            {
                builder.OpenElement(114, "span");
                builder.AddContent(116, Header.Remarks.Length);
                builder.AddContent(117, " / ");
                builder.AddContent(118, MaxRemarksLength);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void RenderGridDiv(RenderTreeBuilder builder)
        {
            // The tooltip's target selector is "#" plus the translated word "Actions". The same
            // translated text is passed as the grid's Actions parameter, so the two must come from
            // the same key. It opens on click at the top left, shows RenderActionsContent, and is
            // stored in ActionTooltip so CloseActionSplit can act on it.
            builder.OpenComponent<SfTooltip>(128);
            builder.AddComponentParameter(129, "ID", "Tooltip");
            builder.AddComponentParameter(130, "Target", "#" + TranslateTxt("Actions"));
            builder.AddComponentParameter(131, "OpensOn", "Click");
            builder.AddComponentParameter(132, "Position", Syncfusion.Blazor.Popups.Position.TopLeft);
            builder.AddAttribute(133, "ContentTemplate", (RenderFragment)RenderActionsContent);
            builder.AddComponentReferenceCapture(182, value => ActionTooltip = (SfTooltip)value);
            builder.CloseComponent();

            // A saved document uses AdjustmentDetailsGrid and returns early, so the batch grid
            // below is only built for new documents.
            if (!isNew)
            {
                builder.OpenElement(183, "b");
                builder.AddAttribute(184, "class", "d-flex justify-content-start gap-1");
                builder.AddMarkupContent(186, "<i class=\"fa-solid fa-mouse-pointer\"></i> ");
                builder.AddContent(187, TranslateTxt("Double-Click on a Line to Edit"));
                builder.CloseElement();

                builder.OpenComponent<AdjustmentDetailsGrid>(188);
                builder.AddComponentParameter(189, "Header", Header);
                // Line editing in this grid is on only while the header is unposted and
                // header-edit mode is off. Header editing and line editing are therefore never
                // active at the same time.
                builder.AddComponentParameter(190, "EnableDetailsEdit", !Header.IsPosted && !EnableDetailsEdit);
                builder.AddComponentParameter(191, "AllowCostChange", AllowCostChange);
                builder.AddComponentParameter(192, "CurrencyRate", CurrencyRate);
                builder.AddComponentParameter(193, "langDict", PODictionary);
                builder.AddComponentParameter(194, "QtyDiffChange", QtyDiffChange);
                builder.AddComponentParameter(195, "UserCurrencyFormat", UserCurrencyFormat);
                builder.AddComponentParameter(196, "StockQuantityChange", StockQuantityChange);
                builder.AddComponentReferenceCapture(197, value => this.AdjustmentDetailsGrid = (AdjustmentDetailsGrid)value);
                builder.CloseComponent();
                return;
            }

            // canEdit is computed once per render and captured by the grid fragment below. All
            // four edit permissions on the grid follow this one value.
            var canEdit = EnableDetailsEdit && !IsApproved;

            builder.OpenComponent<GaldaTra.Common.Components.GridComponents.DetailsGrid<GrnDetail>>(198);
            // The grid binds directly to Header.StockDetails, so edits it commits land in the
            // header's own list.
            builder.AddComponentParameter(199, "DataSource", (IEnumerable<GrnDetail>)Header.StockDetails);
            builder.AddComponentParameter(200, "ScreenCode", ScreenCode);
            builder.AddComponentParameter(201, "DocumentTypeId", DocumentTypeId);
            builder.AddComponentParameter(202, "Actions", TranslateTxt("Actions"));
            builder.AddComponentParameter(203, "OnAdd", EventCallback.Factory.Create(this, AddNewDetail));
            builder.AddAttribute(204, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEditSettings>(205);
                grid.AddComponentParameter(206, "AllowEditing", canEdit);
                grid.AddComponentParameter(207, "AllowDeleting", canEdit);
                grid.AddComponentParameter(208, "AllowAdding", canEdit);
                grid.AddComponentParameter(209, "AllowEditOnDblClick", canEdit);
                grid.AddComponentParameter(210, "NewRowPosition", Syncfusion.Blazor.Grids.NewRowPosition.Bottom);
                grid.AddComponentParameter(211, "ShowConfirmDialog", false);
                grid.AddComponentParameter(212, "AllowNextRowEdit", true);
                // Batch mode holds added, edited and deleted rows in the grid until a batch save.
                // New rows go to the bottom, there is no confirmation prompt, and editing can move
                // on to the next row.
                grid.AddComponentParameter(213, "Mode", Syncfusion.Blazor.Grids.EditMode.Batch);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<GrnDetail>>(215);
                grid.AddComponentParameter(216, "OnBatchDelete", EventCallback.Factory.Create<BeforeBatchDeleteArgs<GrnDetail>>(this, RowDeleted));
                // OnBatchAdd runs CheckHeaderFields before a row is added, so header data can be
                // checked before lines are entered. Batch deletes go through RowDeleted.
                grid.AddComponentParameter(217, "OnBatchAdd", EventCallback.Factory.Create<BeforeBatchAddArgs<GrnDetail>>(this, CheckHeaderFields));
                grid.AddComponentParameter(218, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClickHandler));
                // ClearFiltering runs once the grid is created.
                grid.AddComponentParameter(219, "Created", EventCallback.Factory.Create<object>(this, ClearFiltering));
                grid.AddComponentParameter(220, "ContextMenuOpen", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ContextMenuOpenEventArgs<GrnDetail>>(this, e =>
                {
                    // Both flags passed to ContextMenuOpen share the same condition (header-edit
                    // mode on an unapproved document).
                    this.ContextMenuOpen(e, EnableDetailsEdit && !IsApproved, EnableDetailsEdit && !IsApproved);
                }));
                // Context-menu clicks are forwarded to GridComp, the reference captured just
                // below. Menu handling therefore depends on that capture having happened.
                grid.AddComponentParameter(221, "ContextMenuItemClicked", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ContextMenuClickEventArgs<GrnDetail>>(this, e => GridComp.OnContextMenuClick(e)));
                grid.AddComponentParameter(222, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<GrnDetail>>(this, RowSelectHandler));
                grid.AddComponentParameter(223, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<GrnDetail>>(this, RowDeselectingHandler));
                grid.CloseComponent();

                grid.OpenComponent<MdGridColumns>(225);
                grid.AddAttribute(226, "ChildContent", (RenderFragment)RenderDetailColumns);
                grid.CloseComponent();
            }));
            // GridComp holds the batch grid instance. It is only set on the new-document path; the
            // saved-document path stores AdjustmentDetailsGrid instead.
            builder.AddComponentReferenceCapture(441, value => GridComp = (GaldaTra.Common.Components.GridComponents.DetailsGrid<GrnDetail>)value);
            builder.CloseComponent();
        }

        private void RenderActionsContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(134, "div");
            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "d-flex flex-row-reverse");
            builder.OpenComponent<MdButton>(139);
            builder.AddComponentParameter(140, "CssClass", "e-small actionbtnclose");
            builder.AddComponentParameter(141, "IconClass", "fa-solid fa-times");
            builder.AddComponentParameter(142, "FontSize", 1.5);
            // The close button calls CloseActionSplit, which is the only way out of the tooltip
            // besides its click-to-open toggle.
            builder.AddComponentParameter(143, "OnClick", EventCallback.Factory.Create(this, CloseActionSplit));
            builder.AddAttribute(144, "ChildContent", Text(145, "Close"));
            builder.CloseComponent();
            builder.CloseElement();

            // The count falls back to 0 when GetActiveGrid returns null or has no selection.
            // Count() walks the selected records each time this popup renders.
            var selectedCount = GetActiveGrid()?.SelectedRecords?.Count() ?? 0;

            builder.OpenElement(146, "h4");
            builder.AddAttribute(147, "class", "m-1 p-1");
            builder.AddAttribute(148, "style", "color:black");
            builder.AddContent(150, TranslateTxt("Selected lines:"));
            builder.AddContent(151, " ");
            builder.AddContent(152, selectedCount);
            builder.CloseElement();

            // Export is offered for any saved document. For a new one it appears only once at
            // least one row is selected. For example, a new document with 0 selected rows hides
            // it.
            if (!isNew || selectedCount != 0)
            {
                builder.AddMarkupContent(153, "<br>");
                builder.OpenElement(154, "div");
                builder.AddAttribute(155, "class", "m-2 row d-flex justify-content-center");
                builder.OpenComponent<ExcelExport<GrnDetail>>(157);
                // The export URL uses Header.Id. GetGrid receives the GetActiveGrid method itself
                // rather than a grid instance, so the export reads whichever grid is active when
                // it runs. GetselectedProductsExport runs when the export begins.
                builder.AddComponentParameter(158, "URL", $"api/Grn/V2/HeaderExport/{Header.Id}");
                builder.AddComponentParameter(159, "OnActionBegin", EventCallback.Factory.Create(this, GetselectedProductsExport));
                builder.AddComponentParameter(160, "FileName", "Adjustments");
                builder.AddComponentParameter(161, "GetGrid", new Func<SfGrid<GrnDetail>>(GetActiveGrid));
                builder.AddComponentParameter(162, "ObjectPatameter", (object)productExcelParameters);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(163, "  <br>");
            }

            builder.OpenElement(164, "div");
            builder.AddAttribute(165, "class", "m-2 row d-flex justify-content-center");
            builder.OpenComponent<MdButton>(167);
            builder.AddComponentParameter(168, "IconClass", "fa-solid fa-trash");
            builder.AddComponentParameter(169, "Color", MdButton.Colors.Red);
            // The delete-selected button stays drawn but is disabled whenever
            // AllowDeleteSelectedRows returns false.
            builder.AddComponentParameter(170, "IsDisabled", !AllowDeleteSelectedRows());
            builder.AddComponentParameter(171, "FontSize", 1.85);
            builder.AddComponentParameter(172, "CssClass", "cstsize");
            builder.AddComponentParameter(173, "OnClick", EventCallback.Factory.Create(this, DeleteSelectedRecords));
            builder.AddComponentParameter(174, "Confirm", true);
            builder.AddAttribute(175, "ChildContent", Text(176, "Delete"));
            builder.CloseComponent();
            builder.CloseElement();

            // Excel import is offered only for a new document whose DocumentTypeId is 14.
            if (isNew && Header.DocumentTypeId == 14)
            {
                builder.OpenComponent<ImportAdjustment>(177);
                // The reason passed to the importer is the entry in ReasonsToChoose whose Id
                // matches Header.ReasonTypeId, or null if none matches. Imported lines are handed
                // to FillList.
                builder.AddComponentParameter(178, "ChosenReasonType", ReasonsToChoose.FirstOrDefault(reason => reason.Id == Header.ReasonTypeId));
                builder.AddComponentParameter(179, "Enabled", EnableDetailsEdit);
                builder.AddComponentParameter(180, "NewExcelStockDetail", EventCallback.Factory.Create<IEnumerable<GrnDetail>>(this, FillList));
                builder.AddComponentParameter(181, "PDictionary", PODictionary);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Every column gets its own callback that passes the key event and the row to OnKeyDown.
        /// The row is cast directly, so a context that is not a GrnDetail throws here.
        /// </summary>
        private EventCallback<MdGridColumn.EventColumn> KeyDownCallback() =>
            EventCallback.Factory.Create<MdGridColumn.EventColumn>(this, e => OnKeyDown(e.KeyboardEventArgs, (GrnDetail)e.Context));

        /// <summary>
        /// UserCurrencyFormat is used as a composite format string, so it needs a {0} placeholder.
        /// With "{0:N2}" and 3.5 the result is "3.50". A null value leaves the placeholder empty.
        /// </summary>
        private string FormatUnitValue(object value) => string.Format(UserCurrencyFormat, value);

        /// <summary>
        /// Returns null when the line has no chosen unit. Only ChosenProductUnit is null-checked,
        /// so a chosen unit without a UnitOfMeasure throws.
        /// </summary>
        private static string UnitName(GrnDetail detail) => detail.ChosenProductUnit?.UnitOfMeasure.UnitName;

        /// <summary>
        /// Posted means the header's status id appears in
        /// InventoryDocumentStatuses.PostedStatusIds. The quantity templates branch on this.
        /// </summary>
        private bool IsPosted() => InventoryDocumentStatuses.PostedStatusIds.Contains(Header.DocumentStatusId);

        /// <summary>
        /// Draws "amount x unit", for example "3.00 x Box". Content uses sequence offsets +2 to +4
        /// from the given base. Callers use bases 375, 389 and 404, which are far enough apart not
        /// to collide.
        /// </summary>
        private void RenderQuantityText(RenderTreeBuilder builder, int sequence, string text, string unitName)
        {
            builder.OpenElement(sequence, "span");
            builder.AddContent(sequence + 2, text);
            builder.AddContent(sequence + 3, " x ");
            builder.AddContent(sequence + 4, unitName);
            builder.CloseElement();
        }

        private void RenderDetailColumns(RenderTreeBuilder builder)
        {
            // The entered-quantity and difference columns are shown, and listed in the column
            // chooser, only when at least one of the two quantity modes is on.
            var qtyVisible = QtyDiffChange || StockQuantityChange;

            builder.OpenComponent<MdGridColumn>(227);
            // TempKey is the hidden primary key, so batch edits, selections and line numbering
            // identify rows by TempKey rather than by Id.
            builder.AddComponentParameter(228, "Field", "TempKey");
            builder.AddComponentParameter(229, "IsPrimaryKey", true);
            builder.AddComponentParameter(230, "Visible", false);
            builder.AddComponentParameter(231, "ShowInColumnChooser", false);
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(233);
            builder.AddComponentParameter(234, "Field", "Id");
            builder.AddComponentParameter(235, "AllowEditing", false);
            builder.AddComponentParameter(236, "Visible", false);
            builder.AddComponentParameter(237, "MinWidth", "20");
            builder.AddComponentParameter(238, "ShowInColumnChooser", false);
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(240);
            builder.AddComponentParameter(241, "HeaderText", "#");
            builder.AddComponentParameter(242, "Field", "LineNumber");
            builder.AddComponentParameter(243, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
            builder.AddComponentParameter(244, "AutoFit", true);
            builder.AddComponentParameter(245, "AllowEditing", false);
            builder.AddComponentParameter(246, "Width", "20");
            builder.AddComponentParameter(247, "MinWidth", "20");
            builder.AddComponentParameter(248, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(249, "Template", (RenderFragment<object>)(context => cell =>
            {
                // A null context falls back to a throwaway GrnDetail, so the cell still renders,
                // but the line number written below is lost.
                var detail = context as GrnDetail ?? new GrnDetail();
                // The line number is recomputed on every render by waiting synchronously on
                // GetRowCounterPaging for this TempKey. It is then stored on the row before being
                // shown.
                detail.LineNumber = GetRowCounterPaging(detail.TempKey).Result;
                // A warning icon is shown when the row's product is marked Disabled. A row with no
                // product counts as active.
                var inactive = detail.Products?.Disabled ?? false;
                cell.OpenElement(250, "span");
                cell.AddContent(252, detail.LineNumber);
                cell.CloseElement();
                cell.OpenComponent<WarningToolTip>(254);
                cell.AddComponentParameter(255, "Visible", inactive);
                cell.AddComponentParameter(256, "ToolTip", TranslateTxt("This product is inactive"));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(258);
            builder.AddComponentParameter(259, "HeaderText", TranslateTxt("Product Code"));
            builder.AddComponentParameter(260, "Field", "ProductCode");
            builder.AddComponentParameter(261, "AllowEditing", EnableDetailsEdit);
            builder.AddComponentParameter(262, "AutoFit", true);
            builder.AddComponentParameter(263, "MinWidth", "150");
            builder.AddComponentParameter(264, "AllowSorting", false);
            builder.AddComponentParameter(265, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(266, "Template", (RenderFragment<object>)(context => cell =>
            {
                var productCode = (context as GrnDetail).ProductCode;
                cell.OpenElement(267, "span");
                // The span's CSS class comes from ValidateProductCode, so an invalid code can be
                // styled differently. This template casts with "as" and has no fallback row,
                // unlike its neighbours.
                cell.AddAttribute(268, "class", ValidateProductCode(productCode));
                cell.AddContent(270, productCode);
                cell.CloseElement();
            }));
            builder.AddAttribute(271, "EditTemplate", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail ?? new GrnDetail();
                // The element id from GetElementId is shared between the textbox and FocusTextBox,
                // so focusing targets this exact cell editor.
                var elementId = detail.GetElementId("ProductCode");
                cell.OpenComponent<SfTextBox>(272);
                cell.AddComponentParameter(273, "ID", elementId);
                cell.AddComponentParameter(274, "OnFocus", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, () => FocusTextBox(elementId)));
                cell.AddComponentParameter(275, "Enabled", true);
                cell.AddComponentParameter(276, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, async () =>
                {
                    // On change the already-bound code is trimmed, the document is marked changed,
                    // and AutoFill is awaited to fill the rest of the line from that code.
                    detail.ProductCode = detail.ProductCode?.Trim();
                    IsChangesHappend = true;
                    await AutoFill(detail);
                }));
                cell.AddComponentParameter(277, "Value", detail.ProductCode);
                cell.AddComponentParameter(278, "ValueChanged", EventCallback.Factory.Create<string>(this, value => detail.ProductCode = value));
                cell.AddComponentParameter(279, "ValueExpression", (Expression<Func<string>>)(() => detail.ProductCode));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(281);
            builder.AddComponentParameter(282, "HeaderText", TranslateTxt("Product Name"));
            builder.AddComponentParameter(283, "Field", "ProductName");
            builder.AddComponentParameter(284, "AllowEditing", EnableDetailsEdit);
            builder.AddComponentParameter(285, "MinWidth", "300");
            builder.AddComponentParameter(286, "Width", "300");
            builder.AddComponentParameter(287, "MaxWidth", "300");
            builder.AddComponentParameter(288, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(289, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail ?? new GrnDetail();
                cell.OpenElement(290, "span");
                cell.AddAttribute(291, "title", detail.ProductName);
                cell.AddContent(293, detail.ProductName);
                cell.CloseElement();
            }));
            builder.AddAttribute(294, "EditTemplate", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail ?? new GrnDetail();
                cell.OpenElement(295, "div");
                cell.AddAttribute(296, "class", "disc_div");
                cell.OpenComponent<ProductComboBox>(298);
                cell.AddComponentParameter(299, "OnProductSelect", EventCallback.Factory.Create<ProductComboBox.ProductComboBoxList>(this, async e =>
                {
                    // A combo selection passes its SKU and id to NameChosen for this row. A null
                    // selection passes two nulls.
                    await NameChosen(e?.Sku, e?.Id, detail);
                }));
                cell.AddComponentParameter(300, "ProductId", detail.ProductId);
                cell.AddComponentParameter(301, "ProductIdChanged", EventCallback.Factory.Create<int>(this, value => detail.ProductId = value));
                cell.CloseComponent();
                cell.OpenComponent<MdButton>(303);
                // TabIndex -1 takes the search button out of keyboard tab order, so tabbing moves
                // between editors. Clicking it opens the product search for this specific row.
                cell.AddComponentParameter(304, "TabIndex", -1);
                cell.AddComponentParameter(305, "Width", "25px");
                cell.AddComponentParameter(306, "Height", "25px");
                cell.AddComponentParameter(307, "OnClick", EventCallback.Factory.Create(this, () => ShowProductSearchModel(detail)));
                cell.AddComponentParameter(308, "IconClass", "fa-solid fa-magnifying-glass");
                cell.CloseComponent();
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(310);
            builder.AddComponentParameter(311, "HeaderText", TranslateTxt("Category"));
            builder.AddComponentParameter(312, "Field", "CategoryName");
            builder.AddComponentParameter(313, "AllowEditing", false);
            builder.AddComponentParameter(314, "ShowInColumnChooser", true);
            builder.AddComponentParameter(315, "AutoFit", true);
            // Category is hidden by default but can be turned on from the column chooser. It is
            // rendered by CategoryColumn with the row as its context.
            builder.AddComponentParameter(316, "Visible", false);
            builder.AddComponentParameter(317, "MinWidth", "200");
            builder.AddComponentParameter(318, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(319, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail ?? new GrnDetail();
                cell.OpenComponent<CategoryColumn>(320);
                cell.AddComponentParameter(321, "Context", (object)detail);
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(323);
            builder.AddComponentParameter(324, "HeaderText", TranslateTxt("Packing"));
            builder.AddComponentParameter(325, "Field", "UnitOfMeasuresId");
            builder.AddComponentParameter(326, "AutoFit", true);
            // Index 4 fixes the packing column's position. Sequences 337 to 344 and 350 to 357 are
            // taken by AddUnitBindings, which is why the next literal numbers jump to 345 and 359.
            builder.AddComponentParameter(327, "Index", 4);
            builder.AddComponentParameter(328, "AllowEditing", EnableDetailsEdit);
            builder.AddComponentParameter(329, "AllowSorting", false);
            builder.AddComponentParameter(330, "MinWidth", ColumnWidth);
            builder.AddComponentParameter(331, "Width", ColumnWidth);
            builder.AddComponentParameter(332, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(333, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail;
                // Rows without a loaded product render an empty packing cell in both templates.
                // The read-only template shows the unit picker as text only.
                if (detail.Products != null)
                {
                    cell.OpenComponent<ProductUnitChooseComp>(334);
                    cell.AddComponentParameter(335, "ProductPO", detail.Products);
                    cell.AddComponentParameter(336, "OnlyText", true);
                    AddUnitBindings(cell, 337, detail);
                    cell.CloseComponent();
                }
            }));
            builder.AddAttribute(345, "EditTemplate", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail;
                if (detail.Products != null)
                {
                    cell.OpenComponent<ProductUnitChooseComp>(346);
                    cell.AddComponentParameter(347, "ProductPO", detail.Products);
                    cell.AddComponentParameter(348, "OnChoseUnit", EventCallback.Factory.Create<ProductUnitPO>(this, async () =>
                    {
                        // Choosing a unit ends the current grid edit before marking the document
                        // as changed. The same choice also triggers ChangeUOMCalculatePrice with
                        // the row, to recompute its price for the new unit.
                        await DetailsGrid.EndEditAsync();
                        IsChangesHappend = true;
                    }));
                    cell.AddComponentParameter(349, "OnChoseUnitWithArgs", EventCallback.Factory.Create<ProductUnitChooseComp.UOMChooseArgs>(this, e =>
                    {
                        ChangeUOMCalculatePrice(e, detail);
                    }));
                    AddUnitBindings(cell, 350, detail);
                    cell.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(359);
            // The header text comes from GetColumnQtyName, so it can differ by quantity mode.
            builder.AddComponentParameter(360, "HeaderText", GetColumnQtyName());
            builder.AddComponentParameter(361, "Field", "Qty");
            builder.AddComponentParameter(362, "AllowEditing", EnableDetailsEdit);
            builder.AddComponentParameter(363, "Visible", qtyVisible);
            builder.AddComponentParameter(364, "ShowInColumnChooser", qtyVisible);
            builder.AddComponentParameter(365, "MinWidth", "140");
            builder.AddComponentParameter(366, "Width", "140");
            builder.AddComponentParameter(367, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(368, "EditTemplate", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail ?? new GrnDetail();
                var elementId = detail.GetElementId("Qty");
                cell.OpenComponent<MdNumericTextBox<double>>(369);
                cell.AddComponentParameter(370, "ID", elementId);
                cell.AddComponentParameter(371, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () =>
                {
                    // After a quantity change the grid is refreshed and the value is copied into
                    // EnteredQty. The document is then marked changed.
                    DetailsGrid.Refresh();
                    detail.EnteredQty = detail.Qty;
                    IsChangesHappend = true;
                }));
                cell.AddComponentParameter(372, "Value", detail.Qty);
                cell.AddComponentParameter(373, "ValueChanged", EventCallback.Factory.Create<double>(this, value => detail.Qty = value));
                cell.CloseComponent();
            }));
            builder.AddAttribute(374, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail;
                // A posted document in StockQuantityChange mode shows the stored stock quantity
                // converted from base units into the line's package unit. In every other case the
                // entered Qty is shown. For example, if the conversion gives 10, a posted line
                // shows 10 even when Qty is 3.
                double? quantity = IsPosted() && StockQuantityChange
                    ? ConvertFromBaseToUnit(detail.StockQuantity, detail.PackageUnitTypeId, detail.PackageUnitRatio)
                    : detail.Qty;
                RenderQuantityText(cell, 375, FormatUnitValue(quantity), UnitName(detail));
            }));
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(381);
            builder.AddComponentParameter(382, "HeaderText", TranslateTxt("Book Qty"));
            builder.AddComponentParameter(383, "Field", "StockQuantity");
            builder.AddComponentParameter(384, "AllowEditing", false);
            builder.AddComponentParameter(385, "MinWidth", "140");
            builder.AddComponentParameter(386, "Width", "140");
            builder.AddComponentParameter(387, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(388, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail;
                var converted = ConvertFromBaseToUnit(detail.StockQuantity, detail.PackageUnitTypeId, detail.PackageUnitRatio);
                // Book quantity is the converted stock quantity, except on a posted document in
                // StockQuantityChange mode, where Qty is subtracted. For example, converted 12
                // with Qty 3 shows 9 once posted.
                var bookQuantity = !IsPosted() || !StockQuantityChange ? converted : converted - detail.Qty;
                RenderQuantityText(cell, 389, FormatUnitValue(bookQuantity), UnitName(detail));
            }));
            builder.CloseComponent();

            // The same column is titled as a difference in StockQuantityChange mode and as a
            // physical quantity otherwise.
            var differenceHeader = StockQuantityChange ? TranslateTxt("Qty Difference") : TranslateTxt("Physical Qty");
            builder.OpenComponent<MdGridColumn>(394);
            builder.AddComponentParameter(395, "HeaderText", differenceHeader);
            builder.AddComponentParameter(396, "Field", "StockQuantity");
            builder.AddComponentParameter(397, "AllowEditing", false);
            builder.AddComponentParameter(398, "Visible", qtyVisible);
            builder.AddComponentParameter(399, "ShowInColumnChooser", qtyVisible);
            builder.AddComponentParameter(400, "MinWidth", "140");
            builder.AddComponentParameter(401, "Width", "140");
            builder.AddComponentParameter(402, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(403, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail;
                var converted = ConvertFromBaseToUnit(detail.StockQuantity, detail.PackageUnitTypeId, detail.PackageUnitRatio);
                // With Qty 8 and a converted stock of 10: the default gives 8 - 10 = -2, and a
                // posted document in StockQuantityChange mode gives 8. If QtyDiffChange is on, it
                // overrides both: 10 - 8 = 2 while unposted, or 10 once posted.
                double? difference = !IsPosted() || !StockQuantityChange ? detail.Qty - converted : detail.Qty;
                if (QtyDiffChange)
                {
                    difference = converted - detail.Qty;
                    if (IsPosted())
                    {
                        difference = converted;
                    }
                }
                var text = FormatUnitValue(difference);
                // Rendering this cell stores the difference on the row and recalculates TotalCost
                // through GetTotalCost. The Total Cost column further right reads that stored
                // value.
                detail.QtyDifference = difference;
                detail.TotalCost = GetTotalCost(detail);
                RenderQuantityText(cell, 404, text, UnitName(detail));
            }));
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(409);
            builder.AddComponentParameter(410, "HeaderText", TranslateTxt("Cost"));
            builder.AddComponentParameter(411, "Field", "UnitCost");
            // Cost can be edited only in edit mode when AllowCostChange is true. Inside the
            // editor, input is further disabled until the row has a product.
            builder.AddComponentParameter(412, "AllowEditing", EnableDetailsEdit && AllowCostChange);
            builder.AddComponentParameter(413, "Visible", true);
            builder.AddComponentParameter(414, "MinWidth", "140");
            builder.AddComponentParameter(415, "Width", "140");
            builder.AddComponentParameter(416, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(417, "EditTemplate", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail ?? new GrnDetail();
                var elementId = detail.GetElementId("UnitCost");
                cell.OpenComponent<MdNumericTextBox<double>>(418);
                cell.AddComponentParameter(419, "ID", elementId);
                cell.AddComponentParameter(420, "Enabled", detail.HasProduct);
                cell.AddComponentParameter(421, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () =>
                {
                    // A cost edit only flags the document as changed. TotalCost is refreshed the
                    // next time the difference cell renders.
                    IsChangesHappend = true;
                }));
                cell.AddComponentParameter(422, "Value", detail.UnitCost);
                cell.AddComponentParameter(423, "ValueChanged", EventCallback.Factory.Create<double>(this, value => detail.UnitCost = value));
                cell.CloseComponent();
            }));
            builder.AddAttribute(424, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail;
                cell.OpenElement(425, "span");
                cell.AddContent(427, FormatUnitValue(detail.UnitCost));
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MdGridColumn>(429);
            builder.AddComponentParameter(430, "HeaderText", TranslateTxt("Total Cost"));
            // Total cost is read-only and shows whatever TotalCost the difference column last
            // wrote for this row.
            builder.AddComponentParameter(431, "Field", "TotalCost");
            builder.AddComponentParameter(432, "AllowEditing", false);
            builder.AddComponentParameter(433, "Visible", true);
            builder.AddComponentParameter(434, "MinWidth", "140");
            builder.AddComponentParameter(435, "Width", "140");
            builder.AddComponentParameter(436, "Onkeydown", KeyDownCallback());
            builder.AddAttribute(437, "Template", (RenderFragment<object>)(context => cell =>
            {
                var detail = context as GrnDetail;
                cell.OpenElement(438, "span");
                cell.AddContent(440, FormatUnitValue(detail.TotalCost));
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds four two-way bindings: product unit id (int?), unit-of-measure id (byte), package
        /// unit type (byte) and ratio (decimal). They use eight consecutive sequence numbers from
        /// the given base, so callers must leave that range free. Each changed value is written
        /// straight back into the row.
        /// </summary>
        private void AddUnitBindings(RenderTreeBuilder builder, int sequence, GrnDetail detail)
        {
            builder.AddComponentParameter(sequence, "ProductUnitId", detail.ProductUnitId);
            builder.AddComponentParameter(sequence + 1, "ProductUnitIdChanged", EventCallback.Factory.Create<int?>(this, value => detail.ProductUnitId = value));
            builder.AddComponentParameter(sequence + 2, "UoMId", detail.UnitOfMeasuresId);
            builder.AddComponentParameter(sequence + 3, "UoMIdChanged", EventCallback.Factory.Create<byte>(this, value => detail.UnitOfMeasuresId = value));
            builder.AddComponentParameter(sequence + 4, "TypeId", detail.PackageUnitTypeId);
            builder.AddComponentParameter(sequence + 5, "TypeIdChanged", EventCallback.Factory.Create<byte>(this, value => detail.PackageUnitTypeId = value));
            builder.AddComponentParameter(sequence + 6, "Ratio", detail.PackageUnitRatio);
            builder.AddComponentParameter(sequence + 7, "RatioChanged", EventCallback.Factory.Create<decimal>(this, value => detail.PackageUnitRatio = value));
        }
    }
}
