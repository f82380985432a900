/*
 * Builds part of the stock detail screen's markup in code. It covers the tax type and discount
 * type choices, a per-invoice discount percentage box, a "Details" caption with a row count badge,
 * and the details area: an actions tooltip above the detail grid. Every radio button and the
 * percentage box bind two ways to fields on Header, and the header radios are disabled when
 * CheckEnableHeaderEdit() returns false. RenderDetailsContent passes RenderActionsTooltipContent
 * and RenderDetailGridContent to child components as render fragments, and it captures the tooltip
 * and grid instances. The tooltip content reads the selection from DetailsGrid and treats a null
 * grid as zero selected lines.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.GridComponents.ImportExcel;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Documents;

#endregion

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    /// <summary>
    ///     StockDetailComponent is used to display and manage a list of stock details.
    /// </summary>
    public partial class StockDetailComponent : StockDetailComponentbase
    {
        /// <summary>
        /// Renders two labelled TableItem rows, one for the tax type and one for the discount type,
        /// using fixed sequence numbers from 256 to 321.
        /// </summary>
        private void RenderTaxAndDiscountItems(RenderTreeBuilder __builder)
        {
            // Sequence numbers must be unique and stay the same between renders so that Blazor's
            // diff pairs frames correctly, which is why the helpers below are given spaced-out
            // starting numbers.
            __builder.OpenComponent<TableItem>(256);
            __builder.AddComponentParameter(257, "Label", TranslateTxt("Tax"));
            __builder.AddAttribute(258, "ChildContent", (RenderFragment)(taxBuilder =>
            {
                // Each AddTaxTypeRadio call uses nine sequence numbers (start to start+8), so the
                // starts 259, 269 and 279 leave 268 and 278 free for the whitespace markup between
                // them.
                AddTaxTypeRadio(taxBuilder, 259, "1", TranslateTxt("Inclusive"));
                taxBuilder.AddMarkupContent(268, "\n                    ");
                AddTaxTypeRadio(taxBuilder, 269, "2", TranslateTxt("Exclusive"));
                taxBuilder.AddMarkupContent(278, "\n                    ");
                // The three radios share the group name "TaxTypeId", and each passes its value as
                // a string: "1" for Inclusive, "2" for Exclusive and "3" for None.
                AddTaxTypeRadio(taxBuilder, 279, "3", TranslateTxt("None"));
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(288, "\n                ");
            __builder.OpenComponent<TableItem>(289);
            __builder.AddComponentParameter(290, "Label", TranslateTxt("Discount Type"));
            __builder.AddAttribute(291, "ChildContent", (RenderFragment)(discountBuilder =>
            {
                // The discount radios use 292 to 300 and 302 to 310, leaving 301 for markup and
                // 311 onward for the percentage box.
                AddDiscountTypeRadio(discountBuilder, 292, "false", TranslateTxt("By Item"));
                discountBuilder.AddMarkupContent(301, "\n                    ");
                AddDiscountTypeRadio(discountBuilder, 302, "true", TranslateTxt("By Invoice") + " %");
                // The percentage box appears only when IsDiscountByInvoice is exactly true; both
                // null and false hide it.
                bool? isDiscountByInvoice = Header.IsDiscountByInvoice;
                if (isDiscountByInvoice.HasValue && isDiscountByInvoice.GetValueOrDefault())
                {
                    // The box is kept to the range 0 to 100 in steps of 5 with no spin buttons,
                    // and it is disabled under the same CheckEnableHeaderEdit() rule as the
                    // radios.
                    discountBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double?>>(311);
                    discountBuilder.AddComponentParameter(312, "Enabled", CheckEnableHeaderEdit());
                    // Besides the two-way binding of DiscountPercent below, every committed change
                    // also goes to HeaderDisAmountChange.
                    discountBuilder.AddComponentParameter(313, "OnChange",
                        EventCallback.Factory.Create<ChangeEventArgs>(this, HeaderDisAmountChange));
                    discountBuilder.AddComponentParameter(314, "Min", (double?)0d);
                    discountBuilder.AddComponentParameter(315, "Max", (double?)100d);
                    discountBuilder.AddComponentParameter(316, "Step", (double?)5d);
                    discountBuilder.AddComponentParameter(317, "Width", "60px");
                    discountBuilder.AddComponentParameter(318, "ShowSpinButton", false);
                    // Value, ValueChanged and ValueExpression together form a two-way binding on
                    // Header.DiscountPercent, and the expression tells the input which field it
                    // edits.
                    discountBuilder.AddComponentParameter(319, "Value", Header.DiscountPercent);
                    discountBuilder.AddComponentParameter(320, "ValueChanged",
                        EventCallback.Factory.Create<double?>(this, value => Header.DiscountPercent = value));
                    discountBuilder.AddComponentParameter(321, "ValueExpression",
                        (Expression<Func<double?>>)(() => Header.DiscountPercent));
                    discountBuilder.CloseComponent();
                }
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Adds one tax type radio bound to Header.TaxType; the caller must reserve sequence
        /// numbers from sequence to sequence+8.
        /// </summary>
        private void AddTaxTypeRadio(RenderTreeBuilder builder, int sequence, string value, string label)
        {
            builder.OpenComponent<SfRadioButton<byte?>>(sequence);
            // Disabled is the inverse of CheckEnableHeaderEdit(), so the radio can only be changed
            // while header editing is allowed.
            builder.AddComponentParameter(sequence + 1, "Disabled", !CheckEnableHeaderEdit());
            builder.AddComponentParameter(sequence + 2, "Name", "TaxTypeId");
            builder.AddComponentParameter(sequence + 3, "Value", value);
            // ValueChange routes every selection to TaxTypeChoose, in addition to the Checked
            // binding that writes Header.TaxType.
            builder.AddComponentParameter(sequence + 4, "ValueChange",
                EventCallback.Factory.Create<ChangeArgs<byte?>>(this, TaxTypeChoose));
            builder.AddComponentParameter(sequence + 5, "Label", label);
            // Checked holds the current Header.TaxType, and the radio whose Value matches it is
            // shown as selected.
            builder.AddComponentParameter(sequence + 6, "Checked", Header.TaxType);
            builder.AddComponentParameter(sequence + 7, "CheckedChanged",
                EventCallback.Factory.Create<byte?>(this, newValue => Header.TaxType = newValue));
            builder.AddComponentParameter(sequence + 8, "CheckedExpression",
                (Expression<Func<byte?>>)(() => Header.TaxType));
            builder.CloseComponent();
        }

        /// <summary>
        /// Works like AddTaxTypeRadio but binds Header.IsDiscountByInvoice, passing "false" for By
        /// Item and "true" for By Invoice; it also needs nine sequence numbers from the start.
        /// </summary>
        private void AddDiscountTypeRadio(RenderTreeBuilder builder, int sequence, string value, string label)
        {
            builder.OpenComponent<SfRadioButton<bool?>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Disabled", !CheckEnableHeaderEdit());
            builder.AddComponentParameter(sequence + 2, "Name", "DiscountType");
            // Selection changes go to DiscountTypeChanged, and re-rendering then shows or hides
            // the percentage box according to the new IsDiscountByInvoice value.
            builder.AddComponentParameter(sequence + 3, "ValueChange",
                EventCallback.Factory.Create<ChangeArgs<bool?>>(this, DiscountTypeChanged));
            builder.AddComponentParameter(sequence + 4, "Value", value);
            builder.AddComponentParameter(sequence + 5, "Label", label);
            builder.AddComponentParameter(sequence + 6, "Checked", Header.IsDiscountByInvoice);
            builder.AddComponentParameter(sequence + 7, "CheckedChanged",
                EventCallback.Factory.Create<bool?>(this, newValue => Header.IsDiscountByInvoice = newValue));
            builder.AddComponentParameter(sequence + 8, "CheckedExpression",
                (Expression<Func<bool?>>)(() => Header.IsDiscountByInvoice));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the "Details" caption and a badge holding the number of rows in
        /// Header.StockDetails.
        /// </summary>
        private void RenderDetailsHeader(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(323, "div");
            __builder.AddAttribute(324, "class", "active d-flex gap-2");
            __builder.OpenElement(325, "span");
            __builder.AddContent(326, TranslateTxt("Details"));
            __builder.CloseElement();
            __builder.AddMarkupContent(327, "\n                    ");
            __builder.OpenElement(328, "span");
            __builder.AddAttribute(329, "title", "Total of rows");
            __builder.AddAttribute(330, "class", "badge text-white bg-primary");
            __builder.AddAttribute(331, "style", "padding-left: .6em;padding-left:.6em;border-radius: 10rem;margin: 1px;");
            // Count() enumerates StockDetails on every render, so the badge matches the collection
            // at render time; for example, five detail lines show "5".
            __builder.AddContent(332, Header.StockDetails.Count());
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Builds the actions tooltip, a hint line and the detail grid bound to
        /// Header.StockDetails, and captures references to both the tooltip and the grid.
        /// </summary>
        private void RenderDetailsContent(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SfTooltip>(334);
            __builder.AddComponentParameter(335, "ID", "Tooltip");
            // The tooltip target selector and the grid's Actions parameter (sequence 395) both
            // come from TranslateTxt("Actions"), so they change together with the language.
            __builder.AddComponentParameter(336, "Target", "#" + TranslateTxt("Actions"));
            // The tooltip opens on click rather than on hover, and CloseActionSplit is the handler
            // given to its close button.
            __builder.AddComponentParameter(337, "OpensOn", "Click");
            __builder.AddComponentParameter(338, "Position", Syncfusion.Blazor.Popups.Position.TopLeft);
            __builder.AddAttribute(339, "ContentTemplate", (RenderFragment)RenderActionsTooltipContent);
            // Component references are set only after a render finishes, so any code that reads
            // the captured tooltip or grid has to allow for null on the first render.
            __builder.AddComponentReferenceCapture(384, CaptureActionTooltip);
            __builder.CloseComponent();
            __builder.AddMarkupContent(385, "\n\n                ");
            __builder.OpenElement(386, "b");
            __builder.AddAttribute(387, "class", "d-flex justify-content-start gap-1");
            __builder.AddMarkupContent(388, "<i class=\"fa-solid fa-mouse-pointer\"></i> ");
            __builder.AddContent(389, TranslateTxt("Right-Click on a Line for More Actions"));
            __builder.CloseElement();
            __builder.AddMarkupContent(390, "\n\n                ");
            __builder.OpenComponent<GaldaTra.Common.Components.GridComponents.DetailsGrid<GrnDetail>>(391);
            __builder.AddComponentParameter(392, "DataSource", (IEnumerable<GrnDetail>)Header.StockDetails);
            __builder.AddComponentParameter(393, "ScreenCode", ScreenCode);
            __builder.AddComponentParameter(394, "DocumentTypeId", DocumentTypeId);
            __builder.AddComponentParameter(395, "Actions", TranslateTxt("Actions"));
            // Both the grid's OnDelete and the tooltip's Delete button call DeleteSelectedRecords.
            __builder.AddComponentParameter(396, "OnAdd", EventCallback.Factory.Create(this, AddNewDetail));
            __builder.AddComponentParameter(397, "OnDelete", EventCallback.Factory.Create(this, DeleteSelectedRecords));
            // The grid receives the cost values of PODetailToEdit, and any change to the latest
            // cost is sent back through SetLatestLandingCost.
            __builder.AddComponentParameter(398, "NewCost", PODetailToEdit.Cost);
            __builder.AddComponentParameter(399, "LatestCost", PODetailToEdit.LatestLandingCost);
            __builder.AddComponentParameter(400, "LatestCostChanged",
                EventCallback.Factory.Create<double?>(this, SetLatestLandingCost));
            __builder.AddAttribute(401, "ChildContent", (RenderFragment)RenderDetailGridContent);
            __builder.AddComponentReferenceCapture(783, CaptureDetailsGridReference);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Renders the body of the actions tooltip: a close button, the selected line count, an
        /// Excel export when allowed, a Delete button and, when allowed, an Excel import.
        /// </summary>
        private void RenderActionsTooltipContent(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(340, "div");
            __builder.OpenElement(341, "div");
            __builder.AddAttribute(342, "class", "d-flex flex-row-reverse");
            __builder.OpenComponent<MdButton>(343);
            __builder.AddComponentParameter(344, "CssClass", "e-small actionbtnclose");
            __builder.AddComponentParameter(345, "IconClass", "fa-solid fa-times");
            __builder.AddComponentParameter(346, "FontSize", 1.5);
            __builder.AddComponentParameter(347, "OnClick", EventCallback.Factory.Create(this, CloseActionSplit));
            __builder.AddAttribute(348, "ChildContent",
                (RenderFragment)(closeBuilder => closeBuilder.AddContent(349, TranslateTxt("Close"))));
            __builder.CloseComponent();
            __builder.CloseElement();

            Syncfusion.Blazor.Grids.SfGrid<GrnDetail> grid = DetailsGrid;
            // DetailsGrid can be null before its reference has been captured, and in that case the
            // count is 0, which also hides the export below.
            int selectedCount = grid == null ? 0 : grid.SelectedRecords.Count();

            __builder.OpenElement(350, "h4");
            __builder.AddAttribute(351, "class", "m-1 p-1");
            __builder.AddAttribute(352, "style", "color:black");
            __builder.AddContent(353, TranslateTxt("Selected lines:"));
            __builder.AddContent(354, " ");
            __builder.AddContent(355, selectedCount);
            __builder.CloseElement();
            // Export appears only for a saved document (isNew is false) with at least one selected
            // line; for example, a new document with three selected lines shows no export.
            if (!isNew && selectedCount != 0)
            {
                __builder.AddMarkupContent(356, "<br>\n                                ");
                __builder.OpenElement(357, "div");
                __builder.AddAttribute(358, "class", "m-2 row d-flex justify-content-center");
                __builder.OpenComponent<ExcelExport<GrnDetail>>(359);
                // The export URL includes Header.Id, which is why the export is limited to
                // documents that are not new.
                __builder.AddComponentParameter(360, "URL", $"api/Grn/V2/HeaderExport/{Header.Id}");
                __builder.AddComponentParameter(361, "FileName", getExportFileName());
                __builder.AddComponentParameter(362, "GetGrid", (Func<Syncfusion.Blazor.Grids.SfGrid<GrnDetail>>)GetActiveGrid);
                __builder.AddComponentParameter(363, "ObjectPatameter", (object)productExcelParameters);
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(364, "  <br>");
            }
            __builder.OpenElement(365, "div");
            __builder.AddAttribute(366, "class", "m-2 row d-flex justify-content-center");
            __builder.OpenComponent<MdButton>(367);
            __builder.AddComponentParameter(368, "IconClass", "fa-solid fa-trash");
            __builder.AddComponentParameter(369, "Color", MdButton.Colors.Red);
            // The delete button is disabled whenever AllowDeleteSelectedRows() returns false, and
            // with Confirm set to true it asks for confirmation before calling
            // DeleteSelectedRecords.
            __builder.AddComponentParameter(370, "IsDisabled", !AllowDeleteSelectedRows());
            __builder.AddComponentParameter(371, "FontSize", 1.85);
            __builder.AddComponentParameter(372, "CssClass", "cstsize");
            __builder.AddComponentParameter(373, "OnClick", EventCallback.Factory.Create(this, DeleteSelectedRecords));
            __builder.AddComponentParameter(374, "Confirm", true);
            __builder.AddAttribute(375, "ChildContent",
                (RenderFragment)(deleteBuilder => deleteBuilder.AddContent(376, TranslateTxt("Delete"))));
            __builder.CloseComponent();
            __builder.CloseElement();
            // Import is offered for a new document or when DocumentStatusId equals 1, and no other
            // status shows it.
            if (isNew || Header.DocumentStatusId == 1)
            {
                __builder.OpenComponent<ImportGridStock>(377);
                __builder.AddComponentParameter(378, "Enabled", EnableDetailsEdit);
                __builder.AddComponentParameter(379, "DocumentTypeId", DocumentTypeId);
                // Comparing with true turns a null IsDiscountByInvoice into false before it is
                // passed to the importer.
                __builder.AddComponentParameter(380, "IsDiscountByInvoice", Header.IsDiscountByInvoice == true);
                // Imported rows arrive as GrnDetail items and are handed to FillList.
                __builder.AddComponentParameter(381, "NewExcelStockDetail",
                    EventCallback.Factory.Create<IEnumerable<GrnDetail>>(this, FillList));
                __builder.AddComponentParameter(382, "HeaderText", TranslateTxt("Import Excel"));
                __builder.AddComponentParameter(383, "PDictionary", PODictionary);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
        }
    }
}
