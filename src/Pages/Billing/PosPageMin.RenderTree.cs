/*
 * Builds the point-of-sale page by hand through Blazor's RenderTreeBuilder. A focusable root
 * catches shortcut keys and passes the current invoice down to its descendants as a cascading
 * value. Inside it sit a header, a column of function buttons, a product browser, the invoice
 * table of lines and payments, and a totals panel with a numeric pad. Modal dialogs and child
 * components follow as siblings of the root. Nearly all state lives in fields of the partial class
 * and its base: each element reads those fields when the page renders, and each callback writes
 * them back, so the re-render after an event refreshes labels, totals and which dialogs are
 * visible.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Stimulsoft.Report;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System;
using System.Linq;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Components;
using GaldaTra.Common.Components.BillingComponents;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Billing
{
    [Authorize]
    public partial class PosPageMin : CommonPOSFunctions
    {
        /// <summary>
        /// Runs on every render of the page. Each frame's sequence number is a literal tied to its
        /// place in the source, and a loop reuses the same numbers on every pass, so the diff can
        /// match frames between renders. Keep a number attached to its line when moving code, and
        /// give new code a new number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The root has tabindex 0 so the browser can focus it; without that the div would get
            // no keydown events and ExecuteShortcut would never see the page's shortcut keys.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "tabindex", "0");
            builder.AddAttribute(2, "id", "MainScreen");
            builder.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, ExecuteShortcut));
            // Every component inside this ChildContent can receive PosInvoice through a cascading
            // parameter of type InvoiceHeaderViewModel. The dialogs rendered after the root closes
            // are outside this cascade, so they get the invoice through explicit parameters
            // instead.
            builder.OpenComponent<CascadingValue<InvoiceHeaderViewModel>>(5);
            builder.AddComponentParameter(6, "Value", PosInvoice);
            // builder2 is the builder of the nested fragment. Everything from here to the matching
            // close after the num pad is the visible page body that the cascade wraps.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenElement(8, "section");
                // Non-English languages add the rtl class to the whole section. The functions and
                // products panels below switch back to ltr on their own.
                builder2.AddAttribute(9, "class", DictionaryService.IsEnglish ? "" : "rtl");

                builder2.OpenElement(11, "div");
                builder2.AddAttribute(12, "class", "header");
                builder2.OpenComponent<PosPageHeader>(14);
                builder2.AddComponentParameter(15, "lang", DictionaryService.IsEnglish);
                // The header reports a finished sync through this callback. UpdateAfterSync takes
                // no arguments, so the untyped factory overload is used here.
                builder2.AddComponentParameter(16, "SyncComplete", EventCallback.Factory.Create(this, () => UpdateAfterSync()));
                // A component reference is filled in only after the component has rendered, so
                // PosPageHeader stays null until the first render completes, and code running
                // before that cannot use it.
                builder2.AddComponentReferenceCapture(17, value => PosPageHeader = (PosPageHeader)value);
                builder2.CloseComponent();
                builder2.CloseElement();

                builder2.OpenElement(19, "div");
                // This adds ltr when the language is not English, the reverse of the section
                // above. That keeps the button column laid out left to right even on a
                // right-to-left page. The trailing space in the class string has no effect.
                builder2.AddAttribute(20, "class", "functions " + (DictionaryService.IsEnglish ? "" : "ltr") + " ");

                builder2.OpenElement(22, "div");
                builder2.AddAttribute(23, "class", "button");
                // Both flags passed to HandleExit are false for a plain click on the exit button.
                builder2.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleExit(false, false)));
                // Tooltip rule used by every shortcut-aware button: look up the action name in
                // ShortcutsDictionary and show the key it maps to, or show the translated "No
                // Shortcut" text when the name is absent. The name must match the dictionary key
                // exactly, including case and spaces.
                builder2.AddAttribute(25, "tooltip", ShortcutsDictionary.TryGetValue("Exit", out var exitShortcut) ? exitShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                // The icon is raw markup rather than builder frames because it never changes. The
                // label after it goes through the translation dictionary on each render.
                builder2.AddMarkupContent(27, "<i class=\"fa-solid fa-right-from-bracket\"></i>\n");
                builder2.OpenElement(28, "span");
                builder2.AddContent(30, DictionaryService.GetDictionaryValue("EXIT"));
                builder2.CloseElement();
                builder2.CloseElement();

                // Pattern used by each PosButton. Claim names the action. HasPermission is true
                // when the user's Perms map has a key of that name. OnClick receives a userAuth
                // value from the button. IsDisabled comes from the POS profile, not from the user.
                // What the button does with each flag belongs to PosButton.
                builder2.OpenComponent<PosButton>(32);
                // Errors raised inside the button are sent to SetApplicationError as a string, the
                // same handler the other buttons and dialogs use.
                builder2.AddComponentParameter(33, "OnError", EventCallback.Factory.Create<string>(this, SetApplicationError));
                builder2.AddComponentParameter(34, "Claim", "Return");
                builder2.AddComponentParameter(35, "HasPermission", Perms.ContainsKey("Return"));
                builder2.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<userAuth>(this, HandleReplacedInvoiceClickedAsync));
                // The credit-note button is disabled unless the profile holds at least one policy
                // with id 8 whose IsActive is true. An inactive policy 8, or none at all, gives
                // IsDisabled true.
                builder2.AddComponentParameter(37, "IsDisabled", !posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 8 && policy.IsActive));
                builder2.AddComponentParameter(38, "Tooltip", ShortcutsDictionary.TryGetValue("Replace", out var replaceShortcut) ? replaceShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddAttribute(39, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.AddMarkupContent(40, "<i class=\"fa-solid fa-arrow-right-arrow-left\"></i>\n");
                    builder3.OpenElement(41, "span");
                    builder3.AddContent(43, DictionaryService.GetDictionaryValue("CR NOTE"));
                    builder3.CloseElement();
                }));
                // The capture keeps a handle on this button instance in ReplaceButton so other
                // parts of the class can reach it after render.
                builder2.AddComponentReferenceCapture(44, value => ReplaceButton = (PosButton)value);
                builder2.CloseComponent();

                builder2.OpenElement(46, "div");
                builder2.AddAttribute(47, "class", "button");
                // The Options button is a plain div with no permission check. ShowOptionsEvent
                // handles the click.
                builder2.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowOptionsEvent));
                builder2.AddAttribute(49, "tooltip", ShortcutsDictionary.TryGetValue("Options", out var optionsShortcut) ? optionsShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddMarkupContent(51, "<i class=\"fa-solid fa-bars\"></i>\n");
                builder2.OpenElement(52, "span");
                builder2.AddContent(54, DictionaryService.GetDictionaryValue("OPTIONS"));
                builder2.CloseElement();
                builder2.CloseElement();

                // The hold button follows the PosButton pattern. The permission key is "Hold
                // Receipt", and it is enabled by an active policy with id 7.
                builder2.OpenComponent<PosButton>(56);
                builder2.AddComponentParameter(57, "OnError", EventCallback.Factory.Create<string>(this, SetApplicationError));
                builder2.AddComponentParameter(58, "Claim", "Hold Receipt");
                builder2.AddComponentParameter(59, "HasPermission", Perms.ContainsKey("Hold Receipt"));
                builder2.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<userAuth>(this, Hold));
                builder2.AddComponentParameter(61, "IsDisabled", !posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 7 && policy.IsActive));
                builder2.AddComponentParameter(62, "Tooltip", ShortcutsDictionary.TryGetValue("Hold", out var holdShortcut) ? holdShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddAttribute(63, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.AddMarkupContent(64, "<i class=\"fa-solid fa-file-shield\"></i>\n");
                    builder3.OpenElement(65, "span");
                    builder3.AddContent(67, DictionaryService.GetDictionaryValue("HOLD"));
                    builder3.CloseElement();
                }));
                builder2.AddComponentReferenceCapture(68, value => HoldButton = (PosButton)value);
                builder2.CloseComponent();

                // The void button is gated by the "Void" permission key and an active policy with
                // id 2. It hands the click to VoidClicked.
                builder2.OpenComponent<PosButton>(70);
                builder2.AddComponentParameter(71, "Claim", "Void");
                builder2.AddComponentParameter(72, "HasPermission", Perms.ContainsKey("Void"));
                builder2.AddComponentParameter(73, "OnError", EventCallback.Factory.Create<string>(this, SetApplicationError));
                builder2.AddComponentParameter(74, "OnClick", EventCallback.Factory.Create<userAuth>(this, VoidClicked));
                builder2.AddComponentParameter(75, "IsDisabled", !posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 2 && policy.IsActive));
                builder2.AddComponentParameter(76, "Tooltip", ShortcutsDictionary.TryGetValue("Void", out var voidShortcut) ? voidShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddAttribute(77, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.AddMarkupContent(78, "<i class=\"fa-solid fa-file-export\"></i>\n");
                    builder3.OpenElement(79, "span");
                    builder3.AddContent(81, DictionaryService.GetDictionaryValue("VOID"));
                    builder3.CloseElement();
                }));
                builder2.AddComponentReferenceCapture(82, value => VoidButton = (PosButton)value);
                builder2.CloseComponent();

                // The cancel button is gated by the "Cancel" permission key and an active policy
                // with id 3.
                builder2.OpenComponent<PosButton>(84);
                builder2.AddComponentParameter(85, "OnError", EventCallback.Factory.Create<string>(this, SetApplicationError));
                builder2.AddComponentParameter(86, "Claim", "Cancel");
                builder2.AddComponentParameter(87, "HasPermission", Perms.ContainsKey("Cancel"));
                builder2.AddComponentParameter(88, "OnClick", EventCallback.Factory.Create<userAuth>(this, Cancel));
                builder2.AddComponentParameter(89, "IsDisabled", !posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 3 && policy.IsActive));
                builder2.AddComponentParameter(90, "Tooltip", ShortcutsDictionary.TryGetValue("Cancel", out var cancelShortcut) ? cancelShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddAttribute(91, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.AddMarkupContent(92, "<i class=\"fa-solid fa-file-circle-xmark\"></i>\n");
                    builder3.OpenElement(93, "span");
                    builder3.AddContent(95, DictionaryService.GetDictionaryValue("CANCEL"));
                    builder3.CloseElement();
                }));
                builder2.AddComponentReferenceCapture(96, value => CancelButton = (PosButton)value);
                builder2.CloseComponent();

                // The discount button is gated by the "Discount" permission key and an active
                // policy with id 15. DiscountClicked receives the userAuth from the button.
                builder2.OpenComponent<PosButton>(98);
                builder2.AddComponentParameter(99, "OnError", EventCallback.Factory.Create<string>(this, SetApplicationError));
                builder2.AddComponentParameter(100, "Claim", "Discount");
                builder2.AddComponentParameter(101, "HasPermission", Perms.ContainsKey("Discount"));
                builder2.AddComponentParameter(102, "OnClick", EventCallback.Factory.Create<userAuth>(this, DiscountClicked));
                builder2.AddComponentParameter(103, "IsDisabled", !posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 15 && policy.IsActive));
                builder2.AddComponentParameter(104, "Tooltip", ShortcutsDictionary.TryGetValue("Discount", out var discountShortcut) ? discountShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddAttribute(105, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.AddMarkupContent(106, "<i class=\"fa-solid fa-file-shield\"></i>\n");
                    builder3.OpenElement(107, "span");
                    builder3.AddContent(109, DictionaryService.GetDictionaryValue("DISCOUNT"));
                    builder3.CloseElement();
                }));
                builder2.AddComponentReferenceCapture(110, value => DiscountButton = (PosButton)value);
                builder2.CloseComponent();

                builder2.OpenElement(112, "div");
                // Sets ShowKeyboard directly. The event makes the page re-render, and the Keyboard
                // component near the end of this method then receives Visible true.
                builder2.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowKeyboard = true));
                builder2.AddAttribute(114, "class", "button");
                builder2.AddAttribute(115, "flow", "down");
                builder2.AddAttribute(116, "tooltip", ShortcutsDictionary.TryGetValue("Keyboard", out var keyboardShortcut) ? keyboardShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddMarkupContent(118, "<i class=\"fa-solid fa-keyboard\"></i>\n");
                builder2.OpenElement(119, "span");
                builder2.AddContent(121, DictionaryService.GetDictionaryValue("KEYBOARD"));
                builder2.CloseElement();
                builder2.CloseElement();

                // The reference button opens CommentsDialogBox. Its tooltip uses the "Invoice
                // Reference" shortcut key even though the label reads REFERENCE.
                builder2.OpenElement(123, "div");
                builder2.AddAttribute(124, "class", "button");
                builder2.AddAttribute(125, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CommentsDialogBox));
                builder2.AddAttribute(126, "tooltip", ShortcutsDictionary.TryGetValue("Invoice Reference", out var referenceShortcut) ? referenceShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddMarkupContent(128, "<i class=\"fa-solid fa-sticky-note\"></i>\n");
                builder2.OpenElement(129, "div");
                builder2.OpenElement(131, "span");
                builder2.AddContent(133, DictionaryService.GetDictionaryValue("REFERENCE"));
                builder2.CloseElement();
                builder2.CloseElement();
                builder2.CloseElement();

                // This pair moves the selection up and adds one to the quantity.
                // QtyOperationClicked receives +1m here, and the row below passes -1m for the
                // minus button.
                builder2.OpenElement(135, "div");
                builder2.AddAttribute(136, "class", "d-flex gap-2");
                builder2.OpenElement(138, "div");
                builder2.AddAttribute(139, "class", "button extra-large");
                builder2.AddAttribute(140, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MoveUp));
                builder2.AddMarkupContent(142, "<i class=\"fa-solid fa-chevron-up\"></i>");
                builder2.CloseElement();
                builder2.OpenElement(144, "div");
                builder2.AddAttribute(145, "class", "button extra-large");
                // The decimal literal 1m matches the parameter of QtyOperationClicked. Minus uses
                // -1m, so the handler receives a signed step.
                builder2.AddAttribute(146, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => QtyOperationClicked(1m)));
                builder2.AddAttribute(147, "tooltip", ShortcutsDictionary.TryGetValue("Add Item Quantity", out var addQuantityShortcut) ? addQuantityShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddMarkupContent(149, "<i class=\"fa-solid fa-plus\"></i>");
                builder2.CloseElement();
                builder2.CloseElement();

                // The mirror row holds move-down and the minus-quantity button, with the same
                // layout classes as the row above.
                builder2.OpenElement(151, "div");
                builder2.AddAttribute(152, "class", "d-flex gap-2");
                builder2.OpenElement(154, "div");
                builder2.AddAttribute(155, "class", "button extra-large");
                builder2.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MoveDown));
                builder2.AddMarkupContent(158, "<i class=\"fa-solid fa-chevron-down\"></i>");
                builder2.CloseElement();
                builder2.OpenElement(160, "div");
                builder2.AddAttribute(161, "class", "button extra-large");
                builder2.AddAttribute(162, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => QtyOperationClicked(-1m)));
                builder2.AddAttribute(163, "tooltip", ShortcutsDictionary.TryGetValue("Minus Item Quantity", out var minusQuantityShortcut) ? minusQuantityShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddMarkupContent(165, "<i class=\"fa-solid fa-minus\"></i>");
                builder2.CloseElement();
                builder2.CloseElement();

                // The Enter button's tooltip is the literal "Enter" and is not looked up in
                // ShortcutsDictionary, unlike the other buttons.
                builder2.OpenElement(167, "div");
                builder2.AddAttribute(168, "class", "final-button");
                builder2.AddAttribute(169, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EnterClicked));
                builder2.AddAttribute(170, "tooltip", "Enter");
                builder2.AddMarkupContent(172, "<i class=\"fa-solid fa-arrow-right-to-bracket fa-solid-white\"></i>\n");
                builder2.OpenElement(173, "div");
                builder2.OpenElement(175, "span");
                builder2.AddContent(177, DictionaryService.GetDictionaryValue("ENTER"));
                builder2.CloseElement();
                builder2.CloseElement();
                builder2.CloseElement();

                // Pay carries the final-button and pay classes and calls HandlePayClicked. Its
                // tooltip follows the shortcut rule under the "Pay" key.
                builder2.OpenElement(179, "div");
                builder2.AddAttribute(180, "class", "final-button pay");
                builder2.AddAttribute(181, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePayClicked));
                builder2.AddAttribute(182, "tooltip", ShortcutsDictionary.TryGetValue("Pay", out var payShortcut) ? payShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.AddMarkupContent(184, "<i class=\"fa-solid fa-cash-register fa-solid-white\"></i>\n");
                builder2.OpenElement(185, "div");
                builder2.OpenElement(187, "span");
                builder2.AddContent(189, DictionaryService.GetDictionaryValue("PAY"));
                builder2.CloseElement();
                builder2.CloseElement();
                builder2.CloseElement();
                // Closes the functions column opened above the exit button.
                builder2.CloseElement();

                builder2.OpenElement(191, "div");
                // Like the functions column, the products panel turns ltr when the language is not
                // English.
                builder2.AddAttribute(192, "class", "products " + (DictionaryService.IsEnglish ? "" : "ltr") + " ");
                builder2.OpenElement(194, "div");
                builder2.AddAttribute(195, "class", "d-flex align-items-center justify-content-between CategoryHeader");

                builder2.OpenElement(197, "div");
                builder2.AddAttribute(198, "class", "CategoryHeader-info");
                builder2.AddAttribute(199, "style", "width: " + (ShowProductTagsButton ? "40%" : "50%") + ";");
                builder2.OpenElement(201, "span");
                builder2.AddAttribute(202, "class", "Product-title");
                builder2.AddContent(204, DictionaryService.GetDictionaryValue("Category"));
                builder2.CloseElement();
                builder2.OpenElement(206, "span");
                builder2.AddAttribute(207, "class", "info");
                builder2.AddAttribute(208, "style", "width: 100%;");
                // The category combo box has an int value and lists PosCategoryView items. Value,
                // ValueChanged and ValueExpression are the three parameters that @bind-Value would
                // generate, and ValueExpression is what lets form validation find the bound field.
                builder2.OpenComponent<SfComboBox<int, PosCategoryView>>(210);
                builder2.AddComponentParameter(211, "Width", "80%");
                // Focus entering and leaving the combo box both call ShiftFocus, so that handler
                // must work out the direction from the event or from its own state.
                builder2.AddComponentParameter(212, "onfocusin", EventCallback.Factory.Create<FocusEventArgs>(this, ShiftFocus));
                builder2.AddComponentParameter(213, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, ShiftFocus));
                builder2.AddComponentParameter(214, "PopupHeight", "200px");
                // Virtualization plus a fixed 200px popup keeps long category lists cheap to
                // render. Items are sorted ascending and filtered by substring as the user types.
                builder2.AddComponentParameter(215, "EnableVirtualization", true);
                builder2.AddComponentParameter(216, "SortOrder", Syncfusion.Blazor.DropDowns.SortOrder.Ascending);
                builder2.AddComponentParameter(217, "DataSource", PosCategories);
                builder2.AddComponentParameter(218, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                builder2.AddComponentParameter(219, "AllowFiltering", true);
                builder2.AddComponentParameter(220, "Value", SelectedCategoryId);
                // Choosing a category writes SelectedCategoryId. ProductsGrid and
                // SimilarProductsGrid read the same field and can write it back, so all three stay
                // in step after the next render.
                builder2.AddComponentParameter(221, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SelectedCategoryId = value));
                builder2.AddComponentParameter(222, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => SelectedCategoryId));
                builder2.AddAttribute(223, "ChildContent", (RenderFragment)(builder3 =>
                {
                    // The events child sets no handlers. The field settings that follow map the
                    // shown text to the CategoryName property and the value to the Id property of
                    // each item.
                    builder3.OpenComponent<ComboBoxEvents<int, PosCategoryView>>(224);
                    builder3.CloseComponent();
                    builder3.OpenComponent<ComboBoxFieldSettings>(226);
                    builder3.AddComponentParameter(227, "Text", "CategoryName");
                    builder3.AddComponentParameter(228, "Value", "Id");
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
                builder2.CloseElement();
                builder2.CloseElement();

                builder2.OpenElement(230, "div");
                builder2.AddAttribute(231, "class", "CategoryHeader-info");
                builder2.AddAttribute(232, "style", "width: " + (ShowProductTagsButton ? "40%" : "50%") + ";");
                builder2.OpenElement(234, "span");
                builder2.AddAttribute(235, "class", "Product-title");
                builder2.AddContent(237, DictionaryService.GetDictionaryValue("Search Product"));
                builder2.CloseElement();
                builder2.OpenElement(239, "span");
                builder2.AddAttribute(240, "class", "info");
                builder2.AddAttribute(241, "style", "width: 100%;");
                // The search box has a Value but no ValueChanged. Typed text reaches the page only
                // through OnInput, which passes the current text to SearchProduct on every
                // keystroke. A null event value is passed on as null.
                builder2.OpenComponent<SfTextBox>(243);
                builder2.AddComponentParameter(244, "onfocusin", EventCallback.Factory.Create<FocusEventArgs>(this, ShiftFocus));
                builder2.AddComponentParameter(245, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, ShiftFocus));
                builder2.AddComponentParameter(246, "Placeholder", DictionaryService.GetDictionaryValue("Product Name"));
                // ProductName is shared with both product grids through SearchString. A grid
                // changing its search string updates this box on the next render.
                builder2.AddComponentParameter(247, "Value", ProductName);
                builder2.AddComponentParameter(248, "OnInput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => SearchProduct(e.Value?.ToString())));
                builder2.AddComponentParameter(249, "ShowClearButton", false);
                builder2.CloseComponent();
                builder2.CloseElement();
                builder2.CloseElement();

                // The similar-products button is rendered only when ShowProductTagsButton is true.
                // Its click sets ShowSimilarProductsPopup, which SimilarProductsGrid receives as a
                // parameter.
                if (ShowProductTagsButton)
                {
                    builder2.OpenElement(250, "div");
                    builder2.AddAttribute(251, "class", "Products-button");
                    builder2.OpenComponent<MdButton>(253);
                    builder2.AddComponentParameter(254, "FontSize", 1.2);
                    builder2.AddComponentParameter(255, "Color", MdButton.Colors.Purple);
                    builder2.AddComponentParameter(256, "OnClick", EventCallback.Factory.Create(this, () => ShowSimilarProductsPopup = true));
                    builder2.AddAttribute(257, "ChildContent", (RenderFragment)(builder3 =>
                    {
                        builder3.AddContent(258, DictionaryService.GetDictionaryValue("Show Similar Products"));
                    }));
                    builder2.CloseComponent();
                    builder2.CloseElement();
                }
                // Closes the category header row. The grids below sit under it inside the products
                // panel.
                builder2.CloseElement();

                // The product grid reports a picked product through BarcodeField as a string.
                // Factory.Create<string> selects the keyboardEnterClicked overload that takes a
                // string, while the barcode input below uses the one that takes KeyboardEventArgs.
                builder2.OpenComponent<ProductsGrid>(260);
                builder2.AddComponentParameter(261, "lang", DictionaryService.IsEnglish);
                builder2.AddComponentParameter(262, "BarcodeField", EventCallback.Factory.Create<string>(this, keyboardEnterClicked));
                builder2.AddComponentParameter(263, "SelectedCategoryId", SelectedCategoryId);
                builder2.AddComponentParameter(264, "SelectedCategoryIdChanged", EventCallback.Factory.Create<int>(this, value => SelectedCategoryId = value));
                builder2.AddComponentParameter(265, "SearchString", ProductName);
                builder2.AddComponentParameter(266, "SearchStringChanged", EventCallback.Factory.Create<string>(this, value => ProductName = value));
                // ProductsGridComponent holds the rendered grid instance, filled in after render
                // in the same way as the other captures.
                builder2.AddComponentReferenceCapture(267, value => ProductsGridComponent = (ProductsGrid)value);
                builder2.CloseComponent();

                // The similar-products grid shares the category and search fields with the main
                // grid. It also owns the popup flag through a two-way pair, so closing the popup
                // inside the grid clears ShowSimilarProductsPopup here.
                builder2.OpenComponent<SimilarProductsGrid>(269);
                builder2.AddComponentParameter(270, "lang", DictionaryService.IsEnglish);
                builder2.AddComponentParameter(271, "BarcodeField", EventCallback.Factory.Create<string>(this, keyboardEnterClicked));
                builder2.AddComponentParameter(272, "ShowSimilarProductsPopup", ShowSimilarProductsPopup);
                builder2.AddComponentParameter(273, "ShowSimilarProductsPopupChanged", EventCallback.Factory.Create<bool>(this, value => ShowSimilarProductsPopup = value));
                builder2.AddComponentParameter(274, "SelectedCategoryId", SelectedCategoryId);
                builder2.AddComponentParameter(275, "SelectedCategoryIdChanged", EventCallback.Factory.Create<int>(this, value => SelectedCategoryId = value));
                builder2.AddComponentParameter(276, "SearchString", ProductName);
                builder2.AddComponentParameter(277, "SearchStringChanged", EventCallback.Factory.Create<string>(this, value => ProductName = value));
                builder2.CloseComponent();
                builder2.CloseElement();

                // The id "lines" marks the invoice table container. Its rtl class follows the
                // language, like the section.
                builder2.OpenElement(279, "div");
                builder2.AddAttribute(280, "id", "lines");
                builder2.AddAttribute(281, "class", "lines " + (DictionaryService.IsEnglish ? "" : "rtl"));
                builder2.OpenElement(283, "table");
                builder2.OpenElement(285, "thead");
                builder2.OpenElement(287, "tr");
                builder2.OpenElement(289, "td");
                builder2.AddContent(291, DictionaryService.GetDictionaryValue("LINE"));
                builder2.CloseElement();
                builder2.OpenElement(293, "td");
                builder2.AddContent(295, DictionaryService.GetDictionaryValue("DESCRIPTION"));
                builder2.CloseElement();
                builder2.OpenElement(297, "td");
                builder2.AddContent(299, DictionaryService.GetDictionaryValue("PRICE"));
                builder2.CloseElement();
                builder2.OpenElement(301, "td");
                builder2.AddContent(303, DictionaryService.GetDictionaryValue("QTY"));
                builder2.CloseElement();
                // The Discount header appears only when LinesHaveDicounts is true. The body rows
                // and the payment rows test the same flag, so every row keeps the same number of
                // cells as the header.
                if (LinesHaveDicounts)
                {
                    builder2.OpenElement(304, "td");
                    builder2.AddAttribute(305, "style", "max-width: 8rem;");
                    builder2.AddContent(307, DictionaryService.GetDictionaryValue("Discount"));
                    builder2.CloseElement();
                }
                // The tax header cell is always emitted and only its text is blanked.
                // VATApplicable is a nullable bool, so both null and false give an empty header,
                // and the column count never changes.
                var taxHeader = CompanyInfo.VATApplicable == true ? DictionaryService.GetDictionaryValue("TAX") : "";
                builder2.OpenElement(308, "td");
                builder2.AddContent(310, taxHeader);
                builder2.CloseElement();
                builder2.OpenElement(312, "td");
                builder2.AddContent(314, DictionaryService.GetDictionaryValue("AMOUNT"));
                builder2.CloseElement();
                builder2.CloseElement();
                builder2.CloseElement();

                builder2.OpenElement(316, "tbody");
                // Rows are ordered by CreatedOrUpdatedAt, and the indexed Select numbers them from
                // 0 in that order. The shown line number is therefore the position in time order,
                // not in the stored list. OrderBy is stable, so lines with equal timestamps keep
                // their list order.
                foreach (var item in PosInvoice.InvoiceDetails.OrderBy(v => v.CreatedOrUpdatedAt).Select((d, i) => new { Line = d, Index = i }))
                {
                    var line = item.Line;
                    // Highlighting uses reference equality, so SelectedLine must be the very
                    // object held in InvoiceDetails. An equal copy of a line would not be marked
                    // active.
                    var activeClass = SelectedLine != null && ReferenceEquals(SelectedLine, line) ? "active" : "";
                    // Voided lines stay in the table and only gain the void class, so they still
                    // take a line number.
                    var voidClass = line.IsVoided ? "void" : "";
                    builder2.OpenElement(318, "tr");
                    builder2.AddAttribute(319, "class", activeClass + " " + voidClass);
                    // The foreach variable is a fresh local on each pass, so each row's click
                    // handler passes its own line to ProductLineClicked and not the last one in
                    // the loop.
                    builder2.AddAttribute(320, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ProductLineClicked(line)));
                    builder2.OpenElement(322, "td");
                    builder2.AddContent(324, item.Index + 1);
                    builder2.CloseElement();

                    builder2.OpenElement(326, "td");
                    builder2.AddAttribute(327, "style", "text-align: left;");
                    // Lines with ProductTypeId 2 show the translated word "Service" instead of a
                    // product code. The description follows on a second line after a br.
                    builder2.AddContent(329, line.ProductTypeId == 2 ? DictionaryService.GetDictionaryValue("Service") : line.ProductCode);
                    builder2.AddMarkupContent(330, "\n<br>\n");
                    builder2.AddContent(331, line.ProductDescription);
                    builder2.CloseElement();

                    builder2.OpenElement(333, "td");
                    // Prices are rounded to the company's DecimalPlaces for display only. Quantity
                    // on the next cell is shown as stored, without rounding.
                    builder2.AddContent(335, _HelperMethods.RoundValueString(line.Price, CompanyInfo.DecimalPlaces));
                    builder2.CloseElement();
                    builder2.OpenElement(337, "td");
                    builder2.AddContent(339, line.Quantity);
                    builder2.CloseElement();
                    if (LinesHaveDicounts)
                    {
                        builder2.OpenElement(340, "td");
                        // A null DiscountAmount is shown as zero, so a line without a discount
                        // still fills the discount column with a formatted 0.
                        var discountAmount = line.DiscountAmount ?? 0m;
                        builder2.AddContent(342, _HelperMethods.RoundValueString(discountAmount, CompanyInfo.DecimalPlaces));
                        builder2.CloseElement();
                    }
                    // The amount column shows Amount plus Tax. For example, Amount 10.00 and Tax
                    // 1.50 display as 11.50. The sum is shown even when VAT does not apply, in
                    // which case only the tax cell is blanked.
                    var lineTotal = line.Amount + line.Tax;
                    var lineTax = CompanyInfo.VATApplicable == true ? _HelperMethods.RoundValueString(line.Tax, CompanyInfo.DecimalPlaces) : "";
                    builder2.OpenElement(343, "td");
                    builder2.AddContent(345, lineTax);
                    builder2.CloseElement();
                    builder2.OpenElement(347, "td");
                    builder2.AddContent(349, _HelperMethods.RoundValueString(lineTotal, CompanyInfo.DecimalPlaces));
                    builder2.CloseElement();
                    builder2.CloseElement();
                }
                // Payments are appended as extra rows in the same table body, after all invoice
                // lines. A null payment list simply adds no rows.
                if (PosInvoice.InvoicePayments != null)
                {
                    foreach (var item in PosInvoice.InvoicePayments.Select((p, i) => new { Payment = p, Index = i }))
                    {
                        var payment = item.Payment;
                        var foreignCurrencyText = "";
                        // CurrencyDecimalPlaces is used as a .NET format specifier, both inside
                        // this composite format and in the ToString calls below. If it held "F2",
                        // a rate of 3.75 would format as "3.75".
                        var amountFormat = "{0:" + CompanyInfo.CurrencyDecimalPlaces + "}";
                        if (payment.PaymentTypeId == 20)
                        {
                            // Payments of type 20 are labelled as foreign currency. The text joins
                            // the unformatted amount, the currency name and the formatted rate, so
                            // 100 at rate 3.75 reads "Foreign Currency - 100 <name> @ 3.75 Rate".
                            foreignCurrencyText = "Foreign Currency - " + payment.Amount.ToString() + " " + payment.CurrencyName + " @ " + string.Format(amountFormat, payment.Rate) + " Rate";
                        }
                        builder2.OpenElement(350, "tr");
                        // Type 21 payments get the CreditNoteBG class and type 20 get ForignBG.
                        // Any other type keeps only payment-lines, plus stray spaces that do not
                        // matter.
                        builder2.AddAttribute(351, "class", "payment-lines " + (payment.PaymentTypeId == 21 ? "CreditNoteBG" : "") + " " + (payment.PaymentTypeId == 20 ? "ForignBG" : ""));
                        builder2.OpenElement(353, "td");
                        // Payment numbering continues after the invoice lines. With three lines,
                        // the first payment is numbered 0 + 3 + 1 = 4.
                        builder2.AddContent(355, item.Index + PosInvoice.InvoiceDetails.Count + 1);
                        builder2.CloseElement();
                        builder2.OpenElement(357, "td");
                        // The colspan of 4 covers the description, price, quantity and tax
                        // columns. Without discounts that gives 1 + 4 + 1 = 6 cells, matching the
                        // six headers. With discounts, the empty cell added below brings both
                        // totals to 7.
                        builder2.AddAttribute(358, "colspan", "4");
                        builder2.AddAttribute(359, "style", "text-align: left; padding-left: 30px;");
                        // Type 20 shows the foreign-currency text. Other types show
                        // PaymentTypeName in English, or PaymentTypeForignName in the other
                        // language.
                        builder2.AddContent(361, payment.PaymentTypeId == 20 ? foreignCurrencyText : DictionaryService.IsEnglish ? payment.PaymentTypeName : payment.PaymentTypeForignName);
                        builder2.CloseElement();
                        if (LinesHaveDicounts)
                        {
                            builder2.AddMarkupContent(362, "<td></td>");
                        }
                        builder2.OpenElement(363, "td");
                        // The amount shown is Amount times Rate, or the plain Amount when Rate is
                        // null. A payment of 100 at rate 3.75 displays 375.
                        builder2.AddContent(365, (payment.Amount * (payment.Rate ?? 1m)).ToString(CompanyInfo.CurrencyDecimalPlaces));
                        builder2.CloseElement();
                        builder2.CloseElement();
                    }
                }
                builder2.CloseElement();
                builder2.CloseElement();

                // An invoice with StatusId above 1 gets a watermark naming its status. The English
                // or the other-language name is taken from the shared status helpers.
                if (PosInvoice.StatusId > 1)
                {
                    builder2.OpenElement(366, "div");
                    builder2.AddAttribute(367, "class", "Pospage-watermark");
                    builder2.OpenElement(369, "span");
                    builder2.AddContent(371, DictionaryService.IsEnglish ? SoldaRa.Shared.Enums.InvoiceStatuses.GetStatusName(PosInvoice.StatusId) : SoldaRa.Shared.Enums.InvoiceStatuses.GetStatusNameAr(PosInvoice.StatusId));
                    builder2.CloseElement();
                    builder2.CloseElement();
                }
                // Closes the lines container that holds both the table and the watermark.
                builder2.CloseElement();

                // The summary panel follows the same language-based rtl rule as the section.
                builder2.OpenElement(373, "div");
                builder2.AddAttribute(374, "class", "summary-lines " + (DictionaryService.IsEnglish ? "" : "rtl") + " ");
                builder2.OpenElement(376, "div");
                builder2.AddAttribute(377, "class", "d-flex gap-2 flex-column");

                builder2.OpenElement(379, "div");
                builder2.AddAttribute(380, "class", "d-flex gap-2");
                // Hand-built equivalent of binding on the input event. The value is written
                // through BindConverter, the oninput binder stores each keystroke in BarcodeLine,
                // and SetUpdatesAttributeName("value") tells the renderer that the event changes
                // the value so the diff does not overwrite the browser's copy.
                builder2.OpenElement(382, "input");
                builder2.AddAttribute(383, "style", "flex-grow: 1;");
                builder2.AddAttribute(384, "onfocusin", EventCallback.Factory.Create<FocusEventArgs>(this, OnFocusIn));
                builder2.AddAttribute(385, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, OnFocusOutAsync));
                builder2.AddAttribute(386, "id", "Barcode-line");
                // The barcode field gets the active class when no invoice line is selected, so
                // only one of the two shows as the current target.
                builder2.AddAttribute(387, "class", " summary-line " + (LineIsSelected ? "" : "active"));
                // Keydown on this field goes to the keyboardEnterClicked overload that takes
                // KeyboardEventArgs. The on-screen Keyboard near the end of this method binds the
                // same BarcodeLine field.
                builder2.AddAttribute(388, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, keyboardEnterClicked));
                builder2.AddAttribute(389, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BarcodeLineClicked));
                builder2.AddAttribute(390, "value", BindConverter.FormatValue(BarcodeLine));
                builder2.AddAttribute(391, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => BarcodeLine = value, BarcodeLine));
                builder2.SetUpdatesAttributeName("value");
                // The captured ElementReference of the input is stored in BarcodeLineElement after
                // render. It is not valid before the first render finishes.
                builder2.AddElementReferenceCapture(393, value => BarcodeLineElement = value);
                builder2.CloseElement();

                // Backspace is an MdButton inside a tooltip div. In right-to-left languages it
                // gets rotate-button, which the style block at the end turns 180 degrees so the
                // delete-left icon points the other way.
                builder2.OpenElement(395, "div");
                builder2.AddAttribute(396, "tooltip", "Backspace");
                builder2.OpenComponent<MdButton>(398);
                builder2.AddComponentParameter(399, "OnClick", EventCallback.Factory.Create(this, BackSpaceClicked));
                builder2.AddComponentParameter(400, "CssClass", DictionaryService.IsEnglish ? "" : "rotate-button");
                builder2.AddComponentParameter(401, "Color", MdButton.Colors.White);
                builder2.AddComponentParameter(402, "Height", "4.3rem");
                builder2.AddComponentParameter(403, "BorderRadius", "6px");
                builder2.AddComponentParameter(404, "BorderWidth", "3px");
                builder2.AddComponentParameter(405, "IconClass", "fa-solid fa-delete-left");
                builder2.CloseComponent();
                builder2.CloseElement();

                // The clear button uses the "Clear" shortcut for its tooltip and calls
                // ClearClicked. It has the same size and border as backspace.
                builder2.OpenElement(407, "div");
                builder2.AddAttribute(408, "tooltip", ShortcutsDictionary.TryGetValue("Clear", out var clearShortcut) ? clearShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                builder2.OpenComponent<MdButton>(410);
                builder2.AddComponentParameter(411, "OnClick", EventCallback.Factory.Create(this, ClearClicked));
                builder2.AddComponentParameter(412, "Color", MdButton.Colors.White);
                builder2.AddComponentParameter(413, "Height", "4.3rem");
                builder2.AddComponentParameter(414, "BorderRadius", "6px");
                builder2.AddComponentParameter(415, "BorderWidth", "3px");
                builder2.AddComponentParameter(416, "IconClass", "fa-solid fa-broom");
                builder2.CloseComponent();
                builder2.CloseElement();
                builder2.CloseElement();

                // The lower row holds a 60%-wide column of summary lines, followed by the numeric
                // pad.
                builder2.OpenElement(418, "div");
                builder2.AddAttribute(419, "class", "d-flex gap-2");
                builder2.OpenElement(421, "div");
                builder2.AddAttribute(422, "class", "d-flex flex-column gap-2");
                builder2.AddAttribute(423, "style", "width: 60%");

                // The whole customer line opens CustomerDialogBox. When no customer is set, a
                // CUSTOMER placeholder is shown. The name span is always rendered, and
                // PosCustomer?.Name makes it empty rather than throwing when there is no customer.
                builder2.OpenElement(425, "div");
                builder2.AddAttribute(426, "class", "summary-line payment-info");
                builder2.AddAttribute(427, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CustomerDialogBox));
                builder2.AddAttribute(428, "tooltip", ShortcutsDictionary.TryGetValue("Show Customer", out var customerShortcut) ? customerShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                if (PosInvoice.PosCustomer is null)
                {
                    builder2.OpenElement(430, "span");
                    builder2.AddAttribute(431, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CustomerDialogBox));
                    builder2.AddContent(433, DictionaryService.GetDictionaryValue("CUSTOMER"));
                    builder2.CloseElement();
                }
                builder2.OpenElement(434, "span");
                builder2.AddAttribute(435, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CustomerDialogBox));
                builder2.AddContent(437, PosInvoice.PosCustomer?.Name);
                builder2.CloseElement();
                builder2.CloseElement();

                builder2.OpenElement(439, "div");
                builder2.AddAttribute(440, "class", "summary-line payment-info");
                builder2.OpenElement(442, "span");
                builder2.AddContent(444, DictionaryService.GetDictionaryValue("Subtotal"));
                builder2.CloseElement();
                builder2.OpenElement(446, "span");
                // The subtotal is rounded to DecimalPlaces like the other money lines in this
                // panel.
                builder2.AddContent(448, _HelperMethods.RoundValueString(SubTotal, CompanyInfo.DecimalPlaces));
                builder2.CloseElement();
                builder2.CloseElement();

                // The discount block is rendered only when TotalDisocunt is positive. A zero or
                // negative total hides the percentage, the amount and the net subtotal inside it.
                if (TotalDisocunt > 0)
                {
                    builder2.OpenElement(449, "div");
                    builder2.AddAttribute(450, "class", "summary-line payment-info discount-info");
                    builder2.OpenElement(452, "div");
                    builder2.AddAttribute(453, "class", "d-flex flex-column");
                    builder2.OpenElement(455, "span");
                    builder2.AddAttribute(456, "style", "font-size: calc(0.1rem + 0.55vw);");
                    // The percentage is TotalDisocuntWithTax divided by GrossAmount, times 100,
                    // formatted with CurrencyDecimalPlaces. A 5 discount on a gross of 50 gives
                    // 10, shown as "10.00" followed by "%" under an F2 format.
                    builder2.AddContent(458, (TotalDisocuntWithTax / GrossAmount * 100).ToString(CompanyInfo.CurrencyDecimalPlaces));
                    builder2.AddContent(459, "%");
                    builder2.CloseElement();
                    builder2.OpenElement(461, "span");
                    builder2.AddContent(463, DictionaryService.GetDictionaryValue("Discount"));
                    builder2.CloseElement();
                    builder2.CloseElement();
                    // The empty column is markup only and holds no data. It sits between the
                    // percentage and the amount.
                    builder2.AddMarkupContent(464, "<div class=\"d-flex flex-column\"></div>");
                    builder2.OpenElement(465, "div");
                    builder2.AddAttribute(466, "class", "d-flex flex-column");
                    builder2.OpenElement(468, "span");
                    builder2.AddAttribute(469, "style", "font-size: calc(0.1rem + 0.55vw);");
                    builder2.AddContent(471, DictionaryService.GetDictionaryValue("Amount"));
                    builder2.CloseElement();
                    builder2.OpenElement(473, "span");
                    // The discount amount shown here is the invoice's TaxInclusiveDiscountAmt, not
                    // TotalDisocunt, so the two can differ on screen.
                    builder2.AddContent(475, _HelperMethods.RoundValueString(PosInvoice.TaxInclusiveDiscountAmt, CompanyInfo.DecimalPlaces));
                    builder2.CloseElement();
                    builder2.CloseElement();
                    builder2.CloseElement();

                    // Net Subtotal appears only inside the discount block, and only when retail
                    // prices include tax and VAT applies.
                    if (InventoryProductsPolicies.RetailPriceIsTaxInclusive && CompanyInfo.VATApplicable == true)
                    {
                        builder2.OpenElement(476, "div");
                        builder2.AddAttribute(477, "class", "summary-line payment-info Subtotal-discount");
                        builder2.OpenElement(479, "span");
                        builder2.AddContent(481, DictionaryService.GetDictionaryValue("Net Subtotal"));
                        builder2.CloseElement();
                        builder2.OpenElement(483, "span");
                        builder2.AddContent(485, _HelperMethods.RoundValueString(SubTotalAfterDiscount, CompanyInfo.DecimalPlaces));
                        builder2.CloseElement();
                        builder2.CloseElement();
                    }
                }

                // The tax line needs TaxColumnIsOpen and VAT both true. The info icon that calls
                // ChangeTaxColumn is rendered only under VAT, so without VAT neither the icon nor
                // this line appears.
                if (TaxColumnIsOpen && CompanyInfo.VATApplicable == true)
                {
                    builder2.OpenElement(486, "div");
                    builder2.AddAttribute(487, "class", "summary-line payment-info tax-info");
                    builder2.OpenElement(489, "span");
                    builder2.AddContent(491, DictionaryService.GetDictionaryValue("Tax Amount"));
                    builder2.CloseElement();
                    builder2.OpenElement(493, "span");
                    builder2.AddContent(495, _HelperMethods.RoundValueString(TotalTax, CompanyInfo.DecimalPlaces));
                    builder2.CloseElement();
                    builder2.CloseElement();
                }

                builder2.OpenElement(496, "div");
                builder2.AddAttribute(497, "class", "summary-line payment-info");
                builder2.OpenElement(499, "span");
                builder2.AddAttribute(500, "class", "d-flex gap-2 align-items-center");
                if (CompanyInfo.VATApplicable == true)
                {
                    builder2.OpenElement(502, "i");
                    builder2.AddAttribute(503, "class", "fa-solid fa-info-circle");
                    builder2.AddAttribute(504, "aria-hidden", "true");
                    builder2.AddAttribute(505, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeTaxColumn));
                    builder2.CloseElement();
                }
                builder2.AddContent(507, DictionaryService.GetDictionaryValue("Net Amount"));
                builder2.CloseElement();
                builder2.OpenElement(509, "span");
                // The net amount shows Total, the same value passed to PaymentDialogue below.
                builder2.AddContent(511, _HelperMethods.RoundValueString(Total, CompanyInfo.DecimalPlaces));
                builder2.CloseElement();
                builder2.CloseElement();

                builder2.OpenElement(513, "div");
                builder2.AddAttribute(514, "class", "summary-line payment-info");
                builder2.OpenElement(516, "span");
                builder2.AddContent(518, DictionaryService.GetDictionaryValue("Paid"));
                builder2.CloseElement();
                builder2.OpenElement(520, "span");
                // Paid shows TotalPayments rounded to DecimalPlaces.
                builder2.AddContent(522, _HelperMethods.RoundValueString(TotalPayments, CompanyInfo.DecimalPlaces));
                builder2.CloseElement();
                builder2.CloseElement();

                builder2.OpenElement(524, "div");
                // The style is chosen from Balance rounded to DecimalPlaces. Zero adds no class, a
                // negative value adds Return-Amount, and a positive one adds Balance-Amount. With
                // 2 places, 0.004 rounds to 0.00 and gets no class.
                builder2.AddAttribute(525, "class", "summary-line balance-info " + (_HelperMethods.RoundValue(Balance, (int)CompanyInfo.DecimalPlaces) == 0 ? "" : _HelperMethods.RoundValue(Balance, (int)CompanyInfo.DecimalPlaces) < 0 ? "Return-Amount" : "Balance-Amount"));
                builder2.OpenElement(527, "span");
                // The label reads "Change Back" when Balance is negative. It reads "Setteled" when
                // the rounded balance is zero and StatusId is above 1. Otherwise it reads
                // "Balance", which includes a zero balance on an invoice whose status is 1 or
                // lower.
                builder2.AddContent(529, Balance < 0 ? DictionaryService.GetDictionaryValue("Change Back") : _HelperMethods.RoundValue(Balance, (int)CompanyInfo.DecimalPlaces) == 0 && PosInvoice.StatusId > 1 ? DictionaryService.GetDictionaryValue("Setteled") : DictionaryService.GetDictionaryValue("Balance"));
                builder2.CloseElement();
                // The figure is shown only when the rounded balance is not zero. It is formatted
                // with the currency format and keeps its sign, so change due shows with a minus.
                if (_HelperMethods.RoundValue(Balance, (int)CompanyInfo.DecimalPlaces) != 0)
                {
                    builder2.OpenElement(530, "span");
                    builder2.AddContent(532, Balance.ToString(CompanyInfo.CurrencyDecimalPlaces));
                    builder2.CloseElement();
                }
                builder2.CloseElement();
                builder2.CloseElement();

                builder2.OpenElement(534, "div");
                builder2.AddAttribute(535, "class", "num-pad");
                // Each NumPad entry becomes one key. The entry serves as the key's text, its
                // tooltip and the argument to NumPadClicked, and the loop variable is captured
                // fresh on each pass.
                foreach (var value in NumPad)
                {
                    builder2.OpenElement(537, "div");
                    builder2.AddAttribute(538, "class", "num");
                    builder2.AddAttribute(539, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NumPadClicked(value)));
                    builder2.AddAttribute(540, "tooltip", value);
                    builder2.AddContent(542, value);
                    builder2.CloseElement();
                }
                builder2.CloseElement();
                // These closes end, in order, the row holding the column and the pad, the outer
                // flex column, the summary panel and the section opened at the top of the
                // fragment. Dropping or adding one would nest everything after it in the wrong
                // parent.
                builder2.CloseElement();
                builder2.CloseElement();
                builder2.CloseElement();
                builder2.CloseElement();
            }));
            // Ends the cascading value and then the root div. The dialogs below are siblings of
            // the root, so its keydown handler does not see their keys through the tree. Several
            // of them pass their own OnKeyDown to ExecuteDialogShortcut with a dialog name.
            builder.CloseComponent();
            builder.CloseElement();

            // The currency picker is always in the tree, and ShowCurrencies controls whether it is
            // visible. Closing it from the close icon writes false back through VisibleChanged.
            // The header button in the payment-type dialog below sets the flag to open it.
            builder.OpenComponent<SfDialog>(544);
            builder.AddComponentParameter(545, "IsModal", true);
            builder.AddComponentParameter(546, "Width", "400px");
            builder.AddComponentParameter(547, "ShowCloseIcon", true);
            builder.AddComponentParameter(548, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(549, "Visible", ShowCurrencies);
            builder.AddComponentParameter(550, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCurrencies = value));
            builder.AddAttribute(551, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(552);
                builder2.AddAttribute(553, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(554, DictionaryService.GetDictionaryValue("Currency"));
                }));
                builder2.AddAttribute(555, "Content", (RenderFragment)(builder3 =>
                {
                    builder3.OpenElement(556, "div");
                    builder3.AddAttribute(557, "class", "Payment-types-grid");
                    // Each currency becomes a tile. Clicking one passes that currency object to
                    // OnCurrencyTypeSelected.
                    foreach (var currency in Currencies)
                    {
                        builder3.OpenElement(559, "div");
                        builder3.AddAttribute(560, "class", "payment-type");
                        builder3.AddAttribute(561, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCurrencyTypeSelected(currency)));
                        builder3.AddContent(563, currency.CurrencyName);
                        builder3.CloseElement();
                    }
                    builder3.CloseElement();
                }));
                builder2.CloseComponent();
                // DialogButtons is rendered without content, so this dialog has no footer buttons
                // and closes through its icon or through handler code.
                builder2.OpenComponent<DialogButtons>(565);
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // The options dialog is shown while ShowOptions is true. Its content div is focusable
            // and sends key presses to ExecuteDialogShortcut with the name "Options", so shortcuts
            // work while the dialog has focus.
            builder.OpenComponent<SfDialog>(567);
            builder.AddComponentParameter(568, "IsModal", true);
            builder.AddComponentParameter(569, "Width", "600px");
            builder.AddComponentParameter(570, "ShowCloseIcon", true);
            builder.AddComponentParameter(571, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(572, "Visible", ShowOptions);
            builder.AddComponentParameter(573, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowOptions = value));
            builder.AddAttribute(574, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(575);
                builder2.AddAttribute(576, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(577, DictionaryService.GetDictionaryValue("OPTIONS"));
                }));
                builder2.AddAttribute(578, "Content", (RenderFragment)(builder3 =>
                {
                    var options = "Options";
                    builder3.OpenElement(579, "div");
                    builder3.AddAttribute(580, "tabindex", "0");
                    builder3.AddAttribute(581, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, args => ExecuteDialogShortcut(args, options)));
                    builder3.OpenElement(583, "div");
                    builder3.AddAttribute(584, "class", "options-grid");
                    builder3.AddAttribute(585, "id", "Options");

                    // Retrieving a held receipt needs the "Get hold receipt" permission key. No
                    // IsDisabled is passed, so the button keeps PosButton's default for that
                    // parameter. Its instance is kept in RetrieveRefundButton.
                    builder3.OpenComponent<PosButton>(587);
                    builder3.AddComponentParameter(588, "OnError", EventCallback.Factory.Create<string>(this, SetApplicationError));
                    builder3.AddComponentParameter(589, "Claim", "Get hold receipt");
                    builder3.AddComponentParameter(590, "HasPermission", Perms.ContainsKey("Get hold receipt"));
                    builder3.AddComponentParameter(591, "OnClick", EventCallback.Factory.Create<userAuth>(this, HandleRetrieveClicked));
                    builder3.AddComponentParameter(592, "CssClass", "option-type");
                    builder3.AddComponentParameter(593, "Tooltip", ShortcutsDictionary.TryGetValue("Retrieve", out var retrieveShortcut) ? retrieveShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                    builder3.AddComponentParameter(594, "FlowDirection", "down");
                    builder3.AddAttribute(595, "ChildContent", (RenderFragment)(builder4 =>
                    {
                        builder4.OpenElement(596, "span");
                        builder4.AddContent(598, DictionaryService.GetDictionaryValue("Retrieve Hold Invoice"));
                        builder4.CloseElement();
                    }));
                    builder3.AddComponentReferenceCapture(599, value => RetrieveRefundButton = (PosButton)value);
                    builder3.CloseComponent();

                    builder3.OpenElement(601, "div");
                    builder3.AddAttribute(602, "class", "option-type");
                    // Calculator, reprint, price check and add customer are plain divs with no
                    // permission check. Each calls its own handler on click.
                    builder3.AddAttribute(603, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowCalculator));
                    builder3.AddAttribute(604, "flow", "down");
                    builder3.AddAttribute(605, "tooltip", ShortcutsDictionary.TryGetValue("Calculator", out var calculatorShortcut) ? calculatorShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                    builder3.OpenElement(607, "span");
                    builder3.AddAttribute(608, "style", "text-align: center;");
                    builder3.AddContent(610, DictionaryService.GetDictionaryValue("Calculator"));
                    builder3.CloseElement();
                    builder3.CloseElement();

                    builder3.OpenElement(612, "div");
                    builder3.AddAttribute(613, "class", "option-type");
                    builder3.AddAttribute(614, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RePrintinvoice));
                    builder3.AddAttribute(615, "flow", "down");
                    builder3.AddAttribute(616, "tooltip", ShortcutsDictionary.TryGetValue("Print", out var printShortcut) ? printShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                    builder3.OpenElement(618, "span");
                    builder3.AddAttribute(619, "style", "text-align: center;");
                    builder3.AddContent(621, DictionaryService.GetDictionaryValue("Print Invoice"));
                    builder3.CloseElement();
                    builder3.CloseElement();

                    // Opening the drawer needs the "Open Drawer" key in Perms and hands a userAuth
                    // to OpenPOSDrawer. The button instance is kept in DrawerButton.
                    builder3.OpenComponent<PosButton>(623);
                    builder3.AddComponentParameter(624, "OnError", EventCallback.Factory.Create<string>(this, SetApplicationError));
                    builder3.AddComponentParameter(625, "Claim", "Open Drawer");
                    builder3.AddComponentParameter(626, "HasPermission", Perms.ContainsKey("Open Drawer"));
                    builder3.AddComponentParameter(627, "OnClick", EventCallback.Factory.Create<userAuth>(this, OpenPOSDrawer));
                    builder3.AddComponentParameter(628, "CssClass", "option-type");
                    builder3.AddComponentParameter(629, "Tooltip", ShortcutsDictionary.TryGetValue("Open Drawer", out var drawerShortcut) ? drawerShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                    builder3.AddAttribute(630, "ChildContent", (RenderFragment)(builder4 =>
                    {
                        builder4.OpenElement(631, "div");
                        builder4.OpenElement(633, "span");
                        builder4.AddContent(635, DictionaryService.GetDictionaryValue("Open Drawer"));
                        builder4.CloseElement();
                        builder4.CloseElement();
                    }));
                    builder3.AddComponentReferenceCapture(636, value => DrawerButton = (PosButton)value);
                    builder3.CloseComponent();

                    builder3.OpenElement(638, "div");
                    builder3.AddAttribute(639, "class", "option-type");
                    builder3.AddAttribute(640, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPriceCheckEvent));
                    builder3.AddAttribute(641, "tooltip", ShortcutsDictionary.TryGetValue("Price Check", out var priceCheckShortcut) ? priceCheckShortcut : DictionaryService.GetDictionaryValue("No Shortcut"));
                    builder3.OpenElement(643, "span");
                    builder3.AddAttribute(644, "style", "text-align: center;");
                    builder3.AddContent(646, DictionaryService.GetDictionaryValue("Product Price Check"));
                    builder3.CloseElement();
                    builder3.CloseElement();

                    builder3.OpenElement(648, "div");
                    builder3.AddAttribute(649, "class", "option-type");
                    builder3.AddAttribute(650, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowAddNewCustomer));
                    builder3.OpenElement(652, "span");
                    builder3.AddAttribute(653, "style", "text-align: center;");
                    builder3.AddContent(655, DictionaryService.GetDictionaryValue("Add Customer"));
                    builder3.CloseElement();
                    builder3.CloseElement();

                    // The replacement-page option needs both the "Return page" permission and an
                    // active policy 8, the same policy that enables the CR NOTE button. Here a
                    // missing policy hides the option, whereas the CR NOTE button is only
                    // disabled.
                    if (Perms.ContainsKey("Return page") && posProfile.PosProfilePolicies.Any(v => v.PolicyId == 8 && v.IsActive))
                    {
                        builder3.OpenElement(656, "div");
                        builder3.AddAttribute(657, "class", "option-type");
                        builder3.AddAttribute(658, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToReplacementPage));
                        builder3.OpenElement(660, "span");
                        builder3.AddAttribute(661, "style", "text-align: center;");
                        builder3.AddContent(663, DictionaryService.GetDictionaryValue("Replacement Page"));
                        builder3.CloseElement();
                        builder3.CloseElement();
                    }

                    // The close-shift button is rendered only when an active policy 33 exists.
                    // Inside this block its IsDisabled expression therefore evaluates to false.
                    if (posProfile.PosProfilePolicies.Any() && posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 33 && policy.IsActive))
                    {
                        builder3.OpenComponent<PosButton>(664);
                        builder3.AddComponentParameter(665, "Claim", "Close User Shift");
                        builder3.AddComponentParameter(666, "HasPermission", Perms.ContainsKey("Close User Shift"));
                        // The callback ignores the userAuth it receives and calls
                        // HandlePrintClicked with null.
                        builder3.AddComponentParameter(667, "OnClick", EventCallback.Factory.Create<userAuth>(this, () => HandlePrintClicked(null)));
                        builder3.AddComponentParameter(668, "CssClass", "option-type");
                        builder3.AddComponentParameter(669, "IsDisabled", !posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 33 && policy.IsActive));
                        builder3.AddAttribute(670, "ChildContent", (RenderFragment)(builder4 =>
                        {
                            builder4.OpenElement(671, "span");
                            builder4.OpenElement(673, "b");
                            // Users holding "get X reports" see "Print X Report", and others see
                            // "Close User Shift". The confirmation dialog below switches its
                            // message on the same permission. These labels use DictionaryExtension
                            // on ChosenDictionary rather than GetDictionaryValue.
                            builder4.AddContent(675, Perms.ContainsKey("get X reports") ? DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Print X Report") : DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Close User Shift"));
                            builder4.CloseElement();
                            builder4.CloseElement();
                        }));
                        builder3.CloseComponent();
                    }
                    builder3.CloseElement();
                    builder3.CloseElement();
                }));
                builder2.CloseComponent();
                builder2.OpenComponent<DialogButtons>(677);
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // The payment-type dialog is controlled by ShowPaymentDialog. Its header button opens
            // the currency dialog on top of it, and both are modal.
            builder.OpenComponent<SfDialog>(679);
            builder.AddComponentParameter(680, "IsModal", true);
            builder.AddComponentParameter(681, "Width", "400px");
            builder.AddComponentParameter(682, "ShowCloseIcon", true);
            builder.AddComponentParameter(683, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(684, "Visible", ShowPaymentDialog);
            builder.AddComponentParameter(685, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPaymentDialog = value));
            builder.AddAttribute(686, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(687);
                builder2.AddAttribute(688, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.OpenElement(689, "div");
                    builder3.AddAttribute(690, "class", "d-flex justify-content-between align-items-center");
                    builder3.AddContent(692, DictionaryService.GetDictionaryValue("PAYMENT"));
                    builder3.OpenComponent<SfButton>(694);
                    builder3.AddComponentParameter(695, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCurrencies = true));
                    builder3.AddAttribute(696, "ChildContent", (RenderFragment)(builder4 =>
                    {
                        builder4.AddContent(697, "Currency");
                    }));
                    builder3.CloseComponent();
                    builder3.CloseElement();
                }));
                builder2.AddAttribute(698, "Content", (RenderFragment)(builder3 =>
                {
                    builder3.OpenElement(699, "div");
                    builder3.AddAttribute(700, "class", "Payment-types-grid");
                    // Only profile payments marked ShowInPos become tiles. Each click passes the
                    // chosen payment type to OnPaymentTypeSelected.
                    foreach (var paymentType in posProfile.PosProfilePayments.Where(v => v.ShowInPos).ToList())
                    {
                        builder3.OpenElement(702, "div");
                        builder3.AddAttribute(703, "class", "payment-type");
                        builder3.AddAttribute(704, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnPaymentTypeSelected(paymentType)));
                        builder3.AddContent(706, paymentType.PaymentTypeName);
                        builder3.CloseElement();
                    }
                    builder3.CloseElement();
                }));
                builder2.CloseComponent();
                builder2.OpenComponent<DialogButtons>(708);
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // The refund confirmation has a single Ok button that calls RefundClicked with null.
            // Dismissing it through the close icon only clears ShowRefundConfirmation.
            builder.OpenComponent<SfDialog>(710);
            builder.AddComponentParameter(711, "Width", "500px");
            builder.AddComponentParameter(712, "IsModal", true);
            builder.AddComponentParameter(713, "ShowCloseIcon", true);
            builder.AddComponentParameter(714, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(715, "Visible", ShowRefundConfirmation);
            builder.AddComponentParameter(716, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowRefundConfirmation = value));
            builder.AddAttribute(717, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(718);
                builder2.AddAttribute(719, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(720, DictionaryService.GetDictionaryValue("Confirmation"));
                }));
                builder2.AddAttribute(721, "Content", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<WarningAlert>(722);
                    builder3.AddComponentParameter(723, "Color", "#CC3300");
                    builder3.AddComponentParameter(724, "Message", DictionaryService.GetDictionaryValue("Are you sure? You want to perform cashback and settle?"));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
                builder2.OpenComponent<DialogButtons>(726);
                builder2.AddAttribute(727, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<DialogButton>(728);
                    builder3.AddComponentParameter(729, "CssClass", "default-button");
                    builder3.AddComponentParameter(730, "IconCss", "fa-solid fa-check fa-solid-white");
                    builder3.AddComponentParameter(731, "IsPrimary", true);
                    builder3.AddComponentParameter(732, "Content", DictionaryService.GetDictionaryValue("Ok"));
                    // RefundClicked receives null here, so no userAuth is passed when the refund
                    // is confirmed from this dialog.
                    builder3.AddComponentParameter(733, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RefundClicked(null)));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // The error dialog shows whatever ErrorMessage holds at render time. Ok simply clears
            // ShowErrorDialog and leaves the message field as it is.
            builder.OpenComponent<SfDialog>(735);
            builder.AddComponentParameter(736, "Width", "500px");
            builder.AddComponentParameter(737, "IsModal", true);
            builder.AddComponentParameter(738, "ShowCloseIcon", true);
            builder.AddComponentParameter(739, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(740, "Visible", ShowErrorDialog);
            builder.AddComponentParameter(741, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowErrorDialog = value));
            builder.AddAttribute(742, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(743);
                builder2.AddAttribute(744, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(745, DictionaryService.GetDictionaryValue("Error"));
                }));
                builder2.AddAttribute(746, "Content", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<WarningAlert>(747);
                    builder3.AddComponentParameter(748, "Color", "#CC3300");
                    builder3.AddComponentParameter(749, "Message", ErrorMessage);
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
                builder2.OpenComponent<DialogButtons>(751);
                builder2.AddAttribute(752, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<DialogButton>(753);
                    builder3.AddComponentParameter(754, "CssClass", "default-button");
                    builder3.AddComponentParameter(755, "IconCss", "fa-solid fa-check fa-solid-white");
                    builder3.AddComponentParameter(756, "IsPrimary", true);
                    builder3.AddComponentParameter(757, "Content", DictionaryService.GetDictionaryValue("Ok"));
                    builder3.AddComponentParameter(758, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowErrorDialog = false));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // The offline-printer warning can be dragged. Ok hides it by clearing
            // ShowPrinterDialogBox.
            builder.OpenComponent<SfDialog>(760);
            builder.AddComponentParameter(761, "IsModal", true);
            builder.AddComponentParameter(762, "Width", "500px");
            builder.AddComponentParameter(763, "ShowCloseIcon", true);
            builder.AddComponentParameter(764, "AllowDragging", true);
            builder.AddComponentParameter(765, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(766, "Visible", ShowPrinterDialogBox);
            builder.AddComponentParameter(767, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPrinterDialogBox = value));
            builder.AddAttribute(768, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(769);
                builder2.AddAttribute(770, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(771, DictionaryService.GetDictionaryValue("Warning"));
                }));
                builder2.AddAttribute(772, "Content", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<WarningAlert>(773);
                    builder3.AddComponentParameter(774, "Message", DictionaryService.GetDictionaryValue("The Printer is Currently Offline!"));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
                builder2.OpenComponent<DialogButtons>(776);
                builder2.AddAttribute(777, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<DialogButton>(778);
                    builder3.AddComponentParameter(779, "CssClass", "default-button");
                    builder3.AddComponentParameter(780, "IconCss", "fa-solid fa-check fa-solid-white");
                    builder3.AddComponentParameter(781, "IsPrimary", true);
                    builder3.AddComponentParameter(782, "Content", DictionaryService.GetDictionaryValue("Ok"));
                    builder3.AddComponentParameter(783, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPrinterDialogBox = false));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // The session-close confirmation calls EndSession on Yes. Its text follows the same
            // "get X reports" switch as the close-shift button label.
            builder.OpenComponent<SfDialog>(785);
            builder.AddComponentParameter(786, "IsModal", true);
            builder.AddComponentParameter(787, "Width", "570px");
            builder.AddComponentParameter(788, "ShowCloseIcon", true);
            builder.AddComponentParameter(789, "AllowDragging", true);
            builder.AddComponentParameter(790, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(791, "Visible", ShowConfirmationDialogBox);
            builder.AddComponentParameter(792, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowConfirmationDialogBox = value));
            builder.AddAttribute(793, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(794);
                builder2.AddAttribute(795, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(796, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Alert"));
                }));
                builder2.AddAttribute(797, "Content", (RenderFragment)(builder3 =>
                {
                    var message = Perms.ContainsKey("get X reports") ? DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Printing the X report will Close this user's session. Are you sure?") : DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Are you sure? You want to close user's session.");
                    builder3.OpenComponent<WarningAlert>(798);
                    builder3.AddComponentParameter(799, "Message", message);
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
                builder2.OpenComponent<DialogButtons>(801);
                builder2.AddAttribute(802, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<DialogButton>(803);
                    builder3.AddComponentParameter(804, "CssClass", "default-button");
                    builder3.AddComponentParameter(805, "IconCss", "fa-solid fa-check fa-solid-white");
                    builder3.AddComponentParameter(806, "IsPrimary", true);
                    builder3.AddComponentParameter(807, "Content", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Yes"));
                    builder3.AddComponentParameter(808, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EndSession));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // The reconciliation prompt runs PerformUserFundsReconciliation on confirm and
            // PerformUserFundsReconciliationLater on cancel. Its visibility is tied to
            // ShowReconcilDialogBox through IsVisible and IsVisibleChanged.
            builder.OpenComponent<PosDialogBox>(810);
            builder.AddComponentParameter(811, "HeaderText", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Perform User's Funds Reconciliation"));
            builder.AddComponentParameter(812, "IconClass", "fa-solid fa-calculator");
            builder.AddComponentParameter(813, "Message", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Do You Want To Perform User's Funds Reconciliation Now?"));
            builder.AddComponentParameter(814, "OnClickAction", EventCallback.Factory.Create(this, PerformUserFundsReconciliation));
            builder.AddComponentParameter(815, "OnCancelAction", EventCallback.Factory.Create(this, PerformUserFundsReconciliationLater));
            builder.AddComponentParameter(816, "IconColor", "#ffb818");
            builder.AddComponentParameter(817, "IsVisible", ShowReconcilDialogBox);
            builder.AddComponentParameter(818, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowReconcilDialogBox = value));
            builder.CloseComponent();

            // This dialog has no close icon, so it is left through the handover component's
            // callbacks or by code clearing ReconciliationTableDialogBox.
            builder.OpenComponent<SfDialog>(820);
            builder.AddComponentParameter(821, "Width", "80%");
            builder.AddComponentParameter(822, "ID", "FundsReconciliation");
            builder.AddComponentParameter(823, "IsModal", true);
            builder.AddComponentParameter(824, "ShowCloseIcon", false);
            builder.AddComponentParameter(825, "Visible", ReconciliationTableDialogBox);
            builder.AddComponentParameter(826, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ReconciliationTableDialogBox = value));
            builder.AddAttribute(827, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(828);
                builder2.AddAttribute(829, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(830, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Perform User's Funds Reconciliation"));
                }));
                builder2.AddAttribute(831, "Content", (RenderFragment)(builder3 =>
                {
                    // The handover component is rendered only while the dialog is visible. It is
                    // therefore created fresh each time the dialog opens and removed when it
                    // closes, and it reads CashierInfo values as they are at that moment.
                    if (ReconciliationTableDialogBox)
                    {
                        // The CashierInfo fields are mapped across: UserId goes to the Id
                        // parameter, Id goes to ShiftUserId, and ShiftId goes to ShiftId.
                        var userId = CashierInfo.UserId;
                        var shiftUserId = CashierInfo.Id;
                        var shiftId = CashierInfo.ShiftId;
                        builder3.OpenComponent<BillingCashHandover>(832);
                        builder3.AddComponentParameter(833, "SelectedRow", CashierInfo);
                        // A finished handover reports a ShiftUserBaseView to
                        // CloseUserShiftAfterFundsReconciliation. Choosing later reuses the same
                        // PerformUserFundsReconciliationLater handler as the prompt's cancel.
                        builder3.AddComponentParameter(834, "ShiftUser", EventCallback.Factory.Create<ShiftUserBaseView>(this, CloseUserShiftAfterFundsReconciliation));
                        builder3.AddComponentParameter(835, "performReconcilationLater", EventCallback.Factory.Create(this, PerformUserFundsReconciliationLater));
                        builder3.AddComponentParameter(836, "Id", userId);
                        builder3.AddComponentParameter(837, "ShiftId", shiftId);
                        builder3.AddComponentParameter(838, "ShiftUserId", shiftUserId);
                        builder3.CloseComponent();
                    }
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // The report dialog renders Base64 through ViewPdfBase64, so Base64 must be filled
            // before ShowPDFDialog is set for the content to show.
            builder.OpenComponent<SfDialog>(840);
            builder.AddComponentParameter(841, "ShowCloseIcon", true);
            builder.AddComponentParameter(842, "Visible", ShowPDFDialog);
            builder.AddComponentParameter(843, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPDFDialog = value));
            builder.AddAttribute(844, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(845);
                builder2.AddAttribute(846, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(847, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Print Report"));
                }));
                builder2.AddAttribute(848, "Content", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<ViewPdfBase64>(849);
                    builder3.AddComponentParameter(850, "Base64", Base64);
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            // These names are passed to ExecuteDialogShortcut so one handler can tell which dialog
            // the key came from. They are plain strings and must match whatever names that handler
            // compares against.
            var keyboardDialog = "Keyboard";
            var discountDialog = "Discount";
            var calculatorDialog = "Calculator";
            var priceCheckDialog = "Price Check";
            var paymentDialog = "Pay";

            // The payment dialogue receives Total, TotalPayments and Balance as values taken at
            // this render. Its changes come back through ConfirmPayment, RefundButtonClicked and
            // PosInvoiceChanged. It is shown by ShowNewPaymentDialogue, a flag separate from
            // ShowPaymentDialog.
            builder.OpenComponent<PaymentDialogue>(851);
            builder.AddComponentParameter(852, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, args => ExecuteDialogShortcut(args, paymentDialog)));
            builder.AddComponentParameter(853, "CompanyWhatsAppPolicy", CompanyWhatsAppPolicy);
            builder.AddComponentParameter(854, "Total", Total);
            builder.AddComponentParameter(855, "TotalPayments", TotalPayments);
            builder.AddComponentParameter(856, "Balance", Balance);
            builder.AddComponentParameter(857, "CompanyInfo", CompanyInfo);
            builder.AddComponentParameter(858, "posProfile", posProfile);
            builder.AddComponentParameter(859, "ConfirmPayment", EventCallback.Factory.Create<InvoicePaymentView>(this, ConfirmPayment));
            builder.AddComponentParameter(860, "posShortcuts", posShortcuts);
            builder.AddComponentParameter(861, "Currencies", Currencies);
            builder.AddComponentParameter(862, "Perms", Perms);
            builder.AddComponentParameter(863, "RefundButtonClicked", EventCallback.Factory.Create(this, ClickRefundButton));
            builder.AddComponentParameter(864, "Error", EventCallback.Factory.Create<string>(this, SetApplicationError));
            builder.AddComponentParameter(865, "Visible", ShowNewPaymentDialogue);
            builder.AddComponentParameter(866, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowNewPaymentDialogue = value));
            builder.AddComponentParameter(867, "PosInvoice", PosInvoice);
            // The dialogue can replace the whole invoice object. After that, the cascade and every
            // parameter that reads PosInvoice see the new object on the next render.
            builder.AddComponentParameter(868, "PosInvoiceChanged", EventCallback.Factory.Create<InvoiceHeaderViewModel>(this, value => PosInvoice = value));
            builder.CloseComponent();

            // The discount modal reads the invoice one way and reports a confirmed
            // InvoiceDiscountView to HandleDiscountConfirmation. ShowDiscountModal is a two-way
            // pair.
            builder.OpenComponent<DiscountModal>(870);
            builder.AddComponentParameter(871, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, args => ExecuteDialogShortcut(args, discountDialog)));
            builder.AddComponentParameter(872, "InventoryProductsPolicies", InventoryProductsPolicies);
            builder.AddComponentParameter(873, "Error", EventCallback.Factory.Create<string>(this, SetApplicationError));
            builder.AddComponentParameter(874, "Invoice", PosInvoice);
            builder.AddComponentParameter(875, "OnDisocuntConfirmed", EventCallback.Factory.Create<InvoiceDiscountView>(this, HandleDiscountConfirmation));
            builder.AddComponentParameter(876, "ShowDiscountModal", ShowDiscountModal);
            builder.AddComponentParameter(877, "ShowDiscountModalChanged", EventCallback.Factory.Create<bool>(this, value => ShowDiscountModal = value));
            builder.CloseComponent();

            // The on-screen keyboard edits BarcodeLine through Value and ValueChanged, the same
            // field the barcode input binds. Typing on either updates the other on the next
            // render.
            builder.OpenComponent<Keyboard>(879);
            builder.AddComponentParameter(880, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, args => ExecuteDialogShortcut(args, keyboardDialog)));
            builder.AddComponentParameter(881, "Visible", ShowKeyboard);
            builder.AddComponentParameter(882, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowKeyboard = value));
            builder.AddComponentParameter(883, "Value", BarcodeLine);
            builder.AddComponentParameter(884, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BarcodeLine = value));
            builder.CloseComponent();

            // Picking a held invoice passes it to HandleEditClicked. TempAuth is handed to the
            // modal as its UserAuth.
            builder.OpenComponent<HoldRetrivalModal>(886);
            builder.AddComponentParameter(887, "InvoiceChosen", EventCallback.Factory.Create<InvoiceHeaderViewModel>(this, HandleEditClicked));
            builder.AddComponentParameter(888, "UserAuth", TempAuth);
            builder.AddComponentParameter(889, "SetError", EventCallback.Factory.Create<string>(this, SetApplicationError));
            builder.AddComponentParameter(890, "ShowRetrievalModal", ShowHoldedInvoices);
            builder.AddComponentParameter(891, "ShowRetrievalModalChanged", EventCallback.Factory.Create<bool>(this, value => ShowHoldedInvoices = value));
            builder.CloseComponent();

            // The replacement modal receives the current invoice's Id and shares CreditNoteBarcode
            // two-way. A chosen return goes to ReplaceClicked, and the go-to-page callback runs
            // CreateCreditNote.
            builder.OpenComponent<ReplacementRetrievalModal>(893);
            builder.AddComponentParameter(894, "PosProfile", posProfile);
            builder.AddComponentParameter(895, "Perms", Perms);
            builder.AddComponentParameter(896, "GoToReplacementPage", EventCallback.Factory.Create(this, CreateCreditNote));
            builder.AddComponentParameter(897, "InvoiceChosen", EventCallback.Factory.Create<InvoicereturnedpaymentView>(this, ReplaceClicked));
            builder.AddComponentParameter(898, "HeaderId", PosInvoice.Id);
            builder.AddComponentParameter(899, "UserAuth", TempAuth);
            builder.AddComponentParameter(900, "ShowRetrievalModal", ShowReplacementInvoices);
            builder.AddComponentParameter(901, "ShowRetrievalModalChanged", EventCallback.Factory.Create<bool>(this, value => ShowReplacementInvoices = value));
            builder.AddComponentParameter(902, "ExistingCreditNoteBarcode", CreditNoteBarcode);
            builder.AddComponentParameter(903, "ExistingCreditNoteBarcodeChanged", EventCallback.Factory.Create<string>(this, value => CreditNoteBarcode = value));
            builder.CloseComponent();

            // QuantityValidation reports one of three outcomes with a userAuth: Confirmed calls
            // AddProduct, Update calls UpdateDetails and CancelChange calls CancelDetails.
            // ProductAuthDialog is passed as its Route.
            builder.OpenComponent<QuantityValidation>(905);
            builder.AddComponentParameter(906, "Confirmed", EventCallback.Factory.Create<userAuth>(this, AddProduct));
            builder.AddComponentParameter(907, "Update", EventCallback.Factory.Create<userAuth>(this, UpdateDetails));
            builder.AddComponentParameter(908, "CancelChange", EventCallback.Factory.Create<userAuth>(this, CancelDetails));
            builder.AddComponentParameter(909, "Route", ProductAuthDialog);
            builder.AddComponentParameter(910, "ShowAuthDialog", ShowProductAuthDialog);
            builder.AddComponentParameter(911, "ShowAuthDialogChanged", EventCallback.Factory.Create<bool>(this, value => ShowProductAuthDialog = value));
            builder.CloseComponent();

            builder.OpenComponent<CalculatorV2>(913);
            builder.AddComponentParameter(914, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, args => ExecuteDialogShortcut(args, calculatorDialog)));
            builder.AddComponentParameter(915, "Visible", ShowCalculatorDialog);
            builder.AddComponentParameter(916, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCalculatorDialog = value));
            builder.CloseComponent();

            // The customer modal writes back four fields: the invoice, the active customer, the
            // options flag AddNewCustomerOnly and CustomerErrorMessage. Points redeemed as payment
            // come back through AddPayment to RedeemPoints.
            builder.OpenComponent<CustomerModal>(918);
            builder.AddComponentParameter(919, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, args => ExecuteDialogShortcut(args, priceCheckDialog)));
            builder.AddComponentParameter(920, "Error", EventCallback.Factory.Create<string>(this, SetApplicationError));
            builder.AddComponentParameter(921, "posProfile", posProfile);
            builder.AddComponentParameter(922, "Perms", Perms);
            builder.AddComponentParameter(923, "AddPayment", EventCallback.Factory.Create<RedeemPointsView>(this, RedeemPoints));
            builder.AddComponentParameter(924, "Visible", ShowCustomerDialogBox);
            builder.AddComponentParameter(925, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCustomerDialogBox = value));
            builder.AddComponentParameter(926, "ChosenFromOptions", AddNewCustomerOnly);
            builder.AddComponentParameter(927, "ChosenFromOptionsChanged", EventCallback.Factory.Create<bool>(this, value => AddNewCustomerOnly = value));
            builder.AddComponentParameter(928, "CustomerErrorMessage", CustomerErrorMessage);
            builder.AddComponentParameter(929, "CustomerErrorMessageChanged", EventCallback.Factory.Create<string>(this, value => CustomerErrorMessage = value));
            builder.AddComponentParameter(930, "PosInvoice", PosInvoice);
            builder.AddComponentParameter(931, "PosInvoiceChanged", EventCallback.Factory.Create<InvoiceHeaderViewModel>(this, value => PosInvoice = value));
            builder.AddComponentParameter(932, "ActiveCustomer", ActiveCustomer);
            builder.AddComponentParameter(933, "ActiveCustomerChanged", EventCallback.Factory.Create<PosCustomerView>(this, value => ActiveCustomer = value));
            builder.CloseComponent();

            // The comments dialog edits the invoice header through a two-way pair and can replace
            // the PosInvoice reference the same way the payment dialogue does.
            builder.OpenComponent<InvoiceComments>(935);
            builder.AddComponentParameter(936, "Visibility", ShowCommentsDialog);
            builder.AddComponentParameter(937, "VisibilityChanged", EventCallback.Factory.Create<bool>(this, value => ShowCommentsDialog = value));
            builder.AddComponentParameter(938, "InvoiceHeader", PosInvoice);
            builder.AddComponentParameter(939, "InvoiceHeaderChanged", EventCallback.Factory.Create<InvoiceHeaderViewModel>(this, value => PosInvoice = value));
            builder.CloseComponent();

            builder.OpenComponent<PriceCheck>(941);
            builder.AddComponentParameter(942, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, args => ExecuteDialogShortcut(args, priceCheckDialog)));
            builder.AddComponentParameter(943, "CompanyInfo", CompanyInfo);
            builder.AddComponentParameter(944, "posProfile", posProfile);
            builder.AddComponentParameter(945, "Visible", ShowPriceCheckDialog);
            builder.AddComponentParameter(946, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPriceCheckDialog = value));
            builder.CloseComponent();

            // The printing spinner has no changed callback, so only this page's code can hide it,
            // by clearing ShowPrinterSpinnerDialogBox.
            builder.OpenComponent<PosSpinnerDialogBox>(948);
            builder.AddComponentParameter(949, "Message", DictionaryService.GetDictionaryValue("Printing Invoice..."));
            builder.AddComponentParameter(950, "ShowSpinner", ShowPrinterSpinnerDialogBox);
            builder.CloseComponent();

            // The price-change dialog edits SelectedProduct two-way and saves the result through
            // AddProductToDetails.
            builder.OpenComponent<ServicePriceChange>(952);
            builder.AddComponentParameter(953, "OnSave", EventCallback.Factory.Create<ProductView>(this, AddProductToDetails));
            builder.AddComponentParameter(954, "Visibility", ShowpriceChangeDialog);
            builder.AddComponentParameter(955, "VisibilityChanged", EventCallback.Factory.Create<bool>(this, value => ShowpriceChangeDialog = value));
            builder.AddComponentParameter(956, "Product", SelectedProduct);
            builder.AddComponentParameter(957, "ProductChanged", EventCallback.Factory.Create<ProductView>(this, value => SelectedProduct = value));
            builder.CloseComponent();

            builder.OpenComponent<CustomServiceDialog>(959);
            builder.AddComponentParameter(960, "OnSave", EventCallback.Factory.Create<ProductView>(this, AddCustomServiceToDetails));
            builder.AddComponentParameter(961, "Visibility", ShowCustomServiceDialog);
            builder.AddComponentParameter(962, "VisibilityChanged", EventCallback.Factory.Create<bool>(this, value => ShowCustomServiceDialog = value));
            builder.CloseComponent();

            // ReplacementPage gets plain delegates for opening the drawer and printing, so it can
            // read their bool results. Unlike an EventCallback, invoking them does not by itself
            // re-render this page.
            builder.OpenComponent<ReplacementPage>(964);
            builder.AddComponentParameter(965, "OpenDrawer", new Func<bool>(OpenDrawer));
            builder.AddComponentParameter(966, "Perms", Perms);
            builder.AddComponentParameter(967, "CompanyInfo", CompanyInfo);
            builder.AddComponentParameter(968, "ShortcutsDictionary", ShortcutsDictionary);
            builder.AddComponentParameter(969, "PrintReplacementReceipt", new Func<InvoiceHeaderViewModel, System.Threading.Tasks.Task<bool>>(PrintReplacementReceipt));
            builder.AddComponentParameter(970, "CreditNoteCreated", EventCallback.Factory.Create<string>(this, RetrievalConfirmed));
            builder.AddComponentParameter(971, "ShowReplacement", ShowReplacementDialgueBox);
            builder.AddComponentParameter(972, "ShowReplacementChanged", EventCallback.Factory.Create<bool>(this, value => ShowReplacementDialgueBox = value));
            builder.CloseComponent();

            // A second spinner without a message, controlled only by ShowSpinnerBox.
            builder.OpenComponent<PosSpinnerDialogBox>(974);
            builder.AddComponentParameter(975, "ShowSpinner", ShowSpinnerBox);
            builder.CloseComponent();

            // Markup added this way is written to the page as raw HTML. A style element is not
            // scoped, so these rules also reach dialogs rendered elsewhere on the page, and
            // rotate-button for the backspace button is defined here.
            builder.AddMarkupContent(977, "<style>\n    .e-dialog .e-footer-content {\n        padding: 8px !important;\n    }\n\n    .e-dlg-header, .e-dlg-header * {\n        font-size: 1.8rem;\n    }\n\n    input.e-input, .e-input-group input.e-input, .e-input-group input, .e-input-group.e-control-wrapper input.e-input {\n        padding-left: 8px;\n        text-indent: 0;\n        padding-right: 8px;\n    }\n\n    .rotate-button {\n        transform: rotate(180deg);\n    }\n\n</style>");
            // Button direction follows DictionaryService.Dir, while the rest of the method uses
            // IsEnglish. Each branch has its own sequence number, so switching language makes the
            // diff replace the style block instead of patching it.
            if (DictionaryService.Dir == "rtl")
            {
                builder.AddMarkupContent(978, "<style>\n        .button {\n            direction: rtl;\n        }\n    </style>");
            }
            else
            {
                builder.AddMarkupContent(979, "<style>\n        .button {\n            direction: ltr;\n        }\n    </style>");
            }
        }
    }
}
