/*
 * Shows a ticket attachment image that opens a modal dialog holding the same image at a larger
 * size. On initialisation the relative link parameter is prefixed with the injected HttpClient's
 * base address, and that combined URL feeds both the thumbnail and the dialog image.
 * ShowEnlargedImage is the single flag behind the dialog. A thumbnail click sets it, and the
 * dialog's VisibleChanged callback and the footer OK button clear it. IsRender gates all output,
 * so nothing is drawn until initialisation has run.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using System.Net.Http;
using System.Net.Http.Headers;
using GaldaTra.Common.Helper;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.HelpandSupport
{
    public class TicketImage : ComponentBase
    {
        [Inject] public LanguageHelper _languageHelper { get; set; }
        /// <summary>
        /// Starts as a path relative to the API base. OnInitialized overwrites it with the absolute
        /// URL.
        /// </summary>
        [Parameter] public string link { get; set; } = string.Empty;
        /// <summary>
        /// Chooses the thumbnail layout: a 130px-high padded wrapper when true, or a bare image
        /// with side margins when false.
        /// </summary>
        [Parameter] public bool IsConversation { get; set; } = true;
        [Inject] public HttpClientHelper httpClientHelper { get; set; }
        [Inject] public HttpClient httpClient { get; set; }
        /// <summary>
        /// Always reads the base address of the injected client. The setter discards anything
        /// assigned.
        /// </summary>
        public string ApiAddress { get { return httpClient.BaseAddress.AbsoluteUri; } set { } }
        public string ImageUrl { get; set; } = string.Empty;
        public bool ShowEnlargedImage { get; set; } = false;
        public string ImageBase64 { get; set; } = string.Empty;
        /// <summary>
        /// Gates the whole render tree. ImgBase64String sets it to false on a failed fetch, which
        /// hides both the thumbnail and the dialog.
        /// </summary>
        public bool IsRender { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any builder call renders nothing, not even the dialog.
            if (!IsRender)
            {
                return;
            }

            if (IsConversation)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "style", "height: 130px; padding: 8px 0;");
                builder.OpenElement(2, "img");
                builder.AddAttribute(3, "src", link);
                builder.AddAttribute(4, "alt", "Attachment");
                builder.AddAttribute(5, "style", "height: 100%; aspect-ratio: auto; cursor: zoom-in;");
                // The image click only sets the flag. Blazor re-renders after the event handler,
                // and the dialog then receives Visible true.
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Enlargeimage));
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(7, "img");
                builder.AddAttribute(8, "src", link);
                builder.AddAttribute(9, "alt", "Attachment");
                builder.AddAttribute(10, "style", "height: 100%; aspect-ratio: auto; margin: 11px 28px; cursor: zoom-in;");
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Enlargeimage));
                builder.CloseElement();
            }

            builder.OpenComponent<SfDialog>(12);
            builder.AddComponentParameter(13, "ID", "EnlargedImage");
            builder.AddComponentParameter(14, "IsModal", true);
            builder.AddComponentParameter(15, "Width", "80%");
            builder.AddComponentParameter(16, "Height", "80%");
            builder.AddComponentParameter(17, "ShowCloseIcon", true);
            builder.AddComponentParameter(18, "Visible", ShowEnlargedImage);
            // Keeps the flag in step when the dialog closes itself, for example through its close
            // icon. Without this, a later thumbnail click would set a value that is already true
            // and the dialog would not reopen.
            builder.AddComponentParameter(19, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowEnlargedImage = value; }));
            builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(dialogContent =>
            {
                dialogContent.OpenComponent<DialogTemplates>(21);
                dialogContent.AddComponentParameter(22, "Header", (RenderFragment)(header =>
                {
                    // Header text switches to its right-to-left wording when the language helper
                    // reports RTL.
                    header.AddContent(23, _languageHelper.IsRTL ? "مرفق تذكرة" : "Ticket Attachment");
                }));
                dialogContent.AddComponentParameter(24, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(25, "div");
                    content.AddAttribute(26, "style", "height: 100%; display: flex; justify-content: center;");
                    content.OpenElement(27, "img");
                    content.AddAttribute(28, "src", link);
                    content.AddAttribute(29, "alt", "Attachment");
                    content.AddAttribute(30, "style", "height: 100%; aspect-ratio: auto;");
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialogContent.AddComponentParameter(31, "FooterTemplate", (RenderFragment)(footer =>
                {
                    footer.OpenElement(32, "div");
                    footer.AddAttribute(33, "class", "d-flex gap-3");
                    footer.AddAttribute(34, "style", "flex-direction: row-reverse;");
                    footer.OpenComponent<MdButton>(35);
                    // Closes the dialog by clearing the same flag the thumbnail click sets.
                    footer.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, () => { ShowEnlargedImage = false; }));
                    footer.AddComponentParameter(37, "IconClass", "fa-solid fa-times");
                    footer.AddComponentParameter(38, "ChildContent", (RenderFragment)(buttonContent =>
                    {
                        buttonContent.AddContent(39, _languageHelper.IsRTL ? "حسنا" : "OK");
                    }));
                    footer.CloseComponent();
                    footer.CloseElement();
                }));
                dialogContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // No separator is inserted. With base address B and link P, the result is exactly B
            // followed by P, so one of them must supply the slash.
            link = ApiAddress + link;
            IsRender = true;
        }
        /// <summary>
        /// Fetches the combined link as a string with its own new HttpClient, not the injected one,
        /// and stores the body in ImageBase64. Any exception sets IsRender to false instead of
        /// propagating.
        /// </summary>
        public async Task ImgBase64String()
        {
            using (var httpClient = new HttpClient())
            {
                try
                {
                    var response = await httpClient.GetStringAsync(link);
                    ImageBase64 = response;
                    IsRender = true;
                }
                catch (Exception)
                {
                    IsRender = false;
                }
            }
        }

        /// <summary>
        /// Opens the enlarged-image dialog on the next render.
        /// </summary>
        public void Enlargeimage()
        {
            ShowEnlargedImage = true;
        }
    }
}
