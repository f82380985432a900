/*
 * Builds the header area of a stock transaction detail view through three helpers that write into
 * a RenderTreeBuilder the caller passes in. The first covers the document reference, the second
 * the partner, currency and description, and the third the location, date and an invoice number.
 * Each helper reads the shared Header object and binds its inputs back to Header fields or to
 * handlers, so edits here change the same header the rest of the component uses.
 * CheckEnableHeaderEdit decides whether inputs are editable. IsReturnDocument, IsSaleDocument,
 * isNew, Perms and the document type decide which controls appear. Each helper opens and closes
 * its own elements, so it adds content inside whatever element the caller currently has open.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SoldaRa.Shared;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;

public partial class StockDetailComponent : StockDetailComponentbase
{
    /// <summary>
    /// Renders up to four pieces in order: a retrieval row or a read-only reference row, then a
    /// Returns button, then a status badge. For example, a saved return whose DocumentRefNumber is
    /// "R1" skips retrieval because the reference is non-empty. It then shows the read-only row
    /// with an eye button, and shows the status badge because isNew is false.
    /// </summary>
    private void RenderReferenceSection(RenderTreeBuilder __builder3)
    {
        // All four conditions must hold. A new return that has no reference and no "ADD" entry in
        // Perms gets neither row, because the else-if below also needs a non-empty reference. A
        // return that already has a reference always falls through to the read-only row.
        if (IsReturnDocument() && Header.DocumentRefNumber.IsNullOrEmpty() && isNew && Perms.ContainsKey("ADD"))
        {
            // The first argument of every builder call is a sequence number that Blazor uses to
            // match nodes between renders. Numbers continue from one helper to the next so they do
            // not clash. Keep each number fixed to its position and unique when adding or moving
            // elements, or diffing can reuse the wrong node.
            __builder3.OpenElement(133, "div");
            __builder3.AddAttribute(134, "class", "retreive-div");
            __builder3.OpenElement(135, "span");
            __builder3.AddContent(136, TranslateTxt("Retrieve from reference"));
            __builder3.CloseElement();
            __builder3.AddMarkupContent(137, "\n                        ");
            __builder3.OpenElement(138, "span");
            // The Value, ValueChanged and ValueExpression trio two-way binds this box to
            // RetrieveReferenceNumber. ValueChanged writes the typed text back into the field, so
            // the next render shows it and the button below can act on it.
            __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(139);
            __builder3.AddComponentParameter(140, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(RetrieveReferenceNumber));
            __builder3.AddComponentParameter(141, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, new Action<string>((__value) => { RetrieveReferenceNumber = __value; }), RetrieveReferenceNumber))));
            __builder3.AddComponentParameter(142, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>?>(() => RetrieveReferenceNumber));
            __builder3.CloseComponent();
            __builder3.CloseElement();
            __builder3.AddMarkupContent(143, "\n                        ");
            // This is the first way to pick a reference. The browse list is filtered by the
            // header's document type, and it hands the chosen reference number to ReRetrieveData.
            __builder3.OpenComponent<GaldaTra.Common.Components.Transactions.TransactionListBrowse>(144);
            __builder3.AddComponentParameter(145, "ReferenceNumberChoosen", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, ReRetrieveData)));
            __builder3.AddComponentParameter(146, "DocumentTypeId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Byte>(Header.DocumentTypeId));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(147, "\n                        ");
            // This is the second way to pick a reference. The download-icon button calls
            // RetrieveButtonClicked, next to the free-text box above.
            __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(148);
            __builder3.AddComponentParameter(149, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => RetrieveButtonClicked())));
            __builder3.AddComponentParameter(150, "IconClass", "fa fa-download");
            __builder3.CloseComponent();
            __builder3.CloseElement();
        }else if(!Header.DocumentRefNumber.IsNullOrEmpty())
        {
            // Shown whenever the header already carries a reference, whatever the document type or
            // isNew. This includes any non-return document that has one.
            __builder3.OpenElement(151, "div");
            __builder3.AddAttribute(152, "class", "retreive-div");
            __builder3.OpenElement(153, "span");
            __builder3.AddContent(154, TranslateTxt("Document Reference Number"));
            __builder3.CloseElement();
            __builder3.AddMarkupContent(155, "\n                        ");
            __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(156);
            __builder3.AddComponentParameter(157, "Width", "fit-content");
            // Enabled is false, so the user sees the stored reference but cannot edit it here. The
            // binding to Header.DocumentRefNumber only keeps the displayed value in sync.
            __builder3.AddComponentParameter(158, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder3.AddComponentParameter(159, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Header.DocumentRefNumber));
            __builder3.AddComponentParameter(160, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, new Action<string>((__value) => { Header.DocumentRefNumber = __value; }), Header.DocumentRefNumber))));
            __builder3.AddComponentParameter(161, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>?>(() => Header.DocumentRefNumber));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(162, "\n                        ");
            // The eye button opens the referenced transaction in a dialog through
            // OpenReferencedTransactionDialog.
            __builder3.OpenComponent<GaldaTra.Common.UIComponents.MdButton>(163);
            __builder3.AddComponentParameter(164, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OpenReferencedTransactionDialog())));
            __builder3.AddComponentParameter(165, "IconClass", "fa-regular fa-eye");
            __builder3.CloseComponent();
            __builder3.CloseElement();
        }
        // The Returns button appears only when HeadersUseReferences has entries. Clicking it only
        // sets ShowReturns to true and loads nothing here. Because the callback is created with
        // this as receiver, Blazor re-renders the component after the flag changes.
        if (!Header.HeadersUseReferences.IsNullOrEmpty())
        {
            __builder3.OpenComponent<MdButton>(166);
            __builder3.AddComponentParameter(167, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => { ShowReturns=true; })));
            // ChildContent is a deferred fragment: the lambda runs when MdButton renders its body,
            // using its own builder, not while this method runs.
            __builder3.AddAttribute(168, "ChildContent", (RenderFragment)((__builder4) => {
                __builder4.AddContent(169, TranslateTxt("Returns"));
            }
            ));
            __builder3.CloseComponent();
        }
        // The status badge only makes sense for a stored document, so a new document shows none.
        if (!isNew)
        {
            __builder3.OpenComponent<InventoryStatus>(170);
            __builder3.AddComponentParameter(171, "StatusId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Byte>(Header.DocumentStatusId));
            __builder3.CloseComponent();
        }
    }

    /// <summary>
    /// Renders the partner search first, then the currency row and the description row. Only the
    /// partner row depends on the document kind, and the last two rows are the same for sales and
    /// non-sales.
    /// </summary>
    private void RenderPartnerSection(RenderTreeBuilder __builder3)
    {
        if (!IsSaleDocument())
        {
            // Non-sale documents get a supplier search. The selected id goes through
            // SupplierChanged, not a direct assignment, so any follow-up work on a supplier change
            // happens in that handler. SupplierChosen receives the whole SupplierDto.
            __builder3.OpenComponent<TableItem>(173);
            __builder3.AddComponentParameter(174, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TranslateTxt("Supplier")));
            __builder3.AddAttribute(175, "ChildContent", (RenderFragment)((__builder4) => {
                __builder4.OpenComponent<GaldaTra.Common.Components.SearchBoxes.SearchSuppliers>(176);
                __builder4.AddComponentParameter(177, "IsEditing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(CheckEnableHeaderEdit()));
                __builder4.AddComponentParameter(178, "SupplierIdValue", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(Header.SupplierId));
                __builder4.AddComponentParameter(179, "SupplierIdValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.Int32>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Int32>>(this, SupplierChanged)));
                __builder4.AddComponentParameter(180, "OnSupplierSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, PartnerIsSelected)));
                __builder4.AddComponentParameter(181, "SupplierChosen", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<GaldaTra.Common.ViewModels.Partners.SupplierDto>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<GaldaTra.Common.ViewModels.Partners.SupplierDto>(this, SupplierChosen)));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
        }
        else
        {
            // Sale documents keep the customer in the same header fields as a supplier, SupplierId
            // and SupplierName. CustomerIdValueChanged writes straight into Header.SupplierId,
            // unlike the supplier branch, which goes through a handler. Both branches report
            // selection to PartnerIsSelected.
            __builder3.OpenComponent<TableItem>(182);
            __builder3.AddComponentParameter(183, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TranslateTxt("Customer")));
            __builder3.AddAttribute(184, "ChildContent", (RenderFragment)((__builder4) => {
                __builder4.OpenComponent<GaldaTra.Common.Components.SearchBoxes.SearchCustomers>(185);
                // Only the customer search is given a starting display name, taken from
                // Header.SupplierName. The supplier search gets just the id.
                __builder4.AddComponentParameter(186, "CustomerName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Header.SupplierName));
                __builder4.AddComponentParameter(187, "IsEditing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(CheckEnableHeaderEdit()));
                __builder4.AddComponentParameter(188, "OnCustomerSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, PartnerIsSelected)));
                __builder4.AddComponentParameter(189, "CustomerChosen", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<GaldaTra.Common.ViewModels.Partners.CustomerDto>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<GaldaTra.Common.ViewModels.Partners.CustomerDto>(this, CustomerChosen)));
                __builder4.AddComponentParameter(190, "CustomerIdValue", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(Header.SupplierId));
                __builder4.AddComponentParameter(191, "CustomerIdValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.Int32>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Int32>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<System.Int32>>(this, __value => Header.SupplierId = __value, Header.SupplierId))));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
        }
        __builder3.OpenComponent<TableItem>(192);
        __builder3.AddComponentParameter(193, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TranslateTxt("Currency")));
        // CheckEnableHeaderEdit is evaluated when TableItem renders this fragment. When editable,
        // it shows a dropdown. Otherwise it shows a disabled text box with the currency name.
        __builder3.AddAttribute(194, "ChildContent", (RenderFragment)((__builder4) => {
            if (CheckEnableHeaderEdit())
            {
                // The dropdown lists PartnerCurrencies, keyed by byte. Its Value is bound to
                // Header.CurrencyId, and the field settings below map each item's Id and
                // CurrencyName.
                __builder4.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<System.Byte, GaldaTra.Common.ViewModels.GeneralViewModels.Currencies>>(195);
                __builder4.AddComponentParameter(196, "ID", "CurrencyId");
                __builder4.AddComponentParameter(197, "DataSource", PartnerCurrencies);
                __builder4.AddComponentParameter(198, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Byte>(Header.CurrencyId));
                // A selection updates the header in two ways. ValueChanged stores the new id in
                // Header.CurrencyId. The ValueChange event below passes the full selected
                // Currencies item to ChangeInCurrency.
                __builder4.AddComponentParameter(199, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Byte>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Byte>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Byte>(this, __value => Header.CurrencyId = __value, Header.CurrencyId))));
                __builder4.AddComponentParameter(200, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Byte>>?>(() => Header.CurrencyId));
                __builder4.AddAttribute(201, "ChildContent", (RenderFragment)((__builder5) => {
                    __builder5.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListEvents<System.Byte, GaldaTra.Common.ViewModels.GeneralViewModels.Currencies>>(202);
                    __builder5.AddComponentParameter(203, "ValueChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Byte, GaldaTra.Common.ViewModels.GeneralViewModels.Currencies>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Byte, GaldaTra.Common.ViewModels.GeneralViewModels.Currencies>>(this, e => ChangeInCurrency(e.ItemData))));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(204, "\n                            ");
                    // Text and Value are property names given as strings, so they must match the
                    // Currencies members exactly. A rename there is not caught at compile time.
                    __builder5.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(205);
                    __builder5.AddComponentParameter(206, "Text", "CurrencyName");
                    __builder5.AddComponentParameter(207, "Value", "Id");
                    __builder5.CloseComponent();
                }
                ));
                __builder4.CloseComponent();
            }
            else
            {
                // The read-only view shows Header.CurrencyName rather than the id, so a header
                // with an id but no name displays an empty box.
                __builder4.OpenComponent<GaldaTra.Common.Components.Input.MdTextBox>(208);
                __builder4.AddComponentParameter(209, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Header.CurrencyName));
                __builder4.AddComponentParameter(210, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                __builder4.CloseComponent();
            }
        }
        ));
        __builder3.CloseComponent();
        __builder3.AddMarkupContent(211, "\n                ");
        __builder3.OpenComponent<TableItem>(212);
        __builder3.AddComponentParameter(213, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TranslateTxt("Description")));
        __builder3.AddAttribute(214, "ChildContent", (RenderFragment)((__builder4) => {
            // Multiline description bound two-way to Header.Remarks. OnChange also calls
            // ChangeHappened, so editing the description runs the same change hook as the invoice
            // number field.
            __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(215);
            __builder4.AddComponentParameter(216, "Multiline", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder4.AddComponentParameter(217, "ID", "Remarks");
            __builder4.AddComponentParameter(218, "OnChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.ChangeEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, ChangeHappened)));
            __builder4.AddComponentParameter(219, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(CheckEnableHeaderEdit()));
            __builder4.AddComponentParameter(220, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Header.Remarks));
            __builder4.AddComponentParameter(221, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => Header.Remarks = __value, Header.Remarks))));
            __builder4.AddComponentParameter(222, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>?>(() => Header.Remarks));
            __builder4.CloseComponent();
        }
        ));
        __builder3.CloseComponent();

    }
    /// <summary>
    /// Renders the location dropdown and the date picker for every document. It adds an invoice
    /// number field only when DocumentTypeId equals 3.
    /// </summary>
    private void RenderLocationSection(RenderTreeBuilder __builder3)
    {
        __builder3.OpenComponent<TableItem>(224);
        __builder3.AddComponentParameter(225, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TranslateTxt("Location")));
        __builder3.AddAttribute(226, "ChildContent", (RenderFragment)((__builder4) => {
            // The dropdown is keyed by Int16 and fed from UserLocations. The field settings below
            // map LocationId as the value and LocationName as the text.
            __builder4.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<System.Int16, GaldaTra.Common.ViewModels.GeneralViewModels.UserLocationAccessView>>(227);
            __builder4.AddComponentParameter(228, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(CheckEnableHeaderEdit()));
            __builder4.AddComponentParameter(229, "DataSource", UserLocations);
            __builder4.AddComponentParameter(230, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int16>(Header.TargetLocationId));
            // The new location goes to DocumentLocationChange instead of being assigned directly.
            // Header.TargetLocationId therefore changes only if that handler sets it. The
            // ValueChange event below also passes the full change args to changesInLocation.
            __builder4.AddComponentParameter(231, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Int16>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int16>(this, DocumentLocationChange)));
            __builder4.AddAttribute(232, "ChildContent", (RenderFragment)((__builder5) => {
                __builder5.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListEvents<System.Int16, GaldaTra.Common.ViewModels.GeneralViewModels.UserLocationAccessView>>(233);
                __builder5.AddComponentParameter(234, "ValueChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Int16, GaldaTra.Common.ViewModels.GeneralViewModels.UserLocationAccessView>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<System.Int16, GaldaTra.Common.ViewModels.GeneralViewModels.UserLocationAccessView>>(this, changesInLocation)));
                __builder5.CloseComponent();
                __builder5.AddMarkupContent(235, "\n                        ");
                __builder5.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(236);
                __builder5.AddComponentParameter(237, "Text", "LocationName");
                __builder5.AddComponentParameter(238, "Value", "LocationId");
                __builder5.CloseComponent();
            }
            ));
            __builder4.CloseComponent();
        }
        ));
        __builder3.CloseComponent();
        __builder3.AddMarkupContent(239, "\n                ");
        __builder3.OpenComponent<TableItem>(240);
        __builder3.AddComponentParameter(241, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TranslateTxt("Date")));
        __builder3.AddAttribute(242, "ChildContent", (RenderFragment)((__builder4) => {
            // The date picker works on a nullable DateTime, so an empty Header.DocumentDate is
            // allowed. Changes go through DocumentDateChange, not a direct write to the header.
            __builder4.OpenComponent<GaldaTra.Common.Components.GridComponents.InvDatePicker<System.DateTime?>>(243);
            __builder4.AddComponentParameter(244, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(CheckEnableHeaderEdit()));
            __builder4.AddComponentParameter(245, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.DateTime>>(Header.DocumentDate));
            __builder4.AddComponentParameter(246, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.DateTime?>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, DocumentDateChange)));
            __builder4.CloseComponent();
        }
        ));
        __builder3.CloseComponent();
        // This test reads the component's DocumentTypeId member, while the browse list above
        // receives Header.DocumentTypeId. Keep both in mind when changing which documents show the
        // invoice number.
        if (DocumentTypeId == 3)
        {
            __builder3.OpenComponent<TableItem>(247);
            __builder3.AddComponentParameter(248, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TranslateTxt("Invoice Number")));
            __builder3.AddAttribute(249, "ChildContent", (RenderFragment)((__builder4) => {
                __builder4.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(250);
                __builder4.AddComponentParameter(251, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Header.PartnerDocumentRefNumber));
                __builder4.AddComponentParameter(252, "OnChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.ChangeEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, ChangeHappened)));
                // The entered value is trimmed before it is stored, so "  A12 " is saved in
                // Header.PartnerDocumentRefNumber as "A12". OnChange above also runs
                // ChangeHappened for this field.
                __builder4.AddComponentParameter(253, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, e =>
                    {
                        e = e.Trim();
                        Header.PartnerDocumentRefNumber = e;
                    })));
                // Editability follows the same CheckEnableHeaderEdit rule as the other header
                // inputs.
                __builder4.AddComponentParameter(254, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(CheckEnableHeaderEdit()));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
        }
    }
}
