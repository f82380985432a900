/*
 * A Blazor dialog that takes a barcode, typed or entered on a number pad, and looks up a held
 * invoice through the invoice service. The typed text and the pad handlers all write to one shared
 * Barcode string. Pressing Retrieve runs the lookup, and a flag blocks a second lookup while one
 * is running. Validation and not-found messages go to the parent through SetError. On success the
 * invoice goes to the parent first, and then the dialog clears the barcode and reports false
 * through the visibility binding.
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
    public class HoldRetrivalModal : ComponentBase
    {

        [Inject] public PosShiftInvoiceService posInvoiceService { get; set; } = default!;

        [Inject] public DictionaryService DictionaryService { get; set; } = default!;


        /// <summary>
        /// This value and ShowRetrievalModalChanged form a two-way binding pair, so the parent owns
        /// whether the dialog is shown.
        /// </summary>
        [Parameter] public bool ShowRetrievalModal { get; set; } = false;
        [Parameter] public EventCallback<bool> ShowRetrievalModalChanged { get; set; }

        [Parameter] public EventCallback<InvoiceHeaderViewModel> InvoiceChosen { get; set; }
        [Parameter] public EventCallback<string> SetError {  get; set; }
        [Parameter] public userAuth UserAuth { get; set; } = default!;

        public string Barcode { get; set; } = string.Empty;

        /// <summary>
        /// Set for the length of a lookup, so a second Retrieve click returns at once instead of
        /// starting a parallel service call.
        /// </summary>
        private bool isRetrieving;

        /// <summary>
        /// This is also the dialog's OnClose handler. It does not hide the dialog itself; it
        /// reports false and relies on the parent to pass a hidden state back in.
        /// </summary>
        public void CloseDialog()
        {
            Barcode = string.Empty;
            ShowRetrievalModalChanged.InvokeAsync(false);
        }
        /// <summary>
        /// An async void click handler: the click's automatic render happens at the first await, so
        /// the finally block must render again once the lookup ends.
        /// </summary>
        public async void CallHoldedInvoice()
        {
            if (isRetrieving)
            {
                return;
            }
            isRetrieving = true;
            try
            {
            try
            {
                // Input that is empty, only whitespace or shorter than 16 characters is rejected
                // before the service is called; for example, 15 digits fail and 16 pass.
                if (string.IsNullOrEmpty(Barcode) || string.IsNullOrWhiteSpace(Barcode) || Barcode.Length < 16)
                {
                    // The translated message is thrown only to reach the inner catch, which shows
                    // it through SetError.
                    throw new Exception(DictionaryService.GetDictionaryValue("Please Enter a Valid Barcode"));
                }
                var InvoceCalled = await posInvoiceService.CallHoldedInvoice(Barcode, UserAuth, "Get hold receipt");
                if (InvoceCalled is null)
                {
                    throw new Exception(DictionaryService.GetDictionaryValue("No Invoice With Matching Invoice is Found"));
                }
                // The parent receives the invoice while the dialog is still open, and the barcode
                // is cleared only afterwards.
                await InvoiceChosen.InvokeAsync(InvoceCalled);
                CloseDialog();

            }
            catch (Exception ex)
            {
                // Lookup failures are shown as messages rather than passed on; the return still
                // runs the finally block, which resets the guard.
                await SetError.InvokeAsync(ex.Message);
                return;
            }
            }
            catch (Exception ex)
            {
                // Exceptions thrown from SetError itself reach here and are sent to the renderer,
                // as if a lifecycle method had thrown them.
                await DispatchExceptionAsync(ex);
            }
            finally
            {
                isRetrieving = false;
                StateHasChanged();
            }

        }
        public void HandleClearClicked()
        {
            Barcode = string.Empty;
        }
        public void HandleBackSpaceClicked()
        {
            // Without this check, Length - 1 would be -1 on an empty string and Remove would
            // throw.
            if (string.IsNullOrEmpty(Barcode))
            {
                return;
            }
            // Drops the last character, so "1234" becomes "123".
            Barcode = Barcode.Remove(Barcode.Length - 1);
        }
        public void HandleNumKeyClicked(string value)
        {
            // The key text is appended with no length limit; the 16-character minimum is checked
            // only at retrieval.
            Barcode += value;
        }

        /// <summary>
        /// Sequence numbers are fixed constants so the renderer can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "Width", "400px");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "ShowCloseIcon", true);
            builder.AddComponentParameter(4, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(5, "Visible", ShowRetrievalModal);
            // Closing from the dialog itself changes only this local copy; the parent learns of it
            // through the OnClose handler.
            builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowRetrievalModal = value));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogEvents>(8);
                dialogBuilder.AddComponentParameter(9, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseDialog));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(10, "\n     ");
                dialogBuilder.OpenComponent<DialogTemplates>(11);
                dialogBuilder.AddAttribute(12, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(13, DictionaryService.ChosenDictionary["Retrieve Hold Invoice"]);
                }));
                dialogBuilder.AddAttribute(14, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(15, "div");
                    contentBuilder.AddAttribute(16, "class", "d-flex flex-column gap-5");
                    contentBuilder.OpenElement(17, "div");
                    contentBuilder.AddAttribute(18, "class", "dialog-barcode-input");
                    contentBuilder.AddContent(19, DictionaryService.ChosenDictionary["Barcode"]);
                    contentBuilder.AddMarkupContent(20, "\n                     ");
                    contentBuilder.OpenComponent<SfTextBox>(21);
                    contentBuilder.AddComponentParameter(22, "Placeholder", DictionaryService.ChosenDictionary["Barcode"]);
                    contentBuilder.AddComponentParameter(23, "Value", Barcode);
                    contentBuilder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Barcode = value));
                    // Value, ValueChanged and ValueExpression together bind the text box to
                    // Barcode, so typed input and pad input edit the same string.
                    contentBuilder.AddComponentParameter(25, "ValueExpression", (Expression<Func<string>>)(() => Barcode));
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                    contentBuilder.AddMarkupContent(26, "\n\n                 ");
                    contentBuilder.OpenComponent<NumPad>(27);
                    // The pad's three callbacks append, remove the last character, or clear
                    // Barcode; each triggers a re-render that pushes the new value into the text
                    // box.
                    contentBuilder.AddComponentParameter(28, "NumKeyClicked", EventCallback.Factory.Create<string>(this, HandleNumKeyClicked));
                    contentBuilder.AddComponentParameter(29, "BackSpaceClicked", EventCallback.Factory.Create(this, HandleBackSpaceClicked));
                    contentBuilder.AddComponentParameter(30, "ClearClicked", EventCallback.Factory.Create(this, HandleClearClicked));
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(31, "\n     ");
                dialogBuilder.OpenComponent<DialogButtons>(32);
                dialogBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(buttonsBuilder =>
                {
                    buttonsBuilder.OpenComponent<DialogButton>(34);
                    buttonsBuilder.AddComponentParameter(35, "CssClass", "default-button");
                    buttonsBuilder.AddComponentParameter(36, "IsPrimary", true);
                    buttonsBuilder.AddComponentParameter(37, "IconCss", "fa-solid fa-external-link");
                    buttonsBuilder.AddComponentParameter(38, "Content", DictionaryService.ChosenDictionary["Retrieve"]);
                    // The callback ignores the mouse event and starts the guarded lookup.
                    buttonsBuilder.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CallHoldedInvoice));
                    buttonsBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
