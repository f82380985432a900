/*
 * Shows a modal dialog for choosing an invoice to replace: the cashier types a barcode or keys it
 * in on a numeric pad, and Retrieve looks the invoice up through the shift invoice service. When
 * the invoice is found, it goes to the parent through InvoiceChosen and the dialog asks the parent
 * to close it. Any validation or lookup failure is sent as a localized message through SetError
 * instead. Visibility works as a bound pair: ShowRetrievalModal comes in and
 * ShowRetrievalModalChanged goes out. Barcode is internal state shared by the text box, the num
 * pad handlers and the lookup.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.BillingComponents
{
    public class ReplacementCreationModal : ComponentBase
    {
        [Inject]
        public PosShiftInvoiceService posInvoiceService { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; }

        [Parameter]
        public bool ShowRetrievalModal { get; set; }
        [Parameter]
        public EventCallback<bool> ShowRetrievalModalChanged { get; set; }
        /// <summary>
        /// Not a parameter: the text box, the num pad and the lookup all edit this one string, and
        /// CloseDialog clears it.
        /// </summary>
        public string Barcode { get; set; } = string.Empty;

        [Parameter]
        public EventCallback<InvoiceHeaderViewModel> InvoiceChosen { get; set; }
        [Parameter]
        public EventCallback<string> SetError { get; set; }
        
        /// <summary>
        /// Clears the barcode so the next opening starts empty, then tells the parent to hide the
        /// dialog; the dialog's own close event also runs this, so closing by the icon resets the
        /// barcode too.
        /// </summary>
        public void CloseDialog()
        {
            Barcode = string.Empty;
            ShowRetrievalModalChanged.InvokeAsync(false);
        }
        
        /// <summary>
        /// Handler for the Retrieve button. Both failure cases throw an exception carrying a
        /// localized message, so one catch sends either of them through SetError, and the dialog
        /// stays open with the barcode kept.
        /// </summary>
        public async void CallInvoiceForReplacement()
        {
            try
            {
                if (string.IsNullOrEmpty(Barcode) || string.IsNullOrEmpty(Barcode))
                {
                    throw new Exception(DictionaryService.ChosenDictionary["Please Enter a Valid Barcode"]);
                }

                // This call runs only for a non-empty barcode, so an empty entry never reaches the
                // service.
                var invoice = await posInvoiceService.GetInvoiceByCode(Barcode);

                // A null result means no invoice matches the barcode.
                if (invoice == null)
                {
                    throw new Exception(DictionaryService.ChosenDictionary["No Invoice With Matching Invoice is Found"]);
                }

                // The parent is notified before the dialog closes; the callback is not awaited, so
                // closing does not wait for the parent's handling.
                _ = InvoiceChosen.InvokeAsync(invoice);
                CloseDialog();

            }
            catch (Exception ex)
            {
                _ = SetError.InvokeAsync(ex.Message);
            }
        }
        
        public void HandleClearClicked()
        {
            Barcode = string.Empty;
        }
       
        /// <summary>
        /// Removes the last character, so "123" becomes "12"; an empty barcode is left unchanged.
        /// </summary>
        public void HandleBackSpaceClicked()
        {
            if (!string.IsNullOrEmpty(Barcode))
            {
                Barcode = Barcode.Remove(Barcode.Length - 1);
            }
        }

        /// <summary>
        /// Appends the pressed key's text, so "12" plus "3" gives "123".
        /// </summary>
        public void HandleNumKeyClicked(string value)
        {
            Barcode = Barcode + value;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "Width", "400px");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "ShowCloseIcon", true);
            builder.AddComponentParameter(4, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(5, "Visible", ShowRetrievalModal);
            // Changes only the local copy when the dialog itself changes visibility; the parent
            // hears about closing only through CloseDialog.
            builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowRetrievalModal = value));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(0);
                // Closing the dialog by any route runs CloseDialog, which resets the barcode and
                // sends false to the parent.
                dialog.AddComponentParameter(1, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseDialog));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogTemplates>(2);
                dialog.AddAttribute(3, "Header", (RenderFragment)(header =>
                    header.AddContent(0, DictionaryService.ChosenDictionary["Create Replacement Invoice"])));
                dialog.AddAttribute(4, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(0, "div");
                    content.AddAttribute(1, "class", "d-flex flex-column gap-5");
                    content.OpenElement(2, "div");
                    content.AddAttribute(3, "class", "dialog-barcode-input");
                    content.AddContent(4, DictionaryService.ChosenDictionary["Barcode"]);
                    content.OpenComponent<SfTextBox>(5);
                    content.AddComponentParameter(6, "Placeholder", DictionaryService.ChosenDictionary["Barcode"]);
                    content.AddComponentParameter(7, "Value", Barcode);
                    content.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Barcode = value));
                    // Together with Value and ValueChanged, this binds the text box to Barcode, so
                    // typed text and num pad entries edit the same string.
                    content.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => Barcode));
                    content.CloseComponent();
                    content.CloseElement();

                    content.OpenComponent<NumPad>(10);
                    content.AddComponentParameter(11, "NumKeyClicked", EventCallback.Factory.Create<string>(this, HandleNumKeyClicked));
                    content.AddComponentParameter(12, "BackSpaceClicked", EventCallback.Factory.Create(this, HandleBackSpaceClicked));
                    content.AddComponentParameter(13, "ClearClicked", EventCallback.Factory.Create(this, HandleClearClicked));
                    content.CloseComponent();
                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogButtons>(5);
                dialog.AddAttribute(6, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(0);
                    buttons.AddComponentParameter(1, "CssClass", "default-button");
                    buttons.AddComponentParameter(2, "IsPrimary", true);
                    buttons.AddComponentParameter(3, "IconCss", "fa-solid fa-external-link");
                    buttons.AddComponentParameter(4, "Content", DictionaryService.ChosenDictionary["Retrieve"]);
                    // Clicking runs the lookup; any outcome is reported through InvoiceChosen or
                    // SetError.
                    buttons.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CallInvoiceForReplacement));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
