/*
 * Renders the mostly read-only detail page for a point-of-sale stock document. The page has four
 * parts: a permission-gated layout with header fields, a products grid, a totals footer, and a
 * hidden statements dialog plus a details modal. The render tree is built by hand. BuildRenderTree
 * wraps the layout in Perm, stores the permission map Perm hands back into Perms, and fills each
 * layout slot from one Build* method. All data comes from the inherited Header object. Grid cell
 * templates and the footer derive the shown numbers from Header.StockDetails, and some templates
 * write computed values back onto those rows while rendering. Buttons call inherited handlers, and
 * component references captured during rendering are what those handlers and the grid's context
 * menu later reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.Dialogs;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Components.Transactions;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using Action = System.Action;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    /// <summary>
    /// Sequence numbers passed to the builders are fixed per source position and unique across the
    /// whole tree, which Blazor's diffing relies on. Each Build* method owns the range between the
    /// slot number that points to it and the next slot number, so a new element must take a number
    /// from its own method's free range rather than reuse one elsewhere.
    /// </summary>
    public class POSDetailComponent : POSDetailComponentbase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Perm receives ScreenCode and passes a permission dictionary to its child content.
            // The lambda assigns it to Perms on every render of that content, so Perms holds the
            // map from Perm's latest render pass.
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "ScreenCode", ScreenCode);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(permissions => page =>
            {
                Perms = permissions;
                // When RenderPage is false no layout is drawn at all. The dialog, modal and style
                // block below still render, because they sit outside Perm.
                if (RenderPage)
                {
                    // Each slot gets a method group cast to RenderFragment. The numbers jump (7,
                    // 18, 33, 46, 49, 144, 398) because each method uses the numbers between its
                    // slot and the next: left buttons 8 to 17, right buttons 19 to 32, header left
                    // 34 to 45, header right 47 to 48, header info 50 to 143, grid 145 to 397 and
                    // footer 399 to 442.
                    page.OpenComponent<TransactionDetailsLayout>(3);
                    page.AddComponentParameter(4, "DocumentTypeName", TranslateTxt(Header.DocumentTypeName));
                    page.AddComponentParameter(5, "RefNo", Header.ReferenceNumber);
                    page.AddComponentParameter(6, "ListRoute", "/BO/Sales");
                    page.AddAttribute(7, "LeftButtons", (RenderFragment)BuildLeftButtons);
                    page.AddAttribute(18, "RightButtons", (RenderFragment)BuildRightButtons);
                    page.AddAttribute(33, "HeaderLeft", (RenderFragment)BuildHeaderLeft);
                    page.AddAttribute(46, "HeaderRight", (RenderFragment)BuildHeaderRight);
                    page.AddAttribute(49, "HeaderInfo", (RenderFragment)BuildHeaderInfo);
                    page.AddAttribute(144, "GridDiv", (RenderFragment)BuildGridDiv);
                    page.AddAttribute(398, "FooterTableItems", (RenderFragment)BuildFooterTableItems);
                    page.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(443, "\n\n\n");

            // The statements dialog is modal and draggable, and is passed Visible false on every
            // render. Its ID must stay StatementsDialog, because the style block at the end
            // targets #StatementsDialog to strip the dialog's content padding.
            builder.OpenComponent<SfDialog>(444);
            builder.AddComponentParameter(445, "ID", "StatementsDialog");
            builder.AddComponentParameter(446, "AllowDragging", true);
            builder.AddComponentParameter(447, "IsModal", true);
            builder.AddComponentParameter(448, "ShowCloseIcon", true);
            builder.AddComponentParameter(449, "Visible", false);
            builder.AddComponentParameter(450, "Width", "200");
            builder.AddAttribute(451, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(452);
                dialog.AddAttribute(453, "Header", (RenderFragment)(header =>
                {
                    // The dialog title uses the same translated key as the header button that
                    // opens the statements view.
                    header.AddContent(454, TranslateTxt("Pos Statements"));
                }));
                dialog.AddAttribute(455, "Content", (RenderFragment)BuildStatementsContent);
                dialog.CloseComponent();
            }));
            // A reference capture must follow all parameters and precede CloseComponent.
            // StatementDialog is assigned only after the dialog has rendered, so it is null until
            // the first render completes.
            builder.AddComponentReferenceCapture(473, value => StatementDialog = (SfDialog)value);
            builder.CloseComponent();
            builder.AddMarkupContent(474, "\n\n");

            // TransactionDetailsModal gets no parameters here. Its only link to this page is the
            // reference captured into the TransactionDetailsModal property.
            builder.OpenComponent<TransactionDetailsModal>(475);
            builder.AddComponentReferenceCapture(476, value => TransactionDetailsModal = (TransactionDetailsModal)value);
            builder.CloseComponent();
            builder.AddMarkupContent(477, "\n\n");
            // These styles serve the table built by BuildStatementsContent. The first cell of each
            // row is a shaded, left-aligned label, all body cells get borders and padding, and the
            // dialog's own content padding is removed so the table fills it edge to edge.
            builder.AddMarkupContent(478, "<style>\n\t.statements-table {\n\t\tborder-collapse: collapse;\n\t\tborder-spacing: 0;\n\t\twidth: 100%;\n\t}\n\n\t\t.statements-table tr td:first-child {\n\t\t\tbackground-color: var(--sn-primary-faded);\n\t\t\tpadding: 10px;\n\t\t\ttext-align: left;\n\t\t}\n\n\t\t.statements-table tbody td {\n\t\t\tborder: solid 1px var(--sn-primary-faded-20);\n\t\t\tpadding: 10px;\n\t\t}\n\n\t#StatementsDialog.e-dialog .e-dlg-content {\n\t\tpadding: 0px;\n\t}\n</style>");
        }

        /// <summary>
        /// Save and Discard Changes appear only while IsChangesHappend is true, so with no pending
        /// edits the left slot renders empty.
        /// </summary>
        private void BuildLeftButtons(RenderTreeBuilder buttons)
        {
            if (IsChangesHappend)
            {
                buttons.OpenComponent<MdButton>(8);
                // Save calls SaveBatchHandler with no arguments through a lambda, while Discard is
                // bound as a method group. Both are created with this as receiver, so the
                // component rerenders after the returned task completes.
                buttons.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(() => SaveBatchHandler())));
                buttons.AddComponentParameter(10, "IconClass", "fas fa-save");
                buttons.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(12, TranslateTxt("Save"))));
                buttons.CloseComponent();

                buttons.OpenComponent<MdButton>(13);
                buttons.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(Discard)));
                buttons.AddComponentParameter(15, "IconClass", "fa-solid fa-arrow-rotate-left");
                buttons.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(17, TranslateTxt("Discard Changes"))));
                buttons.CloseComponent();
            }
        }

        /// <summary>
        /// The right slot renders UnPost and POST when their conditions hold, then the print
        /// button, which is always present.
        /// </summary>
        private void BuildRightButtons(RenderTreeBuilder buttons)
        {
            // Whether UnPost shows depends only on CheckShowUnPost. This is the only button here
            // that uses MdButton's FullScreen loading type.
            if (CheckShowUnPost())
            {
                buttons.OpenComponent<MdButton>(19);
                buttons.AddComponentParameter(20, "LoadingType", MdButton.LoadingTypes.FullScreen);
                buttons.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(UnPost)));
                buttons.AddComponentParameter(22, "IconClass", "fa-solid fa-arrow-rotate-left");
                buttons.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, TranslateTxt("UnPost"))));
                buttons.CloseComponent();
            }
            // POST appears only for a saved document that is not approved and has no unsaved
            // edits. A user who has changed something must save or discard before the button
            // returns. Post is bound as a synchronous Action, so there is nothing to await before
            // the rerender.
            if (!IsApproved && !isNew && !IsChangesHappend)
            {
                buttons.OpenComponent<MdButton>(25);
                buttons.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, new Action(Post)));
                buttons.AddComponentParameter(27, "IconClass", "fa-solid fa-check");
                buttons.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, TranslateTxt("POST"))));
                buttons.CloseComponent();
            }
            // PrintReport gets the header endpoint built from HeaderId and uses DocumentTypeId as
            // the report id. The audit and export routes elsewhere in this file use Header.Id
            // instead.
            buttons.OpenComponent<PrintReport>(30);
            buttons.AddComponentParameter(31, "URL", $"api/Grn/Header/{HeaderId}");
            buttons.AddComponentParameter(32, "ReportId", DocumentTypeId);
            buttons.CloseComponent();
        }

        /// <summary>
        /// A saved document shows its reference number, the audit history and the Pos Statements
        /// button. A new one shows only the translated word Draft. The early return keeps the Draft
        /// span out for saved documents.
        /// </summary>
        private void BuildHeaderLeft(RenderTreeBuilder header)
        {
            if (!isNew)
            {
                header.AddContent(34, Header.ReferenceNumber);
                header.OpenComponent<TransactionHistory>(35);
                // The audit route passes Header.Id as the stockHeaderId query value.
                header.AddComponentParameter(36, "Route", $"api/Grn/getStockHeaderAudits?stockHeaderId={Header.Id}");
                header.CloseComponent();
                header.AddMarkupContent(37, "\n\t\t\t\t\t");
                header.OpenComponent<MdButton>(38);
                header.AddComponentParameter(39, "Color", MdButton.Colors.White);
                header.AddComponentParameter(40, "IconClass", "fa-solid fa-clipboard-list");
                // This button calls OpenPosStatementDialog, the only entry point in this file to
                // the statements dialog declared in BuildRenderTree.
                header.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(OpenPosStatementDialog)));
                header.AddAttribute(42, "ChildContent", (RenderFragment)(text => text.AddContent(43, TranslateTxt("Pos Statements"))));
                header.CloseComponent();
                return;
            }
            header.OpenElement(44, "span");
            header.AddContent(45, TranslateTxt("Draft"));
            header.CloseElement();
        }

        private void BuildHeaderRight(RenderTreeBuilder header)
        {
            // The status badge is driven by Header.DocumentStatusId alone.
            header.OpenComponent<InventoryStatus>(47);
            header.AddComponentParameter(48, "StatusId", Header.DocumentStatusId);
            header.CloseComponent();
        }

        /// <summary>
        /// Builds five labelled rows: target location, tax type, discount type, date and
        /// description. Every input except Description is disabled. The ValueChanged callbacks on
        /// the disabled controls are still wired as two-way bindings, even though the user has no
        /// way to change those controls.
        /// </summary>
        private void BuildHeaderInfo(RenderTreeBuilder info)
        {
            info.OpenComponent<GridItem>(50);
            info.AddComponentParameter(51, "Name", TranslateTxt("Target Location"));
            info.AddAttribute(52, "ChildContent", (RenderFragment)(item =>
            {
                // The dropdown is keyed by a short LocationId and shows LocationName from
                // UserLocations. Its value is bound to Header.TargetLocationId.
                item.OpenComponent<SfDropDownList<short, UserLocationAccessView>>(53);
                item.AddComponentParameter(54, "Enabled", false);
                item.AddComponentParameter(55, "DataSource", UserLocations);
                item.AddComponentParameter(56, "Value", Header.TargetLocationId);
                item.AddComponentParameter(57, "ValueChanged", EventCallback.Factory.Create<short>(this, (short value) => { Header.TargetLocationId = value; }));
                item.AddComponentParameter(58, "ValueExpression", (Expression<Func<short>>)(() => Header.TargetLocationId));
                item.AddAttribute(59, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<DropDownListFieldSettings>(60);
                    fields.AddComponentParameter(61, "Text", "LocationName");
                    fields.AddComponentParameter(62, "Value", "LocationId");
                    fields.CloseComponent();
                }));
                item.CloseComponent();
            }));
            info.CloseComponent();
            info.AddMarkupContent(63, "\n\n\t\t\t\t");

            info.OpenComponent<GridItem>(64);
            info.AddComponentParameter(65, "Name", TranslateTxt("Tax"));
            info.AddAttribute(66, "ChildContent", (RenderFragment)(item =>
            {
                // Each AddTaxTypeRadio call consumes eight sequence numbers, sequence through
                // sequence+7, so the markup after it starts at sequence+8. For example, 67 leads
                // to 75 and 76 leads to 84. Values 1, 2 and 3 label Inclusive, Exclusive and None.
                // The footer treats TaxType 1 as inclusive.
                AddTaxTypeRadio(item, 67, "1", TranslateTxt("Inclusive"));
                item.AddMarkupContent(75, "\n\t\t\t\t\t\t");
                AddTaxTypeRadio(item, 76, "2", TranslateTxt("Exclusive"));
                item.AddMarkupContent(84, "\n\t\t\t\t\t\t");
                AddTaxTypeRadio(item, 85, "3", TranslateTxt("None"));
            }));
            info.CloseComponent();
            info.AddMarkupContent(93, "\n\t\t\t\t");

            info.OpenComponent<GridItem>(94);
            info.AddComponentParameter(95, "Name", TranslateTxt("Discount Type"));
            info.AddAttribute(96, "ChildContent", (RenderFragment)(item =>
            {
                // The discount radios use the strings false and true as values against the bool?
                // IsDiscountByInvoice. The percent box below appears only when that flag is true;
                // null hides it just like false does.
                AddDiscountTypeRadio(item, 97, "false", TranslateTxt("By Item"));
                item.AddMarkupContent(105, "\n\t\t\t\t\t\t");
                AddDiscountTypeRadio(item, 106, "true", TranslateTxt("By Invoice") + " %");
                if (Header.IsDiscountByInvoice == true)
                {
                    // The percent box is disabled and bounded to 0 through 100 in steps of 5. It
                    // only displays Header.DiscountPercent, which the grid's discount-percent
                    // template copies onto every row when discounting is by invoice.
                    item.OpenComponent<SfNumericTextBox<double?>>(114);
                    item.AddComponentParameter(115, "Enabled", false);
                    item.AddComponentParameter(116, "Min", (double?)0d);
                    item.AddComponentParameter(117, "Max", (double?)100d);
                    item.AddComponentParameter(118, "Step", (double?)5d);
                    item.AddComponentParameter(119, "Width", "60px");
                    item.AddComponentParameter(120, "Value", Header.DiscountPercent);
                    item.AddComponentParameter(121, "ValueChanged", EventCallback.Factory.Create<double?>(this, (double? value) => { Header.DiscountPercent = value; }));
                    item.AddComponentParameter(122, "ValueExpression", (Expression<Func<double?>>)(() => Header.DiscountPercent));
                    item.CloseComponent();
                }
            }));
            info.CloseComponent();
            info.AddMarkupContent(123, "\n\n\n\t\t\t\t\t");

            info.OpenComponent<GridItem>(124);
            info.AddComponentParameter(125, "Name", TranslateTxt("Date"));
            info.AddAttribute(126, "ChildContent", (RenderFragment)(item =>
            {
                // The date picker is disabled and capped at DateTime.Today. ValueChanged writes
                // straight into Header.DocumentDate, with no ValueExpression supplied.
                item.OpenComponent<InvDatePicker<DateTime?>>(127);
                item.AddComponentParameter(128, "Enabled", false);
                item.AddComponentParameter(129, "Max", DateTime.Today);
                item.AddComponentParameter(130, "Value", Header.DocumentDate);
                item.AddComponentParameter(131, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => { Header.DocumentDate = value; }));
                item.CloseComponent();
            }));
            info.CloseComponent();
            info.AddMarkupContent(132, "\n\t\t\t\t\t");

            info.OpenComponent<GridItem>(133);
            info.AddComponentParameter(134, "Name", TranslateTxt("Description"));
            info.AddAttribute(135, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<SfTextBox>(136);
                item.AddComponentParameter(137, "Multiline", true);
                item.AddComponentParameter(138, "ID", "Remarks");
                // Description is the only editable header input, enabled while the document is not
                // approved. OnChange runs ChangeInPOTerms as a parameterless Action on the change
                // event. That is separate from ValueChanged, which stores the text in
                // Header.Remarks.
                item.AddComponentParameter(139, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, new Action(ChangeInPOTerms)));
                item.AddComponentParameter(140, "Enabled", !IsApproved);
                item.AddComponentParameter(141, "Value", Header.Remarks);
                item.AddComponentParameter(142, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { Header.Remarks = value; }));
                item.AddComponentParameter(143, "ValueExpression", (Expression<Func<string>>)(() => Header.Remarks));
                item.CloseComponent();
            }));
            info.CloseComponent();
        }

        /// <summary>
        /// Builds one disabled tax-type radio from a base sequence number. All three options share
        /// the group name TaxTypeId and bind Checked, CheckedChanged and CheckedExpression to
        /// Header.TaxType. Callers must space base numbers at least eight apart, because the method
        /// writes sequence+1 to sequence+7.
        /// </summary>
        private void AddTaxTypeRadio(RenderTreeBuilder item, int sequence, string value, string label)
        {
            item.OpenComponent<SfRadioButton<byte?>>(sequence);
            item.AddComponentParameter(sequence + 1, "Disabled", true);
            item.AddComponentParameter(sequence + 2, "Name", "TaxTypeId");
            item.AddComponentParameter(sequence + 3, "Value", value);
            item.AddComponentParameter(sequence + 4, "Label", label);
            item.AddComponentParameter(sequence + 5, "Checked", Header.TaxType);
            item.AddComponentParameter(sequence + 6, "CheckedChanged", EventCallback.Factory.Create<byte?>(this, (byte? taxType) => { Header.TaxType = taxType; }));
            item.AddComponentParameter(sequence + 7, "CheckedExpression", (Expression<Func<byte?>>)(() => Header.TaxType));
            item.CloseComponent();
        }

        /// <summary>
        /// Follows the same pattern as AddTaxTypeRadio for the discount mode. It uses the group
        /// name DiscountType, binds to the bool? Header.IsDiscountByInvoice, and uses eight
        /// sequence numbers per call; the call sites use 97 and 106.
        /// </summary>
        private void AddDiscountTypeRadio(RenderTreeBuilder item, int sequence, string value, string label)
        {
            item.OpenComponent<SfRadioButton<bool?>>(sequence);
            item.AddComponentParameter(sequence + 1, "Disabled", true);
            item.AddComponentParameter(sequence + 2, "Name", "DiscountType");
            item.AddComponentParameter(sequence + 3, "Value", value);
            item.AddComponentParameter(sequence + 4, "Label", label);
            item.AddComponentParameter(sequence + 5, "Checked", Header.IsDiscountByInvoice);
            item.AddComponentParameter(sequence + 6, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, (bool? byInvoice) => { Header.IsDiscountByInvoice = byInvoice; }));
            item.AddComponentParameter(sequence + 7, "CheckedExpression", (Expression<Func<bool?>>)(() => Header.IsDiscountByInvoice));
            item.CloseComponent();
        }

        /// <summary>
        /// Wraps the product grid in a single Products tab. Both tab animation directions are set
        /// to None. The tab's body comes from BuildProductsTab through ContentTemplate, not
        /// ChildContent, which here carries only the header text.
        /// </summary>
        private void BuildGridDiv(RenderTreeBuilder grid)
        {
            grid.OpenComponent<SfTab>(145);
            grid.AddAttribute(146, "ChildContent", (RenderFragment)(tab =>
            {
                tab.OpenComponent<TabAnimationSettings>(147);
                tab.AddAttribute(148, "ChildContent", (RenderFragment)(animation =>
                {
                    animation.OpenComponent<TabAnimationPrevious>(149);
                    animation.AddComponentParameter(150, "Effect", Syncfusion.Blazor.AnimationEffect.None);
                    animation.CloseComponent();
                    animation.AddMarkupContent(151, "\n\t\t\t\t\t\t\t");
                    animation.OpenComponent<TabAnimationNext>(152);
                    animation.AddComponentParameter(153, "Effect", Syncfusion.Blazor.AnimationEffect.None);
                    animation.CloseComponent();
                }));
                tab.CloseComponent();
                tab.AddMarkupContent(154, "\n\t\t\t\t\t\t");
                tab.OpenComponent<TabItems>(155);
                tab.AddAttribute(156, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<TabItem>(157);
                    items.AddAttribute(158, "ChildContent", (RenderFragment)(tabItem =>
                    {
                        tabItem.OpenComponent<TabHeader>(159);
                        tabItem.AddComponentParameter(160, "Text", TranslateTxt("Products"));
                        tabItem.CloseComponent();
                    }));
                    items.AddAttribute(161, "ContentTemplate", (RenderFragment)BuildProductsTab);
                    items.CloseComponent();
                }));
                tab.CloseComponent();
            }));
            grid.CloseComponent();
        }

        /// <summary>
        /// Builds the Actions tooltip and then the details grid. The tooltip's Target selector is a
        /// hash plus the translated Actions text. The grid receives that same translated text as
        /// its Actions parameter, so both derive from one TranslateTxt key and change together.
        /// </summary>
        private void BuildProductsTab(RenderTreeBuilder content)
        {
            content.OpenComponent<SfTooltip>(162);
            content.AddComponentParameter(163, "ID", "Tooltip");
            content.AddComponentParameter(164, "Target", "#" + TranslateTxt("Actions"));
            // The tooltip opens on click and sits at the top left of its target. It holds a close
            // button and the Excel export.
            content.AddComponentParameter(165, "OpensOn", "Click");
            content.AddComponentParameter(166, "Position", Syncfusion.Blazor.Popups.Position.TopLeft);
            content.AddAttribute(167, "ContentTemplate", (RenderFragment)(tooltip =>
            {
                tooltip.OpenElement(168, "div");
                tooltip.OpenElement(169, "div");
                tooltip.AddAttribute(170, "class", "d-flex flex-row-reverse");
                tooltip.OpenComponent<MdButton>(171);
                tooltip.AddComponentParameter(172, "CssClass", "e-small actionbtnclose");
                tooltip.AddComponentParameter(173, "IconClass", "fa-solid fa-times");
                tooltip.AddComponentParameter(174, "FontSize", 1.5);
                tooltip.AddComponentParameter(175, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(CloseActionSplit)));
                tooltip.AddAttribute(176, "ChildContent", (RenderFragment)(text => text.AddContent(177, TranslateTxt("Close"))));
                tooltip.CloseComponent();
                tooltip.CloseElement();
                tooltip.AddMarkupContent(178, "\n\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
                tooltip.OpenElement(179, "div");
                tooltip.AddAttribute(180, "class", "row m-3 d-flex justify-content-center");
                // ExcelExport receives GetActiveGrid as a delegate rather than a grid instance, so
                // the grid is resolved whenever ExcelExport calls it, not at render time. The
                // export URL carries Header.Id and the file name is translated.
                tooltip.OpenComponent<ExcelExport<GrnDetail>>(181);
                tooltip.AddComponentParameter(182, "GetGrid", new Func<SfGrid<GrnDetail>>(GetActiveGrid));
                tooltip.AddComponentParameter(183, "URL", $"api/Grn/V2/HeaderExport/{Header.Id}");
                tooltip.AddComponentParameter(184, "FileName", TranslateTxt("POS Inventory"));
                tooltip.CloseComponent();
                tooltip.CloseElement();
                tooltip.CloseElement();
            }));
            // ActionTooltip is assigned after this tooltip renders, so it is null before the first
            // render completes.
            content.AddComponentReferenceCapture(185, value => ActionTooltip = (SfTooltip)value);
            content.CloseComponent();
            content.AddMarkupContent(186, "\n\t\t\t\t\t\t\t\t\t");

            content.OpenComponent<DetailsGrid<GrnDetail>>(187);
            // The grid binds directly to Header.StockDetails. Values that cell templates write
            // onto GrnDetail rows therefore change the same objects the footer later sums.
            content.AddComponentParameter(188, "DataSource", Header.StockDetails);
            content.AddComponentParameter(189, "ScreenCode", ScreenCode);
            content.AddComponentParameter(190, "DocumentTypeId", DocumentTypeId);
            content.AddComponentParameter(191, "Actions", TranslateTxt("Actions"));
            content.AddAttribute(192, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Editing, adding, deleting and double-click editing are all off. The Batch mode
                // and row-position settings therefore give the user no way to change rows through
                // the grid.
                gridContent.OpenComponent<GridEditSettings>(193);
                gridContent.AddComponentParameter(194, "AllowEditing", false);
                gridContent.AddComponentParameter(195, "AllowDeleting", false);
                gridContent.AddComponentParameter(196, "AllowAdding", false);
                gridContent.AddComponentParameter(197, "AllowEditOnDblClick", false);
                gridContent.AddComponentParameter(198, "NewRowPosition", Syncfusion.Blazor.Grids.NewRowPosition.Bottom);
                gridContent.AddComponentParameter(199, "ShowConfirmDialog", false);
                gridContent.AddComponentParameter(200, "AllowNextRowEdit", true);
                gridContent.AddComponentParameter(201, "Mode", Syncfusion.Blazor.Grids.EditMode.Batch);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(202, "\n\n\n\t\t\t\t\t\t\t\t\t\t");

                gridContent.OpenComponent<GridEvents<GrnDetail>>(203);
                // Created runs ClearFiltering once the grid is created. Context-menu clicks are
                // forwarded to GridComp, which is read only when a click happens, after the
                // reference at the end of this grid has been captured.
                gridContent.AddComponentParameter(204, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, new Func<Syncfusion.Blazor.Navigations.ClickEventArgs, Task>(ToolbarClickHandler)));
                gridContent.AddComponentParameter(205, "Created", EventCallback.Factory.Create<object>(this, new Func<Task>(ClearFiltering)));
                gridContent.AddComponentParameter(206, "ContextMenuItemClicked", EventCallback.Factory.Create<ContextMenuClickEventArgs<GrnDetail>>(this, new Func<ContextMenuClickEventArgs<GrnDetail>, Task>(e => GridComp.OnContextMenuClick(e))));
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(207, "\n\n\n\t\t\t\t\t\t\t\t\t");

                gridContent.OpenComponent<GridColumns>(208);
                gridContent.AddAttribute(209, "ChildContent", (RenderFragment)BuildGridColumns);
                gridContent.CloseComponent();
            }));
            content.AddComponentReferenceCapture(397, value => GridComp = (DetailsGrid<GrnDetail>)value);
            content.CloseComponent();
        }

        /// <summary>
        /// Declares the grid columns in display order. Several templates do more than format. The
        /// line-number, hidden tax-type and discount-percent templates write onto the GrnDetail
        /// they render, and both discount templates rerun calculations, so rendering a row can
        /// change its numbers. When the context is not a GrnDetail, templates fall back to a fresh
        /// GrnDetail, so any writes land on that throwaway object.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder columns)
        {
            // TempKey is the hidden primary key. It also keys the line-number lookup in the #
            // column.
            columns.OpenComponent<GridColumn>(210);
            columns.AddComponentParameter(211, "Field", "TempKey");
            columns.AddComponentParameter(212, "IsPrimaryKey", true);
            columns.AddComponentParameter(213, "Visible", false);
            columns.AddComponentParameter(214, "ShowInColumnChooser", false);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(215);
            columns.AddComponentParameter(216, "Field", "Id");
            columns.AddComponentParameter(217, "AllowEditing", false);
            columns.AddComponentParameter(218, "Visible", false);
            columns.AddComponentParameter(219, "ShowInColumnChooser", false);
            columns.AddComponentParameter(220, "MinWidth", "20");
            columns.CloseComponent();

            // This is a checkbox column for row selection, bound to no field.
            columns.OpenComponent<GridColumn>(221);
            columns.AddComponentParameter(222, "Type", Syncfusion.Blazor.Grids.ColumnType.CheckBox);
            columns.AddComponentParameter(223, "Width", "50");
            columns.CloseComponent();
            columns.AddMarkupContent(224, "\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(225);
            columns.AddComponentParameter(226, "HeaderText", "#");
            columns.AddComponentParameter(227, "Field", "LineNumber");
            columns.AddComponentParameter(228, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
            columns.AddComponentParameter(229, "AutoFit", true);
            columns.AddComponentParameter(230, "AllowEditing", false);
            columns.AddComponentParameter(231, "Width", "20");
            columns.AddComponentParameter(232, "MinWidth", "20");
            // The line number comes from GetRowCounterPaging keyed by TempKey. .Result waits for
            // that task synchronously inside rendering, and the value is stored back into
            // LineNumber before it is shown. The warning icon appears when the row's product is
            // disabled; a row with no product counts as active.
            columns.AddAttribute(233, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                Task<double> rowCounter = GetRowCounterPaging(detail.TempKey);
                detail.LineNumber = rowCounter.Result;
                bool isInactive = detail.Products?.Disabled ?? false;
                cell.OpenElement(234, "span");
                cell.AddContent(235, detail.LineNumber);
                cell.CloseElement();
                cell.AddMarkupContent(236, "\n\n\t\t\t\t\t\t\t\t\t\t\t\t");
                cell.OpenComponent<WarningToolTip>(237);
                cell.AddComponentParameter(238, "Visible", isInactive);
                cell.AddComponentParameter(239, "ToolTip", TranslateTxt("This product is inactive"));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(240, "\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(241);
            columns.AddComponentParameter(242, "Visible", false);
            columns.AddComponentParameter(243, "ShowInColumnChooser", false);
            // This hidden column's template emits no markup. It only copies Header.TaxType onto
            // the row it renders for, as HeaderTaxType.
            columns.AddAttribute(244, "Template", (RenderFragment<object>)(context => cell =>
            {
                (context as GrnDetail ?? new GrnDetail()).HeaderTaxType = Header.TaxType;
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(245, "\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(246);
            columns.AddComponentParameter(247, "HeaderText", TranslateTxt("Product Code"));
            columns.AddComponentParameter(248, "Field", "ProductCode");
            columns.AddComponentParameter(249, "AllowEditing", false);
            columns.AddComponentParameter(250, "AutoFit", true);
            columns.AddComponentParameter(251, "MinWidth", "150");
            columns.AddComponentParameter(252, "AllowSorting", false);
            columns.CloseComponent();
            columns.AddMarkupContent(253, "\n\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(254);
            columns.AddComponentParameter(255, "HeaderText", TranslateTxt("Product Name"));
            columns.AddComponentParameter(256, "Field", "ProductName");
            columns.AddComponentParameter(257, "AllowEditing", false);
            columns.AddComponentParameter(258, "AutoFit", true);
            columns.AddComponentParameter(259, "MinWidth", "200");
            columns.CloseComponent();
            columns.AddMarkupContent(260, "\n\n\t\t\t\t\t\t\t\t\t\t");

            // Category is hidden by default but offered in the column chooser. It renders through
            // CategoryColumn with the whole row as Context.
            columns.OpenComponent<MdGridColumn>(261);
            columns.AddComponentParameter(262, "HeaderText", TranslateTxt("Category"));
            columns.AddComponentParameter(263, "Field", "CategoryName");
            columns.AddComponentParameter(264, "AllowEditing", false);
            columns.AddComponentParameter(265, "ShowInColumnChooser", true);
            columns.AddComponentParameter(266, "AutoFit", true);
            columns.AddComponentParameter(267, "Visible", false);
            columns.AddComponentParameter(268, "MinWidth", "200");
            columns.AddAttribute(269, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                cell.OpenComponent<CategoryColumn>(270);
                cell.AddComponentParameter(271, "Context", detail);
                cell.CloseComponent();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(272, "\n\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(273);
            columns.AddComponentParameter(274, "HeaderText", TranslateTxt("Packing"));
            columns.AddComponentParameter(275, "Field", "UnitOfMeasuresId");
            columns.AddComponentParameter(276, "AutoFit", true);
            columns.AddComponentParameter(277, "AllowEditing", false);
            columns.AddComponentParameter(278, "AllowSorting", false);
            columns.AddComponentParameter(279, "MinWidth", "130");
            columns.AddComponentParameter(280, "Width", "130");
            columns.AddAttribute(281, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                // Packing renders ProductUnitChooseComp in text-only mode, and only for rows that
                // have a product. Its five Changed callbacks write the unit name, product unit id,
                // unit of measure, package type and ratio back onto the row.
                if (detail.Products != null)
                {
                    cell.OpenComponent<ProductUnitChooseComp>(282);
                    cell.AddComponentParameter(283, "ProductPO", detail.Products);
                    cell.AddComponentParameter(284, "OnlyText", true);
                    cell.AddComponentParameter(285, "UnitName", detail.UnitName);
                    cell.AddComponentParameter(286, "UnitNameChanged", EventCallback.Factory.Create<string>(this, (string value) => { detail.UnitName = value; }));
                    cell.AddComponentParameter(287, "ProductUnitId", detail.ProductUnitId);
                    cell.AddComponentParameter(288, "ProductUnitIdChanged", EventCallback.Factory.Create<int?>(this, (int? value) => { detail.ProductUnitId = value; }));
                    cell.AddComponentParameter(289, "UoMId", detail.UnitOfMeasuresId);
                    cell.AddComponentParameter(290, "UoMIdChanged", EventCallback.Factory.Create<byte>(this, (byte value) => { detail.UnitOfMeasuresId = value; }));
                    cell.AddComponentParameter(291, "TypeId", detail.PackageUnitTypeId);
                    cell.AddComponentParameter(292, "TypeIdChanged", EventCallback.Factory.Create<byte>(this, (byte value) => { detail.PackageUnitTypeId = value; }));
                    cell.AddComponentParameter(293, "Ratio", detail.PackageUnitRatio);
                    cell.AddComponentParameter(294, "RatioChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => { detail.PackageUnitRatio = value; }));
                    cell.CloseComponent();
                }
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(295, "\n\n\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(296);
            columns.AddComponentParameter(297, "HeaderText", TranslateTxt("Qty"));
            columns.AddComponentParameter(298, "Field", "Qty");
            columns.AddComponentParameter(299, "AllowEditing", false);
            columns.AddComponentParameter(300, "MinWidth", "90");
            columns.AddComponentParameter(301, "Width", "90");
            columns.CloseComponent();
            columns.AddMarkupContent(302, "\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(303);
            columns.AddComponentParameter(304, "HeaderText", TranslateTxt("Book Qty"));
            columns.AddComponentParameter(305, "Field", "StockQuantityConverted");
            columns.AddComponentParameter(306, "AllowEditing", false);
            columns.AddComponentParameter(307, "Index", 6);
            columns.AddComponentParameter(308, "MinWidth", ColumnWidth);
            columns.AddComponentParameter(309, "Width", ColumnWidth);
            columns.AddAttribute(310, "Template", (RenderFragment<object>)(context => cell =>
            {
                // Book quantity uses Math.Round's default round-half-to-even rule. For example,
                // 4.5 shows as 4, 5.5 shows as 6, and a null value shows as 0.
                double bookQuantity = Math.Round((context as GrnDetail).StockQuantityConverted.GetValueOrDefault());
                cell.OpenElement(311, "span");
                cell.AddContent(312, bookQuantity);
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(313, "\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(314);
            columns.AddComponentParameter(315, "HeaderText", TranslateTxt("Cost"));
            columns.AddComponentParameter(316, "Field", "UnitCost");
            columns.AddComponentParameter(317, "AllowEditing", false);
            columns.AddComponentParameter(318, "MinWidth", "90");
            columns.AddComponentParameter(319, "Width", "90");
            columns.AddAttribute(320, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                // string.Format uses NumberFormatString as a composite format, so the string must
                // contain a {0} placeholder for the value to appear. The same format string serves
                // cost, price, amount, discount, tax and the footer rows.
                string text = string.Format(NumberFormatString, detail.UnitCost);
                cell.OpenElement(321, "span");
                cell.AddContent(322, text);
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(323, "\n\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(324);
            columns.AddComponentParameter(325, "HeaderText", TranslateTxt("Price"));
            columns.AddComponentParameter(326, "Field", "Price");
            columns.AddComponentParameter(327, "AllowEditing", false);
            columns.AddComponentParameter(328, "MinWidth", "90");
            columns.AddComponentParameter(329, "Width", "90");
            columns.AddAttribute(330, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                string text = string.Format(NumberFormatString, detail.Price);
                cell.OpenElement(331, "span");
                cell.AddContent(332, text);
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(333, "\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(334);
            columns.AddComponentParameter(335, "HeaderText", TranslateTxt("Amount"));
            columns.AddComponentParameter(336, "Field", "Amount");
            columns.AddComponentParameter(337, "AllowEditing", false);
            columns.AddComponentParameter(338, "MinWidth", "100");
            columns.AddComponentParameter(339, "Width", "100");
            columns.AddAttribute(340, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                string text = string.Format(NumberFormatString, detail.Amount);
                cell.OpenElement(341, "span");
                cell.AddContent(342, text);
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(343, "\n\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(344);
            columns.AddComponentParameter(345, "HeaderText", TranslateTxt("Discount") + " %");
            columns.AddComponentParameter(346, "Field", "DiscountPercentage");
            columns.AddComponentParameter(347, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            // Editing and visibility both test IsDiscountByInvoice == false, so a null flag hides
            // the column exactly as true does.
            columns.AddComponentParameter(348, "AllowEditing", Header.IsDiscountByInvoice == false);
            columns.AddComponentParameter(349, "Visible", Header.IsDiscountByInvoice == false);
            columns.AddComponentParameter(350, "MinWidth", "110");
            columns.AddComponentParameter(351, "Width", "110");
            columns.AddAttribute(352, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                // When the discount is by invoice, each row takes the header percent and
                // recomputes its discount as Amount times percent over 100. For example, Amount
                // 200 at 10 percent gives 20, and a null percent gives 0. CalculateDiscountAmount
                // and CalculateTaxAmount then run on the row in that order.
                if (Header.IsDiscountByInvoice == true)
                {
                    detail.DiscountPercentage = Header.DiscountPercent;
                    detail.DiscountAmount = detail.DiscountPercentage.HasValue ? detail.Amount * detail.DiscountPercentage / 100 : 0d;
                    CalculateDiscountAmount(detail);
                    CalculateTaxAmount(detail);
                }
                // CalculateValues runs for every row rendered here whatever the discount mode,
                // before the percent is formatted.
                CalculateValues(detail);
                string text = string.Format(NumberFormatString, detail.DiscountPercentage);
                cell.OpenElement(353, "span");
                cell.AddContent(354, text);
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(355, "\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(356);
            columns.AddComponentParameter(357, "HeaderText", TranslateTxt("Discount"));
            columns.AddComponentParameter(358, "Field", "DiscountAmount");
            columns.AddComponentParameter(359, "AllowEditing", Header.IsDiscountByInvoice == false);
            columns.AddComponentParameter(360, "Visible", Header.IsDiscountByInvoice == false);
            columns.AddComponentParameter(361, "MinWidth", "151");
            columns.AddComponentParameter(362, "Width", "151");
            columns.AddAttribute(363, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                // CalculateValues runs again right before the discount amount is read, so this
                // cell shows the row's freshly computed value.
                CalculateValues(detail);
                string text = string.Format(NumberFormatString, detail.DiscountAmount);
                cell.OpenElement(364, "span");
                cell.AddContent(365, text);
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(366, "\n\n\n\t\t\t\t\t\t\t\t\t\t\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(367);
            columns.AddComponentParameter(368, "HeaderText", TranslateTxt("Tax") + " %");
            columns.AddComponentParameter(369, "Field", "TaxPercentage");
            columns.AddComponentParameter(370, "AllowEditing", false);
            // The tax percent and tax amount columns are hidden and not editable. TaxAmount still
            // feeds the footer's tax and return totals.
            columns.AddComponentParameter(371, "Visible", false);
            columns.AddComponentParameter(372, "MinWidth", "90");
            columns.AddComponentParameter(373, "Width", "90");
            columns.AddAttribute(374, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                string text = string.Format(NumberFormatString, detail.TaxPercentage);
                cell.OpenElement(375, "span");
                cell.AddContent(376, text);
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(377, "\n\t\t\t\t\t\t\t\t\t\t");

            columns.OpenComponent<GridColumn>(378);
            columns.AddComponentParameter(379, "HeaderText", TranslateTxt("Tax"));
            columns.AddComponentParameter(380, "Field", "TaxAmount");
            columns.AddComponentParameter(381, "AllowEditing", false);
            columns.AddComponentParameter(382, "Visible", false);
            columns.AddComponentParameter(383, "MinWidth", "115");
            columns.AddComponentParameter(384, "Width", "115");
            columns.AddAttribute(385, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                string text = string.Format(NumberFormatString, detail.TaxAmount);
                cell.OpenElement(386, "span");
                cell.AddContent(387, text);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(388);
            columns.AddComponentParameter(389, "HeaderText", TranslateTxt("Net"));
            columns.AddComponentParameter(390, "Field", "Net");
            columns.AddComponentParameter(391, "AllowEditing", false);
            columns.AddComponentParameter(392, "MinWidth", "94");
            columns.AddComponentParameter(393, "Width", "94");
            columns.AddAttribute(394, "Template", (RenderFragment<object>)(context => cell =>
            {
                GrnDetail detail = context as GrnDetail ?? new GrnDetail();
                // Net uses UserCurrencyFormat instead of NumberFormatString, matching the Net Inc.
                // Tax footer row.
                string text = string.Format(UserCurrencyFormat, detail.Net);
                cell.OpenElement(395, "span");
                cell.AddContent(396, text);
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// Computes footer totals from Header.StockDetails and the header amounts, then renders
        /// five labelled rows. Lines with negative Qty count as sales and lines with positive Qty
        /// as returns. Zero-quantity lines fall into neither group.
        /// </summary>
        private void BuildFooterTableItems(RenderTreeBuilder footer)
        {
            // The sales subtotal is price times the sold quantity (Qty negated), minus the line
            // tax when TaxType is 1. For example, Price 10, Qty -3 and inclusive TaxAmount 4 gives
            // 30 - 4 = 26. A line whose term is null is skipped by the nullable Sum, and no sales
            // lines gives 0.
            double? SalesSubTotal = Header.StockDetails
                .Where(x => x.Qty < 0d)
                .Sum(x => x.Price * (-1d * x.Qty) - (Header.TaxType == 1 ? x.TaxAmount : 0d));
            double salesDiscounts = Header.StockDetails
                .Where(x => x.Qty > 0d)
                .Sum(x => x.DiscountAmount.GetValueOrDefault());
            // This is the header discount less the discounts carried by return lines. For example,
            // a header DiscountAmount of 50 with return discounts of 8 shows 42. Null values count
            // as 0.
            double ActualDiscount = Header.DiscountAmount.GetValueOrDefault() - salesDiscounts;
            double salesTaxes = Header.StockDetails
                .Where(x => x.Qty > 0d)
                .Sum(x => x.TaxAmount.GetValueOrDefault());
            // Applies the same subtraction to tax: the header TaxAmount less the tax on return
            // lines, with nulls as 0.
            double ActualTaxes = Header.TaxAmount.GetValueOrDefault() - salesTaxes;
            // Each return line counts Price times Qty, adds its TaxAmount unless tax is inclusive,
            // and subtracts its DiscountAmount. For example, Price 20, Qty 2, exclusive tax 3 and
            // discount 5 gives 40 + 3 - 5 = 38. If DiscountAmount, or an added TaxAmount, is null,
            // the term is null and that line is left out of the sum.
            double? TotalReturns = Header.StockDetails
                .Where(x => x.Qty > 0d)
                .Sum(x => x.Price * x.Qty + (Header.TaxType == 1 ? 0d : x.TaxAmount) - x.DiscountAmount);
            // The net shown is the header NetAmount (0 when null) less total returns. For example,
            // 500 - 38 = 462.
            double? NetOfDiscount = Header.NetAmount.GetValueOrDefault() - TotalReturns;

            // The first four rows format with NumberFormatString and show ChoosenCurrency's name.
            // The last row uses UserCurrencyFormat and UserCurrency instead.
            footer.OpenComponent<TableItem>(399);
            footer.AddComponentParameter(400, "Label", TranslateTxt("Total Products Sales"));
            footer.AddAttribute(401, "ChildContent", (RenderFragment)(item =>
            {
                string text = string.Format(NumberFormatString, SalesSubTotal);
                item.OpenElement(402, "span");
                item.AddContent(403, text);
                item.CloseElement();
                item.AddMarkupContent(404, "\n\t\t\t\t\t\t\t");
                item.OpenElement(405, "span");
                item.AddContent(406, ChoosenCurrency.CurrencyFullName);
                item.CloseElement();
            }));
            footer.CloseComponent();
            footer.AddMarkupContent(407, "\n\t\t\t\t");

            footer.OpenComponent<TableItem>(408);
            footer.AddComponentParameter(409, "Label", TranslateTxt("Discount"));
            footer.AddAttribute(410, "ChildContent", (RenderFragment)(item =>
            {
                string text = string.Format(NumberFormatString, ActualDiscount);
                item.OpenElement(411, "span");
                item.AddContent(412, text);
                item.CloseElement();
                item.AddMarkupContent(413, "\n\t\t\t\t\t\t\t");
                item.OpenElement(414, "span");
                item.AddContent(415, ChoosenCurrency.CurrencyFullName);
                item.CloseElement();
            }));
            footer.CloseComponent();
            footer.AddMarkupContent(416, "\n\t\t\t\t");

            footer.OpenComponent<TableItem>(417);
            footer.AddComponentParameter(418, "Label", TranslateTxt("Tax"));
            footer.AddAttribute(419, "ChildContent", (RenderFragment)(item =>
            {
                string text = string.Format(NumberFormatString, ActualTaxes);
                item.OpenElement(420, "span");
                item.AddContent(421, text);
                item.CloseElement();
                item.AddMarkupContent(422, "\n\t\t\t\t\t\t\t");
                item.OpenElement(423, "span");
                item.AddContent(424, ChoosenCurrency.CurrencyFullName);
                item.CloseElement();
            }));
            footer.CloseComponent();
            footer.AddMarkupContent(425, "\n\n\t\t\t\t");

            footer.OpenComponent<TableItem>(426);
            footer.AddComponentParameter(427, "Label", TranslateTxt("Total Products Returns"));
            footer.AddAttribute(428, "ChildContent", (RenderFragment)(item =>
            {
                string text = string.Format(NumberFormatString, TotalReturns);
                // Total returns and the net row are the two footer values wrapped in bold.
                item.OpenElement(429, "b");
                item.AddContent(430, text);
                item.CloseElement();
                item.AddMarkupContent(431, "\n\t\t\t\t\t\t\t");
                item.OpenElement(432, "span");
                item.AddContent(433, ChoosenCurrency.CurrencyFullName);
                item.CloseElement();
            }));
            footer.CloseComponent();
            footer.AddMarkupContent(434, "\n\n\t\t\t\t");

            footer.OpenComponent<TableItem>(435);
            footer.AddComponentParameter(436, "Label", TranslateTxt("Net Inc. Tax"));
            footer.AddAttribute(437, "ChildContent", (RenderFragment)(item =>
            {
                string text = string.Format(UserCurrencyFormat, NetOfDiscount);
                item.OpenElement(438, "b");
                item.AddContent(439, text);
                item.CloseElement();
                item.AddMarkupContent(440, "\n\t\t\t\t\t\t\t");
                item.OpenElement(441, "span");
                item.AddContent(442, UserCurrency.CurrencyFullName);
                item.CloseElement();
            }));
            footer.CloseComponent();
        }

        /// <summary>
        /// Builds the statements table. It writes one row per PosStatementView with its type name
        /// and amount, then a bold total row. A null PosStatements list yields no rows and a total
        /// of 0.
        /// </summary>
        private void BuildStatementsContent(RenderTreeBuilder content)
        {
            content.OpenElement(456, "table");
            content.AddAttribute(457, "class", "statements-table");
            content.OpenElement(458, "tbody");
            foreach (PosStatementView statement in Header.PosStatements ?? new List<PosStatementView>())
            {
                content.OpenElement(459, "tr");
                content.OpenElement(460, "td");
                content.AddContent(461, statement.TypeName);
                content.CloseElement();
                content.AddMarkupContent(462, "\n\t\t\t\t\t\t\t\t");
                content.OpenElement(463, "td");
                // The comparison maps a negative zero to plain 0d, since -0.0 == 0.0 is true, so a
                // zero amount does not print as -0.
                content.AddContent(464, string.Format(NumberFormatString, statement.Amount == 0d ? 0d : statement.Amount));
                content.CloseElement();
                content.CloseElement();
            }
            content.OpenElement(465, "tr");
            content.OpenElement(466, "td");
            content.OpenElement(467, "b");
            content.AddContent(468, TranslateTxt("Total Amount"));
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(469, "\n\t\t\t\t\t\t\t");
            content.OpenElement(470, "td");
            content.OpenElement(471, "b");
            // The total adds absolute values, so signs are ignored. For example, statements of 50
            // and -20 total 70, not 30.
            double totalAmount = Header.PosStatements?.Sum(x => Math.Abs(x.Amount)) ?? 0d;
            content.AddContent(472, string.Format(NumberFormatString, totalAmount));
            content.CloseElement();
            content.CloseElement();
            // The closing calls match the open order in reverse: b, td, tr, tbody, table.
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }
    }
}
