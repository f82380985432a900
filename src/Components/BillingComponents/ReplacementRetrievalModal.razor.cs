/*
 * Backs a modal where a barcode is keyed in on an on-screen keypad and sent with HeaderId to
 * PosInvoiceService.AddReplacedPayment as a refund. The returned invoice goes to InvoiceChosen
 * before the modal closes. The keypad handlers edit Barcode, and a parent can prefill it through
 * ExistingCreditNoteBarcode. Failures stay on screen through Message, which redraws the component
 * when set.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;

using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using System;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class ReplacementRetrievalModal : ComponentBase
    {
        // Dependencies
        [Inject] public PosShiftInvoiceService PosInvoiceService { get; set; }
        [Inject] public DictionaryService DictionaryService { get; set; }

        // Parameters
        [Parameter] public bool ShowRetrievalModal { get; set; }
        [Parameter] public EventCallback<bool> ShowRetrievalModalChanged { get; set; }
        [Parameter] public EventCallback<InvoicereturnedpaymentView> InvoiceChosen { get; set; }
        [Parameter] public int HeaderId { get; set; }
        [Parameter] public userAuth UserAuth { get; set; }
        [Parameter] public EventCallback GoToReplacementPage { get; set; }
        [Parameter] public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        [Parameter] public PosProfileView PosProfile { get; set; } = new PosProfileView();

        // Private fields
        private string _existingCreditNoteBarcode = string.Empty;

        /// <summary>
        /// Two-way bindable; the setter copies a new value into Barcode only when it differs, so a
        /// re-render passing the same value does not overwrite digits typed since.
        /// </summary>
        [Parameter]
        public string ExistingCreditNoteBarcode
        {
            get => _existingCreditNoteBarcode;
            set
            {
                if (_existingCreditNoteBarcode != value)
                {
                    _existingCreditNoteBarcode = value;
                    Barcode = value;
                }
            }
        }

        [Parameter]
        public EventCallback<string> ExistingCreditNoteBarcodeChanged { get; set; }

        /// <summary>
        /// Working barcode read by RetrievalConfirmedAsync and changed by the keypad handlers;
        /// starts empty.
        /// </summary>
        public string Barcode { get; set; } = string.Empty;
        public InvoicereturnedpaymentView InvoiceReturned { get; set; } = new();

        private string _message = string.Empty;
        /// <summary>
        /// Setting this calls StateHasChanged, so an error assigned after an await in the handler
        /// still appears.
        /// </summary>
        private string Message
        {
            get => _message;
            set
            {
                _message = value;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Clears the entry and asks the parent to hide the modal through
        /// ShowRetrievalModalChanged; that callback is not awaited.
        /// </summary>
        private void CloseDialog() 
        {
            Barcode = string.Empty;
            Message = string.Empty;
            ShowRetrievalModalChanged.InvokeAsync(false);
        }

        // Handler Methods
        private async Task RetrievalConfirmedAsync()
        {
            try
            {
                // Blank or whitespace-only input is rejected before any service call; the thrown
                // text is looked up in the chosen dictionary by its English sentence and reaches
                // Message through the catch.
                if (string.IsNullOrWhiteSpace(Barcode))
                {
                    throw new ApplicationException(DictionaryService.ChosenDictionary["The barcode field requires your attention. Kindly provide the necessary information"]);
                }

                ReplacementReqView req = new ReplacementReqView() { Barcode = Barcode, Id = HeaderId };
                // The dialog closes only after both this call and InvoiceChosen succeed, so on any
                // exception it stays open with the typed barcode and the error text.
                var invoice = await PosInvoiceService.AddReplacedPayment(req, UserAuth, "Refund");
                await InvoiceChosen.InvokeAsync(invoice);
                CloseDialog();
            }
            catch (Exception e)
            {
                Message = e.Message;
            }
        }

        private Task CreateCreditNoteAsync()
        {
            return GoToReplacementPage.InvokeAsync();
        }

        // Keyboard Functions
        private void HandleClearClicked() 
        {
            Barcode = string.Empty;
        }

        private void HandleBackSpaceClicked()
        {
            // Needed because Remove on an empty string would get index -1 and throw; for example
            // "4071" becomes "407".
            if (!string.IsNullOrEmpty(Barcode))
            {
                Barcode = Barcode.Remove(Barcode.Length-1);
            }
        }

        private void HandleNumKeyClicked(string value)
        {
            // Appends the key text unchanged, for example "40" plus "7" gives "407".
            Barcode += value;
        }
    }
}
