/*
 * Renders a back-office page, wrapped in a permission component, where a user enters a 16-digit
 * invoice barcode and views the matching invoice as a PDF in a dialog. A second dialog lists all
 * invoices. Screen texts come from a dictionary loaded once at initialization, and the main page
 * body is not drawn until that load sets IsRender. Pressing Enter in the textbox and clicking the
 * search button both run GetA4Invoice. It validates the barcode, asks the lookup service whether
 * the barcode exists, fetches the invoice as base64 into InvoiceBase64, and opens the print dialog
 * through the captured Dialog reference. When validation or the service fails, it sets a warning
 * message and flag instead, and the warning dialog reads them on the next render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.Extensions;


namespace GaldaTra.Common.Pages.PointofSales
{
    /// <summary>
    /// Routed at /BO/PosInvoice and limited to authenticated users. BuildRenderTree adds a second,
    /// screen-level check through the Perm component.
    /// </summary>
    [Layout(typeof(Layouts.MainLayout))]
    [Authorize]
    [Route("/BO/PosInvoice")]
    public class PosInvoiceLookup : ComponentBase
    {
        /// <summary>
        /// Emitted as raw markup after the Perm component on every render. The #PrintInvoice rule
        /// pins the print dialog to the top-left corner, and the other rules restyle the card
        /// header, card buttons and titles.
        /// </summary>
        private const string PageStyle = "<style>\n     #PrintInvoice {\n         left: 0 !important;\n         top: 0 !important;\n     }\n     \n\n     .e-card .e-card-header .e-card-header-caption .e-card-header-title {\n         font-size: 1.7rem;\n         font-weight: normal;\n         line-height: 1.5;\n         font-weight: bold;\n     }\n\n     .e-card .e-card-actions button, .e-card .e-card-actions a {\n         border: none;\n         font-size: 2rem;\n         padding: 0.8rem 0.8rem;\n         box-shadow: 0px 3px 6px #00000029;\n         border-radius: 0.6rem;\n         font-weight: bold;\n         text-decoration: none;\n         background-color: forestgreen;\n         color: white;\n         font-size: 1.7rem;\n     }\n\n     .title {\n         font-weight: bold;\n         color: #606060;\n     }\n\n     .button.green-button[b-npkn8vaxkq] {\n         background-color: green;\n         color: white;\n         border: none;\n         height: 35px;\n         padding: 12px;\n         margin: 0 6px;\n         font-size: 1.5rem;\n     }\n </style>";

        /// <summary>
        /// Assigned by the reference capture in BuildPageContent. GetA4Invoice calls ShowAsync on
        /// it, so the page must have rendered at least once before a lookup can open the dialog.
        /// </summary>
        private SfDialog Dialog;
        [Inject] public NavigationManager NavigationManager { get; set; } = default!;
        [Inject] public PosInvoiceLookupService posInvoiceLookupService { get; set; } = default!;
        [Inject] public DictionaryService dictionaryService { get; set; } = default!;
        [Inject] public GaldaTra.Common.Helper.LanguageHelper _languageHelper { get; set; } = default!;
        /// <summary>
        /// Read by the search button's content. While true, the button shows a spinner instead of
        /// its label.
        /// </summary>
        public bool IsLoading { get; set; } = false!;
        /// <summary>
        /// Bound two-way to the PosDialogBox's IsVisible, so closing the warning resets this flag.
        /// </summary>
        public bool ShowDialogBox { get; set; } = false!;
        /// <summary>
        /// Stays false until the dictionary has loaded. This keeps the indexer lookups in the page
        /// body from running against the empty initial dictionary.
        /// </summary>
        public bool IsRender { get; set; }
        /// <summary>
        /// Controls the all-invoices dialog. The header button sets it, and the dialog's
        /// VisibleChanged callback clears it.
        /// </summary>
        public bool ShowAllinvoices { get; set; } = false!;
        public string DialogBoxMesage { get; set; } = string.Empty;
        /// <summary>
        /// Kept in step with the textbox on every input event. GetA4Invoice clears it after every
        /// lookup attempt, whatever the outcome.
        /// </summary>
        public string Barcode { get; set; } = string.Empty;
        /// <summary>
        /// Passed to ViewPdfBase64 inside the print dialog. It is read at render time, so it must
        /// be set before the dialog is shown.
        /// </summary>
        public string InvoiceBase64 { get; set; } = string.Empty;

        public Dictionary<string, string> langDictionary { get; set; } = new();
        protected override async Task OnInitializedAsync()
        {
            // Loads the texts for screen 249. IsRender is set only after the await completes, so
            // the first render draws only the dialogs and the style block.
            langDictionary = await dictionaryService.GetScreenDictionaryAsync(249);
            IsRender = true;
        }
        /// <summary>
        /// Hides the warning dialog by clearing the flag it is bound to.
        /// </summary>
        public void Close()
        {
            ShowDialogBox = false;
        }
        /// <summary>
        /// Keys other than Enter and NumpadEnter are ignored. The method returns void, so the
        /// framework's automatic re-render happens at the first await, not after the lookup
        /// finishes. The explicit StateHasChanged in the finally block is what shows the cleared
        /// barcode, the stopped spinner and any warning.
        /// </summary>
        public async void Enter(Microsoft.AspNetCore.Components.Web.KeyboardEventArgs e)
        {
            // When pressing Enter key, handle the search logic here.
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                try
                {
                    await GetA4Invoice();
                }
                finally
                {
                    await InvokeAsync(StateHasChanged);
                }
            }
        }
        /// <summary>
        /// Requires the whole string to be exactly sixteen digits. For example, "1234567890123456"
        /// passes, while 15 or 17 digits, or any letter or space, fail.
        /// </summary>
        public bool IsNumeric16Digits(string input)
        {
            Regex regex = new(@"^\d{16}$");
            return regex.IsMatch(input);
        }
        /// <summary>
        /// Checks run in a fixed order: the empty check, then the format check, then the existence
        /// check, then the fetch, then ShowAsync. Every return inside the try still passes through
        /// the finally block. Any exception from the service calls or from ShowAsync is replaced by
        /// one generic warning.
        /// </summary>
        public async Task GetA4Invoice()
        {
            try
            {
                // A barcode made only of whitespace counts as empty here.
                if (string.IsNullOrWhiteSpace(Barcode))
                {
                    ShowErrorMessage(langDictionary["Please Enter The Barcode."]);
                    return;
                }

                if (!IsNumeric16Digits(Barcode))
                {
                    ShowErrorMessage(langDictionary["The Barcode is Not Valid. Please Enter a Valid One!"]);
                    return;
                }

                // Set only after local validation passes, so the spinner appears only while the
                // service is being called. It becomes visible through the framework's render at
                // the first await when the lookup was started from the search button.
                IsLoading = true;

                // An unknown barcode gets the same message as a malformed one.
                // ConfigureAwait(true) keeps the continuations on the renderer's context, where
                // the component state is written.
                if (await posInvoiceLookupService.CheckBarcode(Barcode).ConfigureAwait(true))
                {
                    // The invoice is stored before ShowAsync, so the dialog's ViewPdfBase64
                    // receives the new content when it renders.
                    string invoice = await posInvoiceLookupService.GetInvoice(Barcode).ConfigureAwait(true);
                    InvoiceBase64 = invoice;
                    await Dialog.ShowAsync();

                    return;
                }
                else
                {
                    ShowErrorMessage(langDictionary["The Barcode is Not Valid. Please Enter a Valid One!"]);
                    return;
                }

            }
            catch (Exception)
            {
                ShowErrorMessage(langDictionary["An error occurred while processing the barcode. Please try again."]);
            }
            finally
            {
                // Runs on success too, so the textbox is empty once the PDF dialog opens and is
                // ready for the next scan.
                Barcode = string.Empty;
                IsLoading = false;
            }
        }
        /// <summary>
        /// Sets the message and the visibility flag together. Nothing appears until the component
        /// re-renders.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            DialogBoxMesage = message;
            ShowDialogBox = true;
        }

        /// <summary>
        /// The integers passed to each builder call are sequence numbers the framework uses to diff
        /// frames. They must stay fixed constants, and new frames need unused values. The Perm
        /// component receives screen code "OWODF" with a redirect to "/", and its permissions
        /// argument is ignored by the child content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "OWODF");
            builder.AddAttribute(4, "ChildContent", new RenderFragment<Dictionary<string, string>>(perms => BuildPageContent));
            builder.CloseComponent();
            // Added outside Perm, so the style block is always emitted, including before the
            // dictionary loads.
            builder.AddMarkupContent(103, "\n\n\n ");
            builder.AddMarkupContent(104, PageStyle);
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            // Only the page template depends on the loaded texts. The dialogs below use
            // GetValueOrDefault or no dictionary at all, so they render unconditionally.
            if (IsRender)
            {
                builder.OpenComponent<Layouts.PageTemplate>(5);
                builder.AddComponentParameter(6, "BodyPadding", "1rem");
                builder.AddAttribute(7, "TopLeft", (RenderFragment)BuildTopLeft);
                builder.AddAttribute(28, "TopRight", (RenderFragment)BuildTopRight);
                builder.AddAttribute(34, "BottomLeft", (RenderFragment)BuildBottomLeft);
                builder.AddAttribute(39, "ChildContent", (RenderFragment)BuildBarcodeCard);
                builder.CloseComponent();
            }

            // IsVisibleChanged writes back into ShowDialogBox. Without it, the flag would stay
            // true after the user presses OK, and the next error would not re-show the dialog.
            builder.OpenComponent<PosDialogBox>(68);
            builder.AddComponentParameter(69, "HeaderText", DictionaryExtension.GetValueOrDefault(langDictionary, "Warning"));
            builder.AddComponentParameter(70, "IconClass", "fa-solid fa-warning");
            builder.AddComponentParameter(71, "Message", DialogBoxMesage);
            builder.AddComponentParameter(72, "ShowOkButton", true);
            builder.AddComponentParameter(73, "IconColor", "#ffb818");
            builder.AddComponentParameter(74, "IsVisible", ShowDialogBox);
            builder.AddComponentParameter(75, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowDialogBox = value; }));
            builder.CloseComponent();
            builder.AddMarkupContent(76, "\n\n    ");

            // Declared with Visible false and opened only imperatively through the captured Dialog
            // reference in GetA4Invoice.
            builder.OpenComponent<SfDialog>(77);
            builder.AddComponentParameter(78, "ID", "PrintInvoice");
            builder.AddComponentParameter(79, "ShowCloseIcon", true);
            builder.AddComponentParameter(80, "Visible", false);
            builder.AddAttribute(81, "ChildContent", (RenderFragment)BuildPrintDialogTemplates);
            builder.AddComponentReferenceCapture(88, reference => { Dialog = (SfDialog)reference; });
            builder.CloseComponent();
            builder.AddMarkupContent(89, "\n\n    ");

            // Modal, sized to 80% of the viewport, and driven by ShowAllinvoices. VisibleChanged
            // clears the flag on close so the header button can open the dialog again.
            builder.OpenComponent<SfDialog>(90);
            builder.AddComponentParameter(91, "ID", "AllInvoice");
            builder.AddComponentParameter(92, "ShowCloseIcon", true);
            builder.AddComponentParameter(93, "IsModal", true);
            builder.AddComponentParameter(94, "Width", "80%");
            builder.AddComponentParameter(95, "Height", "80%");
            builder.AddComponentParameter(96, "Visible", ShowAllinvoices);
            builder.AddComponentParameter(105, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowAllinvoices = value; }));
            builder.AddAttribute(97, "ChildContent", (RenderFragment)BuildAllInvoicesDialogTemplates);
            builder.CloseComponent();
        }

        private void BuildTopLeft(RenderTreeBuilder builder)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-column gap-1");
            builder.OpenComponent<SfBreadcrumb>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItems>(12);
                items.AddAttribute(13, "ChildContent", (RenderFragment)BuildBreadcrumbItems);
                items.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(22, "\n\n                    ");
            builder.OpenComponent<UIComponents.Title>(23);
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(25, "h1");
                title.AddAttribute(26, "class", "fw-bold");
                title.AddContent(27, langDictionary["Point-of-Sales Invoices"]);
                title.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildBreadcrumbItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BreadcrumbItem>(14);
            // In right-to-left mode, a fixed right-to-left label replaces "Home" instead of a
            // dictionary entry.
            builder.AddComponentParameter(15, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
            builder.AddComponentParameter(16, "IconCss", "e-icons e-home");
            builder.AddComponentParameter(17, "Url", "/");
            builder.CloseComponent();
            builder.AddMarkupContent(18, "\n                            ");
            builder.OpenComponent<BreadcrumbItem>(19);
            builder.AddComponentParameter(20, "Text", langDictionary["Point-of-Sales Invoices"]);
            builder.AddComponentParameter(21, "Url", "/BO/PosInvoice");
            builder.CloseComponent();
        }

        private void BuildTopRight(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MdButton>(29);
            builder.AddComponentParameter(30, "IconClass", "fa-solid fa-file-pdf");
            // Only sets the flag. The re-render that the EventCallback triggers passes Visible
            // true to the all-invoices dialog.
            builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create(this, () => { ShowAllinvoices = true; }));
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(33, DictionaryExtension.GetValueOrDefault(langDictionary, "All Invoices"));
            }));
            builder.CloseComponent();
        }

        private void BuildBottomLeft(RenderTreeBuilder builder)
        {
            builder.OpenElement(35, "h3");
            builder.AddAttribute(36, "class", "title");
            builder.AddAttribute(37, "style", "font-weight: normal;");
            builder.AddContent(38, DictionaryExtension.GetValueOrDefault(langDictionary, "The following provides a convenient and efficient way to lookup and print invoices."));
            builder.CloseElement();
        }

        private void BuildBarcodeCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfCard>(40);
            builder.AddComponentParameter(41, "ID", "BarcodeInput");
            builder.AddAttribute(42, "ChildContent", (RenderFragment)BuildCardBody);
            builder.CloseComponent();
        }

        private void BuildCardBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(43);
            builder.AddComponentParameter(44, "Title", langDictionary["Enter Invoice Barcode"]);
            builder.CloseComponent();
            builder.AddMarkupContent(45, "\n                    ");
            builder.OpenComponent<CardContent>(46);
            builder.AddAttribute(47, "ChildContent", (RenderFragment)BuildBarcodeInput);
            builder.CloseComponent();
            builder.AddMarkupContent(56, "\n                    ");
            builder.OpenComponent<CardFooter>(57);
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(footer =>
            {
                footer.OpenComponent<CardFooterContent>(59);
                footer.AddAttribute(60, "ChildContent", (RenderFragment)BuildSearchButton);
                footer.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildBarcodeInput(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfTextBox>(48);
            builder.AddComponentParameter(49, "ID", "Barcode");
            // Caps typed input at the same sixteen characters that IsNumeric16Digits demands.
            builder.AddComponentParameter(50, "maxlength", "16");
            builder.AddComponentParameter(51, "Placeholder", langDictionary["Invoice Barcode"]);
            builder.AddComponentParameter(52, "Value", Barcode);
            // Updates Barcode on every keystroke, so the Enter handler and the button see the
            // current text without waiting for blur.
            builder.AddComponentParameter(53, "OnInput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { Barcode = e.Value.ToString(); }));
            // Routes key presses to Enter, which filters for the Enter keys itself.
            builder.AddComponentParameter(54, "onkeypress", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, Enter));
            builder.AddComponentParameter(55, "ShowClearButton", true);
            builder.CloseComponent();
        }

        private void BuildSearchButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MdButton>(61);
            // Bound to the Task-returning GetA4Invoice, so the framework awaits it and re-renders
            // when it completes. Unlike the Enter path, no manual StateHasChanged is needed here.
            builder.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create(this, GetA4Invoice));
            builder.AddComponentParameter(63, "Color", MdButton.Colors.Green);
            builder.AddComponentParameter(64, "IconClass", "fa-solid fa-search");
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(content =>
            {
                // Swaps the label for a spinner while IsLoading is true.
                if (IsLoading)
                {
                    content.OpenComponent<LoadingSpinner>(66);
                    content.CloseComponent();
                }
                else
                {
                    content.AddContent(67, langDictionary["Retreive"]);
                }
            }));
            builder.CloseComponent();
        }

        private void BuildPrintDialogTemplates(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogTemplates>(82);
            builder.AddAttribute(83, "Header", (RenderFragment)(header =>
            {
                // The header is a fixed English string, not taken from langDictionary.
                header.AddContent(84, " Print Invoice ");
            }));
            builder.AddAttribute(85, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<ViewPdfBase64>(86);
                content.AddComponentParameter(87, "Base64", InvoiceBase64);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildAllInvoicesDialogTemplates(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogTemplates>(98);
            builder.AddAttribute(99, "Header", (RenderFragment)(header =>
            {
                header.AddContent(100, DictionaryExtension.GetValueOrDefault(langDictionary, "All Invoices"));
            }));
            builder.AddAttribute(101, "Content", (RenderFragment)(content =>
            {
                // The all-invoices report component is rendered without parameters each time the
                // dialog content is drawn.
                content.OpenComponent<Reports.AllInvoices>(102);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
