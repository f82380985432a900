/*
 * Shows a barcode text box inside a tooltip and checks what the user types. Each edit updates
 * Barcode and is passed to the parent through BarcodeChanged. When no parent listens, the
 * component runs IsDuplicateBarcode itself. That method asks ProductsService about codes longer
 * than four characters, then checks the allowed characters, and flashes a localized tooltip
 * message whenever it reports a problem.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Web = System.Web;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Shared;

namespace GaldaTra.Common.Components.ProductComponents
{

    [Route("/BarcodeValidationComponent")]
    public class BarcodeValidationComponent : ComponentBase
    {
        #region Parameters

        [Parameter]
        public string Barcode { get; set; } = string.Empty;
        #endregion

        #region Using

        [CascadingParameter]
        public GaldaTra.Common.Shared.Error Error { get; set; } = new();

        [Parameter]
        public EventCallback<string> BarcodeChanged { get; set; }

        [Inject]
        public LanguageHelper _languageHelper { get; set; } = new();

        [Inject]
        public ProductsService ProductsService { get; set; }

        #endregion

        #region Variables

        /// <summary>
        /// Replaced by the rendered tooltip through the reference capture in BuildRenderTree, so
        /// OpenAsync and CloseAsync act on the on-screen instance.
        /// </summary>
        public SfTooltip BarcodeTooltip { get; set; } = new();
        public string TooltipContent { get; set; } = string.Empty;
        public string BarcodePlaceholder { get; set; } = string.Empty;
        #endregion

        #region Layout

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width:100%;");

            builder.OpenComponent<SfTooltip>(2);
            // Must match the id given to the wrapper div below; renaming one without the other
            // detaches the tooltip from the box.
            builder.AddComponentParameter(3, "Target", "#barcodediv");
            builder.AddComponentParameter(4, "CloseDelay", 2500d);
            // With Custom, the tooltip never opens on hover or focus, only through the OpenAsync
            // calls in this class.
            builder.AddComponentParameter(5, "OpensOn", "Custom");
            builder.AddComponentParameter(6, "Content", TooltipContent);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(8, "div");
                content.AddAttribute(9, "id", "barcodediv");
                content.AddAttribute(10, "style", "width:100%;");

                content.OpenComponent<SfTextBox>(11);
                content.AddComponentParameter(12, "Value", Barcode);
                content.AddComponentParameter(13, "Placeholder", BarcodePlaceholder);
                // The box shows Barcode one-way; each edit comes back through BarcodeChange, which
                // sets Barcode itself.
                content.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, BarcodeChange));
                content.CloseComponent();

                content.CloseElement();
            }));
            builder.AddComponentReferenceCapture(15, reference => BarcodeTooltip = (SfTooltip)reference);
            builder.CloseComponent();

            builder.CloseElement();
        }
        #endregion

        #region Events & Methods

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Any LangCode other than "ar" (case-insensitive) gets the English text; the
                // placeholder is chosen the same way.
                TooltipContent = _languageHelper.LangCode.ToLower() == "ar" ? "الباركود مستخدم لصنف آخر" : "Barcode Already Exists";

                BarcodePlaceholder = _languageHelper.LangCode.ToLower() == "ar" ? "سينشأ الباركود المحتوي على اقل من 4 أرقام تلقائياً" : "Barcodes with less than 4 digits will be auto generated";

            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }
        public async Task BarcodeChange(string args)
        {
            Barcode = args;
            await BarcodeChanged.InvokeAsync(args);
            // Opened on its own route, with no parent to ask, the box checks the code itself.
            if (!BarcodeChanged.HasDelegate) await IsDuplicateBarcode();
        }

        /// <summary>
        /// Returns true when a problem was found (existing code, disallowed characters, or an
        /// exception) and false otherwise. For example, "1234" has length 4, so it skips the
        /// service lookup and only gets the character check, while "ABC12" is looked up first.
        /// </summary>
        public async Task<bool> IsDuplicateBarcode()
        {
            try
            {
                if (Barcode.Length > 4)
                {
                    // A non-null result means a product with this code already exists.
                    var item = await ProductsService.CheckBarcode(Web.HttpUtility.UrlEncode(Barcode));
                    if (item != null)
                    {
                        TooltipContent = _languageHelper.LangCode.ToLower() == "ar" ? "الباركود مستخدم لصنف آخر" : "Barcode Already Exists";
                        // Opening and closing back to back flashes the message, relying on the
                        // 2500 ms CloseDelay set at render to keep it visible.
                        await BarcodeTooltip.OpenAsync();
                        await BarcodeTooltip.CloseAsync();
                        return true;
                    }
                }
                if (!Barcode.englishAndNumbersPattern())
                {
                    TooltipContent = _languageHelper.LangCode.ToLower() == "ar" ? "حروف انجليزية و أرقام فقط" : "English Letters and Numbers Only";
                    await BarcodeTooltip.OpenAsync();
                    await BarcodeTooltip.CloseAsync();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
                // A failed check is reported as a problem, so callers treat the barcode as not
                // accepted.
                return true;
            }
        }

        /// <summary>
        /// Lets callers flash any message in the same tooltip, using the same open-then-close
        /// sequence.
        /// </summary>
        public async Task OpenTooltip(string Msg)
        {
            TooltipContent = Msg;
            await BarcodeTooltip.OpenAsync();
            await BarcodeTooltip.CloseAsync();
        }
        #endregion

    }
}
