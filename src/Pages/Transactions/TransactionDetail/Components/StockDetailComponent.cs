/*
 * Renders a stock transaction detail screen: a permission-gated main body plus the dialogs it
 * relies on, namely a modal sales-return grid, a product search, a transaction details modal, an
 * expiry barcode picker and a create-product dialog. The main body is handed to the Perm component
 * as a template, so Perm decides what the user may see and passes its permission dictionary on to
 * BuildPermittedContent. The helper methods write the reference-retrieval bar, the edit and save
 * buttons, the document action buttons and the reference header into whatever builder they are
 * given. Child components report back through callbacks bound to this component's handlers, and
 * captured component references let other methods open those dialogs. Which buttons appear is
 * recomputed on every render from shared state such as Header, isNew, Perms, ShowSaveButton and
 * the Check* methods.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using GaldaTra.Common.Components.Dialogs;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Components.Transactions;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.Products.CreateProducts;
using Syncfusion.Blazor.Buttons;
using Microsoft.AspNetCore.Components.Forms;
using static GaldaTra.Common.Classes.Enums.Enums;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.ViewModels.Products;
using Blazored.Toast.Services;
using GaldaTra.Common.UIComponents;
using SoldaRa.Shared;
using GaldaTra.Common.Interfaces;
using Syncfusion.Blazor.Inputs;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    public partial class StockDetailComponent : GaldaTra.Common.Pages.Transactions.Components.StockDetailComponentbase
    {
        /// <summary>
        /// Emits the fixed outer layout in order: the Perm wrapper, a style block, the returns
        /// dialog, then the search, details, barcode and create-product components. Blazor matches
        /// frames between renders by their sequence numbers, so any new frame needs a number not
        /// already used in this method, placed in increasing order.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Everything that depends on permissions is rendered inside Perm, which is given
            // ScreenCode to look up what the current user may do on this screen.
            __builder.OpenComponent<global::GaldaTra.Common.Components.Utilities.Perm>(0);
            __builder.AddAttribute(1, "ScreenCode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(ScreenCode));
            // The cast makes the method group bind as a RenderFragment<Dictionary<string,
            // string>>, a template that Perm calls with its permission dictionary rather than a
            // plain child fragment.
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<System.Collections.Generic.Dictionary<string, string>>)RenderPermittedContent);
            __builder.CloseComponent();
            __builder.AddMarkupContent(846, "\n\n");
            // A style element rendered in the markup is not scoped to this component, so while
            // this screen is shown the 11px font applies to the header and row cells of every
            // Syncfusion grid on the page.
            __builder.AddMarkupContent(847, "<style>\n    .e-grid .e-headercelldiv {\n        font-size: 11px;\n    }\n\n    .e-grid .e-rowcell {\n        font-size: 11px;\n    }\n\n</style>\n\n\n");
            // Modal, draggable dialog that sizes itself to its content and is opened and closed
            // only through ShowReturns.
            __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(848);
            __builder.AddAttribute(849, "ShowCloseIcon", true);
            __builder.AddAttribute(850, "IsModal", true);
            __builder.AddAttribute(851, "Width", "auto");
            __builder.AddAttribute(852, "Height", "auto");
            __builder.AddAttribute(853, "AllowDragging", true);
            // Visible and VisibleChanged form a two-way binding, so closing the dialog with its
            // close icon writes false back into ShowReturns.
            __builder.AddAttribute(854, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(ShowReturns));
            __builder.AddAttribute(855, "VisibleChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ShowReturns = __value, ShowReturns))));
            __builder.AddAttribute(856, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(857, "div");
                __builder2.AddAttribute(858, "class", "row");
                __builder2.AddMarkupContent(859, "<div class=\"col-12\">\r\n                " +
        "    <div class=\"retreive-div\">\r\n                        <span>");
                // TranslateTxt is applied to every visible label in this file, so new text should
                // go through it as well.
                __builder2.AddContent(860, TranslateTxt("Return Products"));
                __builder2.AddMarkupContent(861, "</span>\r\n                    </div>\r\n            </div>\r\n\r\n    " +
        "        ");
                __builder2.OpenElement(862, "div");
                __builder2.AddAttribute(863, "class", "col-12");
                // The return grid exists only while ShowReturns is true, so closing the dialog
                // removes it and each reopening starts a fresh grid instance with no leftover
                // state.
                if (ShowReturns)
                {
                    __builder2.OpenComponent<GaldaTra.Common.Pages.Transactions.Components.SalesReturnGridComponent>(864);
                    // The ExternalCallBacks value raised by the grid is dropped by this lambda;
                    // CreateExternalCallback runs with no arguments. Because the receiver is this
                    // component, it re-renders after the handler completes.
                    __builder2.AddComponentParameter(865, "CallBackSource", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<GaldaTra.Common.Pages.Transactions.Components.SalesReturnGridComponent.ExternalCallBacks>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<GaldaTra.Common.Pages.Transactions.Components.SalesReturnGridComponent.ExternalCallBacks>(this, () => CreateExternalCallback())));
                    __builder2.AddComponentParameter(866, "ShowReturns", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(ShowReturns));
                    // The grid can also close the dialog itself by raising ShowReturnsChanged,
                    // which sets ShowReturns false here and unmounts the grid on the next render.
                    __builder2.AddComponentParameter(867, "ShowReturnsChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ShowReturns = __value, ShowReturns))));
                    // The grid is handed the same Header object this screen shows, as its
                    // SalesHeader.
                    __builder2.AddComponentParameter(868, "SalesHeader", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.ViewModels.Transactions.Common.StockHeader>(Header));
                    __builder2.CloseComponent();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(875, "\n\n\n\n\n");
            __builder.OpenComponent<GaldaTra.Common.Components.ProductComponents.SearchProductComponent>(876);
            // A product picked in the search calls SaveSearchedProduct, and this component
            // re-renders afterwards because it is the callback receiver.
            __builder.AddAttribute(877, "OnProductSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<GaldaTra.Common.ViewModels.Products.ProductForSearch>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<GaldaTra.Common.ViewModels.Products.ProductForSearch>(this, SaveSearchedProduct)));
            // SearchModal keeps the search component reference so other code can open it; picked
            // products come back through SaveSearchedProduct.
            __builder.AddComponentReferenceCapture(878, __value => SearchModal = (GaldaTra.Common.Components.ProductComponents.SearchProductComponent)__value);
            __builder.CloseComponent();
            __builder.AddMarkupContent(879, "\n\n");
            __builder.OpenComponent<GaldaTra.Common.Components.Dialogs.TransactionDetailsModal>(880);
            // The details modal takes no parameters here; it is driven entirely through the
            // captured TransactionDetailsModal reference.
            __builder.AddComponentReferenceCapture(881, __value => TransactionDetailsModal = (GaldaTra.Common.Components.Dialogs.TransactionDetailsModal)__value);
            __builder.CloseComponent();
            __builder.AddMarkupContent(882, "\n");
            __builder.OpenComponent<GaldaTra.Common.Components.ProductComponents.ExpiryProductBarcodeSelect>(883);
            // The picker sends back the chosen barcode string to NewProductCode.
            __builder.AddAttribute(884, "BarcodeSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, NewProductCode)));
            // PODictionary is passed to the expiry barcode picker, and the barcode chosen there
            // comes back through NewProductCode.
            __builder.AddAttribute(885, "PODictionary", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.Dictionary<System.String, System.String>>(PODictionary));
            // The reference is assigned after the picker renders, so ExpiryProductBarcodeSelect is
            // null until the first render has completed.
            __builder.AddComponentReferenceCapture(886, __value => ExpiryProductBarcodeSelect = (GaldaTra.Common.Components.ProductComponents.ExpiryProductBarcodeSelect)__value);
            __builder.CloseComponent();
            __builder.AddMarkupContent(887, "\n");
            __builder.OpenComponent<GaldaTra.Common.Pages.Products.CreateProducts.CreateProductDialog>(888);
            // A newly created product's SKU goes to the same NewProductCode handler as a barcode
            // chosen in the expiry picker, so a change to that handler affects both paths.
            __builder.AddAttribute(889, "ProductAddedSku", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, NewProductCode)));
            // CreateProductDialogRef lets other methods open the create-product dialog; like the
            // other captured references it is set only after rendering.
            __builder.AddComponentReferenceCapture(890, __value => CreateProductDialogRef = (CreateProductDialog)__value);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Performs no work; Blazor's default component activator needs a public parameterless
        /// constructor to create the component.
        /// </summary>
        public StockDetailComponent()
        {
        }

        /// <summary>
        /// Adapts BuildPermittedContent to the template shape Perm expects: Perm calls this with
        /// its dictionary and receives a fragment that renders the body with that dictionary.
        /// </summary>
        private RenderFragment RenderPermittedContent(Dictionary<string, string> Perm) => (__builder2) => BuildPermittedContent(__builder2, Perm);

        /// <summary>
        /// Writes the bar used to load lines from an existing document: a reference-number box, a
        /// retrieve button, a Manual/All Products choice and a document browser. All of its input
        /// goes into component fields, so RetrieveButtonClicked and ReRetrieveData must read
        /// RetrieveReferenceNumber and IsRetrieveAllProducts from there.
        /// </summary>
        private void RenderRetrieveFromReference(RenderTreeBuilder __builder3)
        {
            __builder3.OpenElement(11, "div");
            __builder3.AddAttribute(12, "class", "retreive-div");
            __builder3.OpenElement(13, "span");
            __builder3.AddContent(14, TranslateTxt("Reference Number"));
            __builder3.CloseElement();
            __builder3.AddMarkupContent(15, "\n                    ");
            __builder3.OpenElement(16, "span");
            __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(17);
            // Value, ValueChanged and ValueExpression together form a two-way binding, so each
            // edit in the text box is stored in RetrieveReferenceNumber; ValueExpression tells the
            // input which field it is bound to for validation.
            __builder3.AddAttribute(18, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(RetrieveReferenceNumber));
            __builder3.AddAttribute(19, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => RetrieveReferenceNumber = __value, RetrieveReferenceNumber))));
            __builder3.AddAttribute(20, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => RetrieveReferenceNumber));
            __builder3.CloseComponent();
            __builder3.CloseElement();
            __builder3.AddMarkupContent(21, "\n                    ");
            __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(22);
            // The click handler receives no arguments; the reference number is read from
            // RetrieveReferenceNumber, which the text box above keeps current.
            __builder3.AddAttribute(23, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => RetrieveButtonClicked())));
            __builder3.AddAttribute(24, "IconClass", "fa fa-download");
            __builder3.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.AddContent(26, TranslateTxt("Retrieve from reference"));
            }
            ));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(27, "\n                    ");
            // The two radio buttons share one group name, so only one can be selected, and both
            // are bound to IsRetrieveAllProducts.
            __builder3.OpenComponent<Syncfusion.Blazor.Buttons.SfRadioButton<System.Boolean>>(28);
            __builder3.AddAttribute(29, "Name", "TaxTypeId");
            // Checked holds the group's bound value, and the button whose Value matches it is
            // shown as selected, so false selects Manual and true selects All Products; picking a
            // button writes its value back into the field.
            __builder3.AddAttribute(30, "Value", "false");
            __builder3.AddAttribute(31, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TranslateTxt("Manual")));
            __builder3.AddAttribute(32, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsRetrieveAllProducts));
            __builder3.AddAttribute(33, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsRetrieveAllProducts = __value, IsRetrieveAllProducts))));
            __builder3.AddAttribute(34, "CheckedExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Boolean>>>(() => IsRetrieveAllProducts));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(35, "\n                    ");
            __builder3.OpenComponent<Syncfusion.Blazor.Buttons.SfRadioButton<System.Boolean>>(36);
            __builder3.AddAttribute(37, "Name", "TaxTypeId");
            __builder3.AddAttribute(38, "Value", "true");
            __builder3.AddAttribute(39, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TranslateTxt("All Products")));
            __builder3.AddAttribute(40, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsRetrieveAllProducts));
            __builder3.AddAttribute(41, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsRetrieveAllProducts = __value, IsRetrieveAllProducts))));
            __builder3.AddAttribute(42, "CheckedExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Boolean>>>(() => IsRetrieveAllProducts));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(43, "\n                    ");
            // The browser is filtered by this document's type, and choosing a reference in it
            // calls ReRetrieveData with that reference string, a path separate from the text box
            // and button above.
            __builder3.OpenComponent<GaldaTra.Common.Components.Transactions.TransactionListBrowse>(44);
            __builder3.AddAttribute(45, "ReferenceNumberChoosen", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, ReRetrieveData)));
            __builder3.AddAttribute(46, "DocumentTypeId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Byte>(Header.DocumentTypeId));
            __builder3.CloseComponent();
            __builder3.CloseElement();
        }

        /// <summary>
        /// Writes the Edit, Discard Changes and Save buttons, or nothing at all when the user lacks
        /// edit rights.
        /// </summary>
        private void RenderEditButtons(RenderTreeBuilder __builder3)
        {
            // The check is by key presence only, so an "EDIT" entry counts whatever value it
            // holds; the key lookup is case-sensitive unless Perms was created with another
            // comparer.
            if (Perms.ContainsKey("EDIT"))
            {
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(48);
                // Edit stays in the tree but is hidden while HideEditButton is true, so toggling
                // the flag shows or hides it on the next render without rebuilding.
                __builder3.AddAttribute(49, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(!HideEditButton));
                __builder3.AddAttribute(50, "Width", "max-content");
                __builder3.AddAttribute(51, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OnEditClicked())));
                __builder3.AddAttribute(52, "IconClass", "fa-solid fa-pen");
                __builder3.AddAttribute(53, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(54, TranslateTxt("Edit"));
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(55, "\n                    ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(56);
                __builder3.AddAttribute(57, "LoadingType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.UIComponents.MdButton.LoadingTypes>(GaldaTra.Common.UIComponents.MdButton.LoadingTypes.FullScreen));
                // Discard and Save are shown and hidden together through ShowSaveButton, so the
                // two are visible exactly when the screen is in its editing state.
                __builder3.AddAttribute(58, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(ShowSaveButton));
                // Discard uses a full-screen loading overlay, so the user cannot interact with the
                // page while the reset is running.
                __builder3.AddAttribute(59, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Discard)));
                __builder3.AddAttribute(60, "Width", "max-content");
                __builder3.AddAttribute(61, "IconClass", "fa-solid fa-xmark");
                __builder3.AddAttribute(62, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.UIComponents.MdButton.Colors>(GaldaTra.Common.UIComponents.MdButton.Colors.White));
                __builder3.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(64, TranslateTxt("Discard Changes"));
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(65, "\n                    ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(66);
                __builder3.AddAttribute(67, "LoadingType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.UIComponents.MdButton.LoadingTypes>(GaldaTra.Common.UIComponents.MdButton.LoadingTypes.FullScreen));
                __builder3.AddAttribute(68, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(ShowSaveButton));
                // Save passes an empty string and false to SaveBatchHandler; other callers can
                // supply different arguments for the same save path.
                __builder3.AddAttribute(69, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => SaveBatchHandler("", false))));
                __builder3.AddAttribute(70, "Width", "max-content");
                __builder3.AddAttribute(71, "IconClass", "fas fa-save");
                // Save stays visible but disabled until IsChangesHappend becomes true, so an
                // unchanged document cannot be saved from here.
                __builder3.AddAttribute(72, "IsDisabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(!IsChangesHappend));
                __builder3.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(74, TranslateTxt("Save"));
                }
                ));
                __builder3.CloseComponent();
            }
        }

        /// <summary>
        /// Writes the document action buttons; each one is shown only when its own Check* method
        /// allows it, and all of them are hidden when ShowRightButtons returns false.
        /// </summary>
        private void RenderActionButtons(RenderTreeBuilder __builder3)
        {
            if (ShowRightButtons())
            {
                if (CheckMakeInvoice())
                {
                    // For DocumentTypeId 3 the confirmation speaks of converting a GRN to a Bill;
                    // for any other type it speaks of a delivery note becoming an invoice. Either
                    // text is translated before being shown.
                    var confirmText = Header.DocumentTypeId == 3 ? "Once you convert this GRN to a Bill, it will be finalized and can no longer be edited. Please confirm before proceeding." : "Once you convert this delivery note to an invoice, it will be finalized and can no longer be edited. Please confirm before proceeding.";
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(76);
                    __builder3.AddAttribute(77, "Confirm", true);
                    __builder3.AddAttribute(78, "ConfirmationDialogText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(TranslateTxt(confirmText)));
                    __builder3.AddAttribute(79, "LoadingType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.UIComponents.MdButton.LoadingTypes>(GaldaTra.Common.UIComponents.MdButton.LoadingTypes.FullScreen));
                    // With Confirm set, FinalizeDocument runs only after the user accepts the
                    // dialog; the full-screen overlay covers the page until the awaited call
                    // finishes.
                    __builder3.AddAttribute(80, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async () => { await FinalizeDocument(); })));
                    __builder3.AddAttribute(81, "IconClass", "fa-solid fa-check");
                    __builder3.AddAttribute(82, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // The button label follows the same rule as the confirmation text: "Make
                        // Bill" for type 3, "Make Invoice" for every other type.
                        __builder4.AddContent(83, TranslateTxt(Header.DocumentTypeId == 3 ? "Make Bill" : "Make Invoice"));
                    }
                    ));
                    __builder3.CloseComponent();
                }
                // POST and UnPost each have their own check, so the two buttons can appear
                // together or singly, depending on what those checks return.
                if (CheckShowPost())
                {
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(84);
                    __builder3.AddAttribute(85, "LoadingType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.UIComponents.MdButton.LoadingTypes>(GaldaTra.Common.UIComponents.MdButton.LoadingTypes.FullScreen));
                    __builder3.AddAttribute(86, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Post)));
                    __builder3.AddAttribute(87, "IconClass", "fa-solid fa-check");
                    __builder3.AddAttribute(88, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(89, TranslateTxt("POST"));
                    }
                    ));
                    __builder3.CloseComponent();
                }
                if (CheckShowUnPost())
                {
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(90);
                    __builder3.AddAttribute(91, "LoadingType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.UIComponents.MdButton.LoadingTypes>(GaldaTra.Common.UIComponents.MdButton.LoadingTypes.FullScreen));
                    __builder3.AddAttribute(92, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, UnPost)));
                    __builder3.AddAttribute(93, "IconClass", "fa-solid fa-arrow-rotate-left");
                    __builder3.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(95, TranslateTxt("UnPost"));
                    }
                    ));
                    __builder3.CloseComponent();
                }
                // Delete is shown in red and asks for confirmation before DeleteHeader runs.
                if (CheckShowDelete())
                {
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(96);
                    __builder3.AddAttribute(97, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GaldaTra.Common.UIComponents.MdButton.Colors>(GaldaTra.Common.UIComponents.MdButton.Colors.Red));
                    __builder3.AddAttribute(98, "Confirm", true);
                    __builder3.AddAttribute(99, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, DeleteHeader)));
                    __builder3.AddAttribute(100, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(101, TranslateTxt("Delete"));
                    }
                    ));
                    __builder3.CloseComponent();
                }
                // Both return buttons open the reference page for this document's reference number
                // and differ only in the PartsOfPO value they pass, so a return screen is chosen
                // by that value.
                if (CheckShowPurchaseReturn())
                {
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(102);
                    __builder3.AddAttribute(103, "Confirm", true);
                    // The enum is cast to byte because that is the type GoToReferencePage
                    // receives; the member name is used exactly as declared.
                    __builder3.AddAttribute(104, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => { GoToReferencePage(Header.ReferenceNumber, (byte)PartsOfPO.PiurchaseReturn); })));
                    __builder3.AddAttribute(105, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(106, TranslateTxt("Return"));
                    }
                    ));
                    __builder3.CloseComponent();
                }
                if (CheckShowSalesReturn())
                {
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(107);
                    __builder3.AddAttribute(108, "Confirm", true);
                    __builder3.AddAttribute(109, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => { GoToReferencePage(Header.ReferenceNumber, (byte)PartsOfPO.SalesReturn); })));
                    __builder3.AddAttribute(110, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(111, TranslateTxt("Return"));
                    }
                    ));
                    __builder3.CloseComponent();
                }
                // Duplicate and Print need an already-saved header, so neither is rendered while
                // the document is new.
                if (!isNew)
                {
                    if (CheckShowDuplicate())
                    {
                        __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(112);
                        __builder3.AddAttribute(113, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => DuplicateStockHeader())));
                        __builder3.AddAttribute(114, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(115, TranslateTxt("Duplicate"));
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    // The report is loaded from the header's Id, using this component's
                    // DocumentTypeId as the report id.
                    __builder3.OpenComponent<GaldaTra.Common.Components.Utilities.PrintReport>(116);
                    __builder3.AddAttribute(117, "URL", $"api/Grn/Header/{Header.Id}");
                    __builder3.AddAttribute(118, "ReportId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Byte>(DocumentTypeId));
                    // A status is sent only for delivery notes and GRNs; for every other document
                    // type StatusId is null, so the print ignores any status.
                    __builder3.AddAttribute(119, "StatusId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Byte>>(IsDLNorGRN() ? Header.DocumentStatusId : null));
                    // PrintReportComp is set only when this branch renders, so it stays null for
                    // new documents or when the action buttons are hidden.
                    __builder3.AddComponentReferenceCapture(120, __value => PrintReportComp = (GaldaTra.Common.Components.Utilities.PrintReport)__value);
                    __builder3.CloseComponent();
                }
            }
        }

        /// <summary>
        /// Writes the header title area: a saved document shows its reference number with its
        /// history and attachments, while a new one shows a translated "Draft" label.
        /// </summary>
        private void RenderReferenceHeader(RenderTreeBuilder __builder3)
        {
            if (!isNew)
            {
                // The reference number is written as raw text, outside any element of its own.
                __builder3.AddContent(122, Header.ReferenceNumber);
                __builder3.OpenComponent<GaldaTra.Common.Components.Transactions.TransactionHistory>(123);
                // The history component is given a route carrying the header Id, so its audit
                // trail is fetched for this header only.
                __builder3.AddAttribute(124, "Route", $"api/Grn/getStockHeaderAudits?stockHeaderId={Header.Id}");
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(125, "\n                    ");
                // Attachments are keyed by header Id and document type under module code "INV", so
                // the same Id under a different type or module would refer to a different set of
                // files.
                __builder3.OpenComponent<GaldaTra.Common.Components.Utilities.AttachmentFile>(126);
                __builder3.AddAttribute(127, "Id", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(Header.Id));
                __builder3.AddAttribute(128, "DocumentTypeId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Byte>(Header.DocumentTypeId));
                __builder3.AddAttribute(129, "ModuleCode", "INV");
                __builder3.CloseComponent();
            }
            else
            {
                // New documents have no reference number, history or attachments to show, so only
                // the "Draft" label is rendered.
                __builder3.OpenElement(130, "span");
                __builder3.AddContent(131, TranslateTxt("Draft"));
                __builder3.CloseElement();
            }
        }
    }
}
