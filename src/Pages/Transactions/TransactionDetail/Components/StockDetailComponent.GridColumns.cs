/*
 * Declares the columns of the stock detail grid by emitting one MdGridColumn component per row
 * field into the Blazor render tree. Each column ties a Field of the row item to a header
 * translated through TranslateTxt, a keydown handler wrapped by the local KeyDown factory, and
 * display and edit templates defined elsewhere in this partial class. Whether a column can be
 * edited or is shown is worked out on every render from component state: EnableDetailsEdit,
 * IsApproved, EnablePriceEdit(), IsSaleDocument(), Header.IsDiscountByInvoice,
 * Header.DocumentRefNumber and the chosen versus user currency. Because these values are read at
 * render time, a change in header or currency changes the column set only on the next render.
 */
using System.Threading.Tasks;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Pages.Transactions.Components;
namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    public partial class StockDetailComponent : StockDetailComponentbase
    {
        /// <summary>
        /// Adds the columns in the order shown, and their order of declaration is their order in
        /// the render tree. The integer argument on each builder call is a Blazor sequence number.
        /// These must stay constant per call site so the diff can match frames across renders. Gaps
        /// between them are allowed, but reusing or reordering them would make the diff pair the
        /// wrong frames.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            // Wraps an async column handler in an EventCallback whose receiver is this component,
            // so Blazor re-renders the component after the handler's task completes. A bare
            // delegate would not do that.
            EventCallback<MdGridColumn.EventColumn> KeyDown(Func<MdGridColumn.EventColumn, Task> handler)
                => EventCallback.Factory.Create<MdGridColumn.EventColumn>(this, handler);

            // TempKey, not Id, is marked as the grid's primary key. It is kept hidden and out of
            // the column chooser, so users can never show it.
            builder.OpenComponent<MdGridColumn>(422);
            builder.AddComponentParameter(423, "ShowInColumnChooser", false);
            builder.AddComponentParameter(424, "Field", "TempKey");
            builder.AddComponentParameter(425, "IsPrimaryKey", true);
            builder.AddComponentParameter(426, "Visible", false);
            builder.CloseComponent();
            // Markup calls like this one only emit whitespace text between column components. They
            // carry no data, but they keep their own sequence numbers.
            builder.AddMarkupContent(427, "\n                        ");

            // Id travels with each row as a hidden, read-only field. It is not offered in the
            // chooser.
            builder.OpenComponent<MdGridColumn>(428);
            builder.AddComponentParameter(429, "ShowInColumnChooser", false);
            builder.AddComponentParameter(430, "Field", "Id");
            builder.AddComponentParameter(431, "AllowEditing", false);
            builder.AddComponentParameter(432, "Visible", false);
            builder.CloseComponent();
            builder.AddMarkupContent(433, "\n\n                        \n                        ");

            // The line-number column is read-only, auto-fitted and right-aligned, with a custom
            // template. Its Index of 1 places it first among the indexed columns.
            builder.OpenComponent<MdGridColumn>(434);
            builder.AddComponentParameter(435, "HeaderText", "#");
            builder.AddComponentParameter(436, "Field", "LineNumber");
            builder.AddComponentParameter(437, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
            builder.AddComponentParameter(438, "AutoFit", true);
            builder.AddComponentParameter(439, "AllowEditing", false);
            builder.AddComponentParameter(440, "Index", 1);
            builder.AddComponentParameter(441, "Onkeydown", KeyDown(OnLineNumberKeyDown));
            builder.AddComponentParameter(442, "Width", "20");
            // The cast turns the LineNumberTemplate method group into a RenderFragment<object>, so
            // the template receives the row item typed as object and must cast it itself. Every
            // Template and EditTemplate below follows the same pattern.
            builder.AddAttribute(443, "Template", (RenderFragment<object>)LineNumberTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(450, "\n\n                        \n                        ");

            // Product code is editable only while EnableDetailsEdit is true when the grid renders.
            // It is always visible and cannot be hidden through the chooser.
            builder.OpenComponent<MdGridColumn>(451);
            builder.AddComponentParameter(452, "HeaderText", TranslateTxt("Product Code"));
            builder.AddComponentParameter(453, "Field", "ProductCode");
            builder.AddComponentParameter(454, "AllowEditing", EnableDetailsEdit);
            builder.AddComponentParameter(455, "Index", 2);
            builder.AddComponentParameter(456, "ShowInColumnChooser", false);
            builder.AddComponentParameter(457, "Visible", true);
            builder.AddComponentParameter(458, "Onkeydown", KeyDown(OnSkuKeyDown));
            builder.AddComponentParameter(459, "Width", "172");
            builder.AddAttribute(460, "Template", (RenderFragment<object>)ProductCodeTemplate);
            // The EditTemplate replaces the default editor for this cell while a row is in edit
            // mode. The Template above is used for display.
            builder.AddAttribute(465, "EditTemplate", (RenderFragment<object>)ProductCodeEditTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(478, "\n\n\n                        \n                        ");

            // Product name sets no Index, unlike the columns around it. It shares the same edit
            // flag and chooser lock as the product code column.
            builder.OpenComponent<MdGridColumn>(479);
            builder.AddComponentParameter(480, "HeaderText", TranslateTxt("Product Name"));
            builder.AddComponentParameter(481, "Field", "ProductName");
            builder.AddComponentParameter(482, "AllowEditing", EnableDetailsEdit);
            builder.AddComponentParameter(483, "ShowInColumnChooser", false);
            builder.AddComponentParameter(484, "Visible", true);
            builder.AddComponentParameter(485, "Onkeydown", KeyDown(OnProductNameKeyDown));
            builder.AddComponentParameter(486, "Width", "300");
            builder.AddAttribute(487, "Template", (RenderFragment<object>)ProductNameTemplate);
            builder.AddAttribute(491, "EditTemplate", (RenderFragment<object>)ProductTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(505, "\n\n\n                        \n\n                        ");

            // Category is read-only and hidden at first. Unlike the product columns, it stays in
            // the column chooser, so a user can switch it on.
            builder.OpenComponent<MdGridColumn>(506);
            builder.AddComponentParameter(507, "HeaderText", TranslateTxt("Category"));
            builder.AddComponentParameter(508, "Field", "CategoryName");
            builder.AddComponentParameter(509, "AllowEditing", false);
            builder.AddComponentParameter(510, "ShowInColumnChooser", true);
            builder.AddComponentParameter(511, "AutoFit", true);
            builder.AddComponentParameter(512, "Visible", false);
            builder.AddComponentParameter(513, "Onkeydown", KeyDown(OnCategoryKeyDown));
            builder.AddAttribute(514, "Template", (RenderFragment<object>)CategoryTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(517, "\n\n                        \n                        ");

            // The packing column binds UnitName. Sorting is switched off for it, while editing
            // follows EnableDetailsEdit.
            builder.OpenComponent<MdGridColumn>(518);
            builder.AddComponentParameter(519, "HeaderText", TranslateTxt("Packing"));
            builder.AddComponentParameter(520, "Field", "UnitName");
            builder.AddComponentParameter(521, "AutoFit", true);
            builder.AddComponentParameter(522, "AllowEditing", EnableDetailsEdit);
            builder.AddComponentParameter(523, "Index", 4);
            builder.AddComponentParameter(524, "ShowInColumnChooser", false);
            builder.AddComponentParameter(525, "Visible", true);
            builder.AddComponentParameter(526, "AllowSorting", false);
            builder.AddComponentParameter(527, "Onkeydown", KeyDown(OnUnitKeyDown));
            builder.AddComponentParameter(528, "Width", "150");
            builder.AddAttribute(529, "Template", (RenderFragment<object>)UnitTemplate);
            builder.AddAttribute(543, "EditTemplate", (RenderFragment<object>)PackingEditTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(557, "\n\n                        \n                        ");

            builder.OpenComponent<MdGridColumn>(558);
            // The header text comes from GetQtyColumnTitle() and is then translated, so the
            // quantity label can change with component state.
            builder.AddComponentParameter(559, "HeaderText", TranslateTxt(GetQtyColumnTitle()));
            builder.AddComponentParameter(560, "Field", "Qty");
            // Quantity needs both conditions. For example, with EnableDetailsEdit true and
            // IsApproved true the expression is true && false, so the cell is read-only. Only an
            // editable, unapproved document allows quantity edits.
            builder.AddComponentParameter(561, "AllowEditing", EnableDetailsEdit && !IsApproved);
            builder.AddComponentParameter(562, "Index", 5);
            builder.AddComponentParameter(563, "Onkeydown", KeyDown(OnQtyKeyDown));
            builder.AddAttribute(564, "EditTemplate", (RenderFragment<object>)QtyEditTemplate);
            builder.AddAttribute(574, "Template", (RenderFragment<object>)QtyTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(578, "\n\n                        \n                        ");

            // Book quantity shows StockQuantityConverted and is never editable. Its tooltip says
            // the figure is in the chosen unit.
            builder.OpenComponent<MdGridColumn>(579);
            builder.AddComponentParameter(580, "HeaderText", TranslateTxt("Book Qty"));
            builder.AddComponentParameter(581, "Field", "StockQuantityConverted");
            builder.AddComponentParameter(582, "AllowEditing", false);
            builder.AddComponentParameter(583, "Index", 6);
            builder.AddComponentParameter(584, "HeaderToolTip", TranslateTxt("Stock Qty in chosen unit"));
            builder.AddComponentParameter(585, "Onkeydown", KeyDown(OnStockQtyKeyDown));
            builder.AddAttribute(586, "Template", (RenderFragment<object>)StockQtyTemplate);
            builder.CloseComponent();

            // The ordered-quantity column only makes sense when the header points to a source
            // document. When DocumentRefNumber is null or empty, the column is hidden and also
            // left out of the chooser, so the user cannot bring it back. This reads Header
            // directly, so Header must be set before the grid renders.
            bool showOrderedQty = !string.IsNullOrEmpty(Header.DocumentRefNumber);
            builder.OpenComponent<MdGridColumn>(589);
            builder.AddComponentParameter(590, "HeaderText", TranslateTxt("Ordered Qty"));
            builder.AddComponentParameter(591, "Field", "OrderedQty");
            builder.AddComponentParameter(592, "AllowEditing", false);
            builder.AddComponentParameter(593, "Index", 7);
            builder.AddComponentParameter(594, "Visible", showOrderedQty);
            builder.AddComponentParameter(595, "ShowInColumnChooser", showOrderedQty);
            builder.AddComponentParameter(596, "Onkeydown", KeyDown(OnOrderedQtyKeyDown));
            builder.AddAttribute(597, "Template", (RenderFragment<object>)OrderedQtyTemplate);
            builder.CloseComponent();

            // Exactly one price column is emitted. Sale documents get Price, and all others get
            // UnitCost. The two branches use separate sequence ranges (600s and 620s), so when the
            // document type changes the diff sees a different component rather than patching the
            // old one. Both use EnablePriceEdit() for editability.
            if (IsSaleDocument())
            {
                builder.OpenComponent<MdGridColumn>(600);
                builder.AddComponentParameter(601, "HeaderText", TranslateTxt("Selling Price"));
                builder.AddComponentParameter(602, "Field", "Price");
                builder.AddComponentParameter(603, "AllowEditing", EnablePriceEdit());
                builder.AddComponentParameter(604, "Index", 8);
                builder.AddComponentParameter(605, "Onkeydown", KeyDown(OnPriceKeyDown));
                builder.AddAttribute(606, "Template", (RenderFragment<object>)PriceTemplate);
                builder.AddAttribute(610, "EditTemplate", (RenderFragment<object>)PriceEditTemplate);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MdGridColumn>(620);
                builder.AddComponentParameter(621, "HeaderText", TranslateTxt("Purchase Price"));
                builder.AddComponentParameter(622, "Field", "UnitCost");
                builder.AddComponentParameter(623, "AllowEditing", EnablePriceEdit());
                // The purchase branch uses Index 9 where the sale branch uses 8.
                builder.AddComponentParameter(624, "Index", 9);
                builder.AddComponentParameter(625, "Onkeydown", KeyDown(OnUnitCostKeyDown));
                builder.AddAttribute(626, "Template", (RenderFragment<object>)UnitCostTemplate);
                builder.AddAttribute(630, "EditTemplate", (RenderFragment<object>)PurchasePriceEditTemplate);
                builder.CloseComponent();
            }

            // Average cost is read-only and emitted for both document types. Its value is the
            // converted figure for the row's chosen unit.
            builder.OpenComponent<MdGridColumn>(640);
            builder.AddComponentParameter(641, "HeaderText", TranslateTxt("Avg Cost"));
            builder.AddComponentParameter(642, "Field", "AvgCostConverted");
            builder.AddComponentParameter(643, "AllowEditing", false);
            builder.AddComponentParameter(644, "Index", 10);
            builder.AddComponentParameter(645, "HeaderToolTip", TranslateTxt("In chosen unit"));
            builder.AddComponentParameter(646, "Onkeydown", KeyDown(OnAvgCostKeyDown));
            builder.AddAttribute(647, "Template", (RenderFragment<object>)AvgCostTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(650, "\n\n                        \n                        ");

            // Amount follows EnablePriceEdit(), not EnableDetailsEdit, so it locks and unlocks
            // together with the price columns. Its tooltip says it is the value before discounts
            // and taxes.
            builder.OpenComponent<MdGridColumn>(651);
            builder.AddComponentParameter(652, "HeaderText", TranslateTxt("Amount"));
            builder.AddComponentParameter(653, "Field", "Amount");
            builder.AddComponentParameter(654, "AllowEditing", EnablePriceEdit());
            builder.AddComponentParameter(655, "Onkeydown", KeyDown(OnAmountKeyDown));
            builder.AddComponentParameter(656, "HeaderToolTip", TranslateTxt("Amount (before) calculating discounts and taxes"));
            builder.AddAttribute(657, "Template", (RenderFragment<object>)AmountTemplate);
            builder.AddAttribute(660, "EditTemplate", (RenderFragment<object>)AmountEditTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(667, "\n\n\n                        \n                        ");

            builder.OpenComponent<MdGridColumn>(668);
            builder.AddComponentParameter(669, "HeaderText", TranslateTxt("Discount") + " %");
            builder.AddComponentParameter(670, "Field", "DiscountPercentage");
            // Line discounts are editable only when discount is not applied by invoice and details
            // are editable. The test is written as == false, so if IsDiscountByInvoice is
            // nullable, a null value hides and locks the column the same way true does.
            builder.AddComponentParameter(671, "AllowEditing", Header.IsDiscountByInvoice == false && EnableDetailsEdit);
            // Visibility uses the same invoice-discount test without the edit flag. A read-only
            // document still shows line discounts when they apply.
            builder.AddComponentParameter(672, "Visible", Header.IsDiscountByInvoice == false);
            builder.AddComponentParameter(673, "Onkeydown", KeyDown(OnDiscountPercentageKeyDown));
            builder.AddAttribute(674, "EditTemplate", (RenderFragment<object>)DiscountPercentageEditTemplate);
            builder.AddAttribute(683, "Template", (RenderFragment<object>)DiscountPercentageTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(686, "\n\n                        ");

            // The discount amount column mirrors the percentage column's edit and visibility
            // rules, so the two always appear together.
            builder.OpenComponent<MdGridColumn>(687);
            builder.AddComponentParameter(688, "HeaderText", TranslateTxt("Discount"));
            builder.AddComponentParameter(689, "Field", "DiscountAmount");
            builder.AddComponentParameter(690, "AllowEditing", Header.IsDiscountByInvoice == false && EnableDetailsEdit);
            builder.AddComponentParameter(691, "Visible", Header.IsDiscountByInvoice == false);
            builder.AddComponentParameter(692, "Onkeydown", KeyDown(OnDiscountAmountKeyDown));
            builder.AddAttribute(693, "Template", (RenderFragment<object>)DiscountAmountTemplate);
            builder.AddAttribute(696, "EditTemplate", (RenderFragment<object>)DiscountAmountEditTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(705, "\n\n                        \n                        ");

            // Sub Net shows FxNetAfterDiscount, the amount after discount and before tax. It is
            // never editable and is shown only when line discounts are in use.
            builder.OpenComponent<MdGridColumn>(706);
            builder.AddComponentParameter(707, "Field", "FxNetAfterDiscount");
            builder.AddComponentParameter(708, "AllowEditing", false);
            builder.AddComponentParameter(709, "HeaderText", TranslateTxt("Sub Net"));
            builder.AddComponentParameter(710, "HeaderToolTip", TranslateTxt("Amount after calculating discount (before tax)"));
            builder.AddComponentParameter(711, "Visible", Header.IsDiscountByInvoice == false);
            builder.AddComponentParameter(712, "Onkeydown", KeyDown(OnNetAfterDiscountKeyDown));
            builder.AddAttribute(713, "Template", (RenderFragment<object>)NetAfterDiscountTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(716, "\n\n                        \n                        ");

            // Tax percentage and the tax amount below are read-only and hidden when the grid first
            // renders.
            builder.OpenComponent<MdGridColumn>(717);
            builder.AddComponentParameter(718, "HeaderText", TranslateTxt("Tax") + " %");
            builder.AddComponentParameter(719, "Field", "TaxPercentage");
            builder.AddComponentParameter(720, "AllowEditing", false);
            builder.AddComponentParameter(721, "Visible", false);
            builder.AddComponentParameter(722, "Onkeydown", KeyDown(OnTaxKeyDown));
            builder.AddAttribute(723, "Template", (RenderFragment<object>)TaxPercentageTemplate);
            builder.CloseComponent();
            builder.AddMarkupContent(726, "\n                        ");

            builder.OpenComponent<MdGridColumn>(727);
            builder.AddComponentParameter(728, "HeaderText", TranslateTxt("Tax"));
            builder.AddComponentParameter(729, "Field", "TaxAmount");
            builder.AddComponentParameter(730, "AllowEditing", false);
            builder.AddComponentParameter(731, "Visible", false);
            builder.AddAttribute(732, "Template", (RenderFragment<object>)TaxAmountTemplate);
            builder.CloseComponent();

            // The foreign-currency net column is emitted only when the chosen currency's Id
            // differs from the user's currency Id. Inside this branch its Visible and
            // ShowInColumnChooser expressions always evaluate to true. When the currencies match,
            // the column is absent, not just hidden.
            if (ChoosenCurrency.Id != UserCurrency.Id)
            {
                builder.OpenComponent<MdGridColumn>(735);
                builder.AddComponentParameter(736, "HeaderText", TranslateTxt("FxNet"));
                builder.AddComponentParameter(737, "Field", "FxNet");
                builder.AddComponentParameter(738, "AllowEditing", false);
                builder.AddComponentParameter(739, "Onkeydown", KeyDown(OnFxNetKeyDown));
                builder.AddComponentParameter(740, "Visible", ChoosenCurrency.Id != UserCurrency.Id);
                builder.AddComponentParameter(741, "ShowInColumnChooser", ChoosenCurrency.Id != UserCurrency.Id);
                builder.AddAttribute(742, "Template", (RenderFragment<object>)FxNetTemplate);
                builder.CloseComponent();
            }

            // Net is always emitted and never editable, whatever the currency or document type.
            builder.OpenComponent<MdGridColumn>(745);
            builder.AddComponentParameter(746, "HeaderText", TranslateTxt("Net"));
            builder.AddComponentParameter(747, "Field", "Net");
            builder.AddComponentParameter(748, "AllowEditing", false);
            builder.AddComponentParameter(749, "Onkeydown", KeyDown(OnNetKeyDown));
            builder.AddAttribute(750, "Template", (RenderFragment<object>)NetTemplate);
            builder.CloseComponent();

            // FOC binds FreeOfCost and is hidden at first. It is editable under EnableDetailsEdit
            // and supplies only an EditTemplate.
            builder.OpenComponent<MdGridColumn>(753);
            builder.AddComponentParameter(754, "HeaderText", TranslateTxt("FOC"));
            builder.AddComponentParameter(755, "Field", "FreeOfCost");
            builder.AddComponentParameter(756, "AllowEditing", EnableDetailsEdit);
            builder.AddComponentParameter(757, "Visible", false);
            builder.AddComponentParameter(758, "Onkeydown", KeyDown(OnFocKeyDown));
            builder.AddAttribute(759, "EditTemplate", (RenderFragment<object>)FocEditTemplate);
            builder.CloseComponent();

            // The header is chosen by document type: sale documents label this column as profit
            // percentage, and others as retail price with profit percentage. Both labels are
            // translated before use.
            string retailHeader = IsSaleDocument() ? TranslateTxt("Profit %") : TranslateTxt("Retail Price / Profit %");
            builder.OpenComponent<MdGridColumn>(766);
            builder.AddComponentParameter(767, "HeaderText", retailHeader);
            // The header alignment is Justify, unlike the other columns, which leave it unset. The
            // column is read-only and hidden at first, and its content comes from RetailTemplate.
            builder.AddComponentParameter(768, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            builder.AddComponentParameter(769, "AllowEditing", false);
            builder.AddComponentParameter(770, "Field", "Retail");
            builder.AddComponentParameter(771, "Visible", false);
            builder.AddComponentParameter(772, "Onkeydown", KeyDown(OnRetailKeyDown));
            builder.AddAttribute(773, "Template", (RenderFragment<object>)RetailTemplate);
            builder.CloseComponent();
        }
    }
}
