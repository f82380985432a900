/*
 * Drives a modal discount editor for an invoice, built in code as two Syncfusion dialogs: the main
 * one, and a confirmation that warns when line discounts would be overwritten. The user picks a
 * mode (amount, percentage or invoice line), then edits through text boxes or an on-screen keypad;
 * every accepted edit updates the other field through FindPercentageFromAmount or
 * FindAmountFromPercentage. Both are measured against FindMaxAmount, the invoice or chosen line
 * total. On confirmation the percentage is checked against the profile limit, and then the
 * InvoiceDiscount is passed to the parent through OnDisocuntConfirmed. CloseDialog resets all
 * editing state and asks the parent to hide the modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using System;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Services;
using GaldaTra.Common.Helper.BillingHelpers;
using System.Linq;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.Extensions;
namespace GaldaTra.Common.Components.BillingComponents
{
    /// <summary>
    /// Holds one InvoiceDiscount under edit between opening and closing the modal. InputHighligted
    /// picks which field keypad and text input go to. SelectedInputoption picks which fields
    /// render.
    /// </summary>
    public class DiscountModal : ComponentBase
    {
        #region ServiceInjection
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject]
        public BillingCompanyService CompanyService { get; set; }
        [Inject]
        public BillingProfileService PosProfileService { get; set; }
        [Inject]
        public BillingHelperMethods _HelperMethods { get; set; }

        #endregion ServiceInjection

        #region Two Way Binding
        /// <summary>
        /// Backing field for ShowDiscountModal. The parameter and the SfDialog VisibleChanged
        /// callback both write through the property, so each change also queues a render.
        /// </summary>
        public bool _ShowDiscountModal;
        [Parameter]
        public bool ShowDiscountModal
        {
            get { return _ShowDiscountModal; }
            set
            {
                _ShowDiscountModal = value;
                StateHasChanged();
            }
        }
        /// <summary>
        /// Raised with false by CloseDialog so a parent bound with two-way binding hides the modal.
        /// </summary>
        [Parameter]
        public EventCallback<bool> ShowDiscountModalChanged { get; set; }
        /// <summary>
        /// Receives the edited InvoiceDiscount from AddDiscount, but only when an amount string has
        /// been entered.
        /// </summary>
        [Parameter]
        public EventCallback<InvoiceDiscountView> OnDisocuntConfirmed { get; set; }
        [Parameter]
        public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; }
        /// <summary>
        /// Receives the message of any exception caught in DiscountConfirmed, such as the
        /// exceeded-percentage message.
        /// </summary>
        [Parameter]
        public EventCallback<string> Error { get; set; }

        #endregion Two Way Binding
        #region Properties
        /// <summary>
        /// Only RetailPriceIsTaxInclusive is read here; it decides whether FindMaxAmount adds tax
        /// to line totals.
        /// </summary>
        [Parameter]
        public InventoryProductsPolicyView InventoryProductsPolicies { get; set; }= new InventoryProductsPolicyView();
        /// <summary>
        /// Source of the lines whose totals cap the discount. Its InvoiceDetails count is also the
        /// upper bound for a line number.
        /// </summary>
        [Parameter]
        public InvoiceHeaderViewModel Invoice { get; set; } = new InvoiceHeaderViewModel();
        /// <summary>
        /// Amount, percent and line being edited. The string fields keep the typed text, so a
        /// partial entry such as "12." survives between keypad presses while the numeric field
        /// holds the parsed value.
        /// </summary>
        public InvoiceDiscountView InvoiceDiscount { get; set; } = new InvoiceDiscountView();
        public PosProfileView posProfile { get; set; } = new PosProfileView();
        public CompanyView CompanyInfo { get; set; } = new CompanyView();
        /// <summary>
        /// Which field the keypad and text box edits go to. It changes on click or focus of a field
        /// and when a discount type is chosen.
        /// </summary>
        public byte InputHighligted { get; set; } = 1; // 1=amount 2= percentage  3=invoice line
        /// <summary>
        /// Chosen discount mode, set only by ChangeDiscountType and CloseDialog. It decides which
        /// input boxes render, whether amount and percent edits need a line, and whether
        /// DiscountConfirmed asks for overwrite confirmation.
        /// </summary>
        public byte SelectedInputoption { get; set; } = 1; // 1=amount 2= percentage  3=invoice line
        /// <summary>
        /// Set by HandleValueChanged when an amount or percent is typed in line mode before a valid
        /// line is chosen. Nothing in this class clears it.
        /// </summary>
        public string Errormessage { get; set; } = String.Empty;
        /// <summary>
        /// Drives the second, overwrite-confirmation dialog. DiscountConfirmed sets it and
        /// AddDiscount clears it.
        /// </summary>
        public bool ShowOveritingDiscountDialog { get; set; } = false;
        #endregion Properties
        #region Override Methods

        /// <summary>
        /// Runs on each parameter update, including every visibility change from the parent, so
        /// company rounding and the profile discount limit are reloaded before the user can
        /// confirm. FindMaxAmount needs CompanyInfo and DiscountConfirmed needs posProfile.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            CompanyInfo = await CompanyService.GetCompanyInfo();
            posProfile = await PosProfileService.GetProfile();
        }
        #endregion Override Methods
        #region Methods
        /// <summary>
        /// Switching mode also moves keypad focus to the matching field. Values already typed are
        /// kept, so a percent entered before picking line mode stays and is recomputed once a line
        /// is set.
        /// </summary>
        public void ChangeDiscountType(byte DiscountType)
        {
            SelectedInputoption = DiscountType;
            InputHighligted = DiscountType;
        }
        /// <summary>
        /// Wired both to the main dialog's OnClose event and called at the end of AddDiscount, so
        /// any way of leaving the modal discards the edit and returns it to amount mode for next
        /// time. The parent callback is started but not awaited.
        /// </summary>
        public void CloseDialog()
        {
            InputHighligted= 1;
            SelectedInputoption = 1;
            InvoiceDiscount = new InvoiceDiscountView();
            ShowDiscountModalChanged.InvokeAsync(false);
        }
        /// <summary>
        /// Forwards key presses from the content wrapper to the parent unchanged; this component
        /// does no key handling of its own.
        /// </summary>
        public async Task HandleKeyDownEvent(KeyboardEventArgs args)
        {

            await OnKeyDown.InvokeAsync(args);
        }
        /// <summary>
        /// Handler for the main dialog's Ok. The limit check runs first, so an over-limit
        /// percentage is reported through Error even when confirmation would follow. For example, a
        /// limit of 20 and a percent of 25 raises the exception, and the catch turns it into an
        /// Error callback instead of letting it escape the event.
        /// </summary>
        public void DiscountConfirmed()
        {
            try
            {
                if(InvoiceDiscount.Percent > (decimal?)posProfile.MaxDiscountPermissible)
                {
                    throw new Exception(DictionaryService.ChosenDictionary["Discount Percentage Exceeded"] + " " + posProfile.MaxDiscountPermissible.ToString() + "% " + DictionaryService.ChosenDictionary["Margin"]);
                }
                // When any invoice line already carries a discount, a whole-invoice discount
                // (amount or percent mode) stops here and opens the confirmation dialog, whose Ok
                // calls AddDiscount. Line mode skips this check and applies directly.
                if(Invoice.InvoiceDetails.Any(v=>v.DiscountAmount>0))
                {
                    if(SelectedInputoption == 1 || SelectedInputoption==2)
                    {
                        ShowOveritingDiscountDialog = true;
                        return;
                    }
                }
                AddDiscount();
            }
            catch (Exception ex)
            {
                Error.InvokeAsync(ex.Message);
            }
        }
        /// <summary>
        /// Ends both confirmation paths. An empty amount string means nothing was entered, so the
        /// parent is not notified, but the modal still closes and resets.
        /// </summary>
        public void AddDiscount()
        {
            ShowOveritingDiscountDialog = false;
            if (!string.IsNullOrEmpty(InvoiceDiscount.AmountInString))
                OnDisocuntConfirmed.InvokeAsync(InvoiceDiscount);
            CloseDialog();
        }
        /// <summary>
        /// Keypad Clear empties only the highlighted field and then re-derives its partner.
        /// Clearing amount or percent also drops the line, so the cap falls back to the whole
        /// invoice. Clearing the line keeps the percent and recomputes the amount against the
        /// invoice total; for example 10% of a 200 total gives 20.
        /// </summary>
        public void HandleClearClicked()
        {
            if (InputHighligted == 1)
            {
                InvoiceDiscount.AmountInString = string.Empty;
                InvoiceDiscount.Amount = 0;
                InvoiceDiscount.Line = null;
                FindPercentageFromAmount();
            }
            else if (InputHighligted == 2)
            {
                InvoiceDiscount.PercentInString = string.Empty;
                InvoiceDiscount.Percent = 0;
                InvoiceDiscount.Line = null;
                FindAmountFromPercentage();
            }
            else if (InputHighligted == 3)
            {
                InvoiceDiscount.Line = null;
                FindAmountFromPercentage();
            }
        }
        /// <summary>
        /// Keypad Backspace removes the last character of the highlighted field's text and reparses
        /// it. An emptied field resets to zero (or no line) and re-derives its partner.
        /// </summary>
        public void HandleBackSpaceClicked()
        {
            if (InputHighligted == 1 && !string.IsNullOrEmpty(InvoiceDiscount.AmountInString))
            {
                // For amount the parse result is not checked: if the trimmed text fails to parse,
                // the amount becomes 0 while the text is kept. Text such as "12.5" becomes "12."
                // and parses as 12.
                string valueAsstring = InvoiceDiscount.AmountInString.Remove(InvoiceDiscount.AmountInString.Length - 1);
                decimal parsedNumber;
                decimal.TryParse(valueAsstring, out parsedNumber);
                if (string.IsNullOrEmpty(valueAsstring))
                {
                    InvoiceDiscount.AmountInString = string.Empty;
                    InvoiceDiscount.Amount = 0;
                    FindPercentageFromAmount();

                }
                else
                {
                    InvoiceDiscount.AmountInString = valueAsstring;
                    InvoiceDiscount.Amount = parsedNumber;
                    FindPercentageFromAmount();

                }
            }
            else if (InputHighligted == 2 && !string.IsNullOrEmpty(InvoiceDiscount.PercentInString))
            {
                string valueAsstring = InvoiceDiscount.PercentInString.Remove(InvoiceDiscount.PercentInString.Length - 1);
                // Unlike the amount branch, percent leaves everything unchanged when the shortened
                // text does not parse.
                bool success = decimal.TryParse(valueAsstring, out decimal parsedNumber);
                if (string.IsNullOrEmpty(valueAsstring))
                {
                    InvoiceDiscount.PercentInString = string.Empty;
                    InvoiceDiscount.Percent = 0;
                    FindAmountFromPercentage();
                    return;
                }
                if (!success)
                    return;
                InvoiceDiscount.PercentInString = valueAsstring;
                InvoiceDiscount.Percent = parsedNumber;
                FindAmountFromPercentage();
            }
            else if (InputHighligted == 3 && !string.IsNullOrEmpty(InvoiceDiscount.Line.ToString()))
            {
                string valueAsstring = InvoiceDiscount.Line.ToString().Remove(InvoiceDiscount.Line.ToString().Length - 1);
                int.TryParse(valueAsstring, out int parsedNumber);
                if (string.IsNullOrEmpty(valueAsstring))
                {
                    InvoiceDiscount.Line = null;
                    FindAmountFromPercentage();
                    return;
                }
                InvoiceDiscount.Line = parsedNumber;
                FindAmountFromPercentage();

            }
        }
        /// <summary>
        /// Derives the percent from the amount and the current cap. For example, an amount of 25
        /// against a cap of 200 gives 12.5. A zero cap (no lines, or all voided) yields 0 instead
        /// of dividing by zero. The text copy is not rounded, so 10 of 30 shows all decimal digits
        /// of 33.33….
        /// </summary>
        public void FindPercentageFromAmount()
        {
            decimal Max = FindMaxAmount();
            InvoiceDiscount.Percent = Max == 0 ? 0 : (InvoiceDiscount.Amount / Max) * 100;
            InvoiceDiscount.PercentInString = InvoiceDiscount.Percent.ToString();
        }
        /// <summary>
        /// Derives the amount from the percent; 10% of a 200 cap gives 20. ByPercent is set true
        /// here and is never set false in this class; only the fresh InvoiceDiscountView made in
        /// CloseDialog replaces it.
        /// </summary>
        public void FindAmountFromPercentage()
        {
            decimal Max = FindMaxAmount();
            InvoiceDiscount.Amount = (InvoiceDiscount.Percent / 100) * Max;
            InvoiceDiscount.AmountInString = InvoiceDiscount.Amount.ToString();
            InvoiceDiscount.ByPercent=true;
        }
        /// <summary>
        /// Keypad digits are appended to the highlighted field's text. The key is accepted only if
        /// the result still parses and stays in range; otherwise it is ignored. With a cap of 150,
        /// "16" is accepted but "160" is not. Percent is capped at 100.
        /// </summary>
        public void HandleNumKeyClicked(string value)
        {
            if (InputHighligted == 1)
            {
                string Number = InvoiceDiscount.AmountInString + value;
                bool success = decimal.TryParse(Number, out decimal DecimalNumber);
                decimal Max = FindMaxAmount();
                if (success && DecimalNumber <= Max)
                {
                    InvoiceDiscount.AmountInString = Number;
                    InvoiceDiscount.Amount = DecimalNumber;
                    FindPercentageFromAmount();
                }

            }
            else if (InputHighligted == 2)
            {
                string Number = InvoiceDiscount.PercentInString + value;
                bool success = decimal.TryParse(Number, out decimal DecimalNumber);
                if (success && DecimalNumber <= 100)
                {
                    InvoiceDiscount.PercentInString = Number;
                    InvoiceDiscount.Percent = DecimalNumber;
                    FindAmountFromPercentage();
                }
            }
            else if (InputHighligted == 3)
            {
                string Number = InvoiceDiscount.Line + value;
                bool success = int.TryParse(Number, out int IntNumber);
                if (success && IntNumber > 0 && IntNumber <= Invoice.InvoiceDetails.Count)
                {
                    InvoiceDiscount.Line = IntNumber;
                    FindAmountFromPercentage();
                }
            }
        }
        /// <summary>
        /// Shared ValueChanged handler for all three text boxes. It routes by InputHighligted,
        /// which the boxes set on focus or click, not by which box raised the event. Out-of-range
        /// or unparsable text is ignored, and the model keeps its previous value.
        /// </summary>
        public void HandleValueChanged(string value)
        {
            if (InputHighligted == 1)
            {
                // In line mode an amount is meaningless until a line is picked, because the cap
                // would otherwise be the whole invoice.
                if(SelectedInputoption==3)
                {
                    if(InvoiceDiscount.Line == null || InvoiceDiscount.Line <= 0)
                    {
                        Errormessage = "Invalid Line Number";
                        return;
                    }
                }
               
                string Number = value;
                bool success = decimal.TryParse(Number, out decimal DecimalNumber);
                // The cap depends on Line, so in line mode the amount can be at most that line's
                // total.
                decimal Max = FindMaxAmount();
                if (success && DecimalNumber >= 0 && DecimalNumber <= Max)
                {
                    InvoiceDiscount.AmountInString = Number;
                    InvoiceDiscount.Amount = DecimalNumber;
                    FindPercentageFromAmount();
                }

            }
            else if (InputHighligted == 2)
            {
                if (SelectedInputoption == 3)
                {
                    if (InvoiceDiscount.Line == null || InvoiceDiscount.Line <= 0)
                    {
                        Errormessage = "Invalid Line Number";
                        return;
                    }
                }
                string Number = value;
                bool success = decimal.TryParse(Number, out decimal DecimalNumber);
                if (success && DecimalNumber >= 0 && DecimalNumber <= 100)
                {
                    InvoiceDiscount.PercentInString = Number;
                    InvoiceDiscount.Percent = DecimalNumber;
                    FindAmountFromPercentage();
                }
            }
            else if (InputHighligted == 3)
            {
                string Number = value;
                bool success = int.TryParse(Number, out int IntNumber);
                // Same bounds as the keypad: a 1-based line number from 1 to the count of invoice
                // lines.
                if (success && IntNumber > 0 && IntNumber <= Invoice.InvoiceDetails.Count)
                {
                    InvoiceDiscount.Line = IntNumber;
                    FindAmountFromPercentage();
                }
            }
        }
        /// <summary>
        /// Computes the largest discount allowed: the chosen line's total, or the sum over
        /// non-voided lines when no line is set. Totals are quantity times price, plus tax when
        /// retail prices are tax inclusive. The result is rounded to the company's decimal places,
        /// so it depends on OnParametersSetAsync having loaded CompanyInfo.
        /// </summary>
        public decimal FindMaxAmount()
        {
            decimal Max;
            if (InventoryProductsPolicies.RetailPriceIsTaxInclusive)
            {
                if (InvoiceDiscount.Line != null)
                {
                    // Line numbers shown to the user are 1-based, so line 1 maps to index 0. The
                    // keypad and text box only accept values up to InvoiceDetails.Count, so the
                    // index is never past the end, and only positive values are accepted there.
                    var Product = Invoice.InvoiceDetails.ElementAt((int)InvoiceDiscount.Line - 1);
                    // Quantity is held as text; decimal.Parse throws a FormatException if it does
                    // not parse. Example: quantity "2" at price 50 with 10% tax gives 100, then
                    // 100 + 10 = 110.
                    Max = decimal.Parse(Product.Quantity) * Product.Price;
                    Max += (Product.TaxPercentage / 100) * Max;
                }
                else
                    Max = Invoice.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Price * decimal.Parse(v.Quantity) + (v.TaxPercentage / 100) * v.Price * decimal.Parse(v.Quantity));

            }
            else
            {
                if (InvoiceDiscount.Line != null)
                {
                    var Product = Invoice.InvoiceDetails.ElementAt((int)InvoiceDiscount.Line - 1);
                    Max = decimal.Parse(Product.Quantity) * Product.Price;
                }
                else
                    Max = Invoice.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Price * decimal.Parse(v.Quantity));
            }
            // Both caps and derived values come from this rounded figure, so the amount limit in
            // HandleNumKeyClicked matches the company's precision.
            return _HelperMethods.RoundValue(Max, (int)CompanyInfo.DecimalPlaces);
        }


        #endregion Methods
        #region Layout
        /// <summary>
        /// Emits two sibling modal dialogs plus a style block. Each dialog's visibility is bound to
        /// its own flag, and each writes back through VisibleChanged. The sequence numbers inside
        /// each RenderFragment restart at 0 because each fragment has its own builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "Width", "550px");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "ShowCloseIcon", true);
            // Right-to-left layout is enabled whenever the chosen dictionary is not English; the
            // confirmation dialog does the same.
            builder.AddComponentParameter(4, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(5, "Visible", ShowDiscountModal);
            builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible => { ShowDiscountModal = visible; }));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(0);
                // Closing the main dialog by its close icon or otherwise runs CloseDialog, so the
                // edit is discarded and the parent is told to hide the modal.
                dialog.AddComponentParameter(1, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseDialog));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogTemplates>(2);
                dialog.AddAttribute(3, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(0, DictionaryService.ChosenDictionary["Discount"]);
                }));
                dialog.AddAttribute(4, "Content", (RenderFragment)RenderDiscountContent);
                dialog.CloseComponent();

                dialog.OpenComponent<DialogButtons>(5);
                dialog.AddAttribute(6, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(0);
                    buttons.AddComponentParameter(1, "CssClass", "default-button");
                    buttons.AddComponentParameter(2, "IconCss", "fa-solid fa-check fa-solid-white");
                    buttons.AddComponentParameter(3, "IsPrimary", true);
                    buttons.AddComponentParameter(4, "Content", DictionaryService.ChosenDictionary["Ok"]);
                    // Ok does not close the dialog directly: DiscountConfirmed may report an
                    // error, open the confirmation dialog, or apply and close.
                    buttons.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DiscountConfirmed));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            // Confirmation dialog shown over the main one when line discounts exist. Its close
            // icon only hides it through VisibleChanged, which leaves the main modal and its edit
            // in place.
            builder.OpenComponent<SfDialog>(8);
            builder.AddComponentParameter(9, "Width", "400px");
            builder.AddComponentParameter(10, "IsModal", true);
            builder.AddComponentParameter(11, "ShowCloseIcon", true);
            builder.AddComponentParameter(12, "EnableRtl", !DictionaryService.IsEnglish);
            builder.AddComponentParameter(13, "Visible", ShowOveritingDiscountDialog);
            builder.AddComponentParameter(14, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible => { ShowOveritingDiscountDialog = visible; }));
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(0);
                dialog.CloseComponent();

                dialog.OpenComponent<DialogTemplates>(1);
                dialog.AddAttribute(2, "Header", (RenderFragment)(header =>
                {
                    // GetValueOrDefault is used for these texts, unlike the indexer used
                    // elsewhere, so a missing dictionary key here does not behave like a lookup by
                    // indexer.
                    header.AddContent(0, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Confirmation"));
                }));
                dialog.AddAttribute(3, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<WarningAlert>(0);
                    content.AddComponentParameter(1, "Message", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "The invoice includes products that already have discounts applied. By applying a discount to the entire invoice, the product discounts will be overwritten"));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogButtons>(4);
                dialog.AddAttribute(5, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(0);
                    buttons.AddComponentParameter(1, "CssClass", "default-button");
                    buttons.AddComponentParameter(2, "IconCss", "fa-solid fa-check fa-solid-white");
                    buttons.AddComponentParameter(3, "IsPrimary", true);
                    buttons.AddComponentParameter(4, "Content", DictionaryService.ChosenDictionary["Ok"]);
                    // Proceeds with the whole-invoice discount, which hides this dialog, notifies
                    // the parent and closes the main modal.
                    buttons.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddDiscount));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            // Styles the Syncfusion dialog footer and header and defines the selected-option class
            // used to highlight the active mode button.
            builder.AddMarkupContent(16, "<style>\n    .e-dialog .e-footer-content {\n        padding: 8px !important;\n    }\n\n    .e-dlg-header, .e-dlg-header * {\n        font-size: 1.8rem;\n    }\n\n    .selected-option {\n         background-color: var(--sn-secondary) !important;\n    }\n</style>");
        }
        /// <summary>
        /// Builds the dialog body: the three mode buttons, the input boxes for the current mode,
        /// and the keypad. The outer div takes tabindex -1 so it can hold focus and receive keydown
        /// events, which go to HandleKeyDownEvent.
        /// </summary>
        private void RenderDiscountContent(RenderTreeBuilder content)
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "tabindex", "-1");
            content.AddAttribute(2, "id", "Discount");
            content.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDownEvent));

            content.OpenElement(4, "div");
            content.AddAttribute(5, "class", "d-flex flex-column gap-5");

            content.OpenElement(6, "div");
            content.AddAttribute(7, "class", "d-flex gap-2");
            content.AddAttribute(8, "style", "align-items: center; justify-content: center;");

            // Each mode button calls ChangeDiscountType and, when it is the current mode, gets the
            // selected-option class and a larger font.
            content.OpenComponent<MdButton>(9);
            content.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, () => ChangeDiscountType(1)));
            content.AddComponentParameter(11, "CssClass", SelectedInputoption == 1 ? "selected-option" : "");
            content.AddComponentParameter(12, "FontSize", SelectedInputoption == 1 ? 1.8 : 1.35);
            content.AddComponentParameter(13, "IconClass", "fa-solid fa-money-bill-wave");
            content.AddAttribute(14, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(0, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Discount By Amount"));
            }));
            content.CloseComponent();

            content.OpenComponent<MdButton>(15);
            content.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, () => ChangeDiscountType(2)));
            content.AddComponentParameter(17, "CssClass", SelectedInputoption == 2 ? "selected-option" : "");
            content.AddComponentParameter(18, "FontSize", SelectedInputoption == 2 ? 1.8 : 1.35);
            content.AddComponentParameter(19, "IconClass", "fa-solid fa-percent");
            content.AddAttribute(20, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(0, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Discount By Percentage"));
            }));
            content.CloseComponent();

            content.OpenComponent<MdButton>(21);
            content.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create(this, () => ChangeDiscountType(3)));
            content.AddComponentParameter(23, "CssClass", SelectedInputoption == 3 ? "selected-option" : "");
            content.AddComponentParameter(24, "FontSize", SelectedInputoption == 3 ? 1.8 : 1.35);
            content.AddComponentParameter(25, "IconClass", "fa-solid fa-cart-arrow-down");
            content.AddAttribute(26, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(0, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Discount By Invoice line"));
            }));
            content.CloseComponent();

            content.CloseElement();

            // The line-number box appears only in line mode. Clicking or focusing it sends keypad
            // input to the line.
            if (SelectedInputoption == 3)
            {
                content.OpenElement(27, "div");
                content.AddAttribute(28, "class", "discount-input");
                // Clicking the wrapper div, not only focusing the text box, moves keypad input to
                // this field; the amount and percent wrappers do the same.
                content.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { InputHighligted = 3; }));
                content.AddContent(30, DictionaryService.ChosenDictionary["Line No"]);
                content.OpenComponent<SfTextBox>(31);
                content.AddComponentParameter(32, "OnFocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => { InputHighligted = 3; }));
                content.AddComponentParameter(33, "Placeholder", DictionaryService.ChosenDictionary["Line No"]);
                content.AddComponentParameter(34, "Value", InvoiceDiscount.Line.ToString());
                content.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleValueChanged));
                content.CloseComponent();
                content.CloseElement();
            }

            // For modes 1 to 3 this always holds. Amount shows in modes 1 and 3, and percent in
            // modes 2 and 3, so line mode shows all three fields.
            if (SelectedInputoption == 1 || SelectedInputoption == 2 || SelectedInputoption == 3)
            {
                content.OpenElement(36, "div");
                content.AddAttribute(37, "class", "d-flex gap-2");

                if (SelectedInputoption == 1 || SelectedInputoption == 3)
                {
                    content.OpenElement(38, "div");
                    content.AddAttribute(39, "class", "discount-input");
                    content.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { InputHighligted = 1; }));
                    content.AddContent(41, DictionaryService.ChosenDictionary["Amount"]);
                    content.OpenComponent<SfTextBox>(42);
                    content.AddComponentParameter(43, "OnFocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => { InputHighligted = 1; }));
                    content.AddComponentParameter(44, "Placeholder", DictionaryService.ChosenDictionary["Amount"]);
                    content.AddComponentParameter(45, "Value", InvoiceDiscount.AmountInString);
                    content.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleValueChanged));
                    content.CloseComponent();
                    content.CloseElement();
                }

                if (SelectedInputoption == 2 || SelectedInputoption == 3)
                {
                    content.OpenElement(47, "div");
                    content.AddAttribute(48, "class", "discount-input");
                    content.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { InputHighligted = 2; }));
                    content.AddContent(50, DictionaryService.ChosenDictionary["Percent"]);
                    content.OpenComponent<SfTextBox>(51);
                    content.AddComponentParameter(52, "OnFocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => { InputHighligted = 2; }));
                    content.AddComponentParameter(53, "Placeholder", DictionaryService.ChosenDictionary["Percent"]);
                    content.AddComponentParameter(54, "Value", InvoiceDiscount.PercentInString);
                    content.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleValueChanged));
                    content.CloseComponent();
                    content.CloseElement();
                }

                content.CloseElement();
            }

            // On-screen keypad whose three events feed the keypad handlers, which all act on the
            // field named by InputHighligted.
            content.OpenComponent<NumPad>(56);
            content.AddComponentParameter(57, "NumKeyClicked", EventCallback.Factory.Create<string>(this, HandleNumKeyClicked));
            content.AddComponentParameter(58, "BackSpaceClicked", EventCallback.Factory.Create(this, HandleBackSpaceClicked));
            content.AddComponentParameter(59, "ClearClicked", EventCallback.Factory.Create(this, HandleClearClicked));
            content.CloseComponent();

            content.CloseElement();
            content.CloseElement();
        }
        #endregion Layout
    }
}
