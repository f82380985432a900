/*
 * Renders an img whose source is checked once during initialization. An empty ImageUrl, a
 * non-success HTTP status or an HttpRequestException replaces the source with a placeholder image,
 * whose path IsEnglish selects.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http;

namespace GaldaTra.Common.Components
{
    public class ImageViewer : ComponentBase
    {
        [Parameter]
        public bool IsEnglish { get; set; } = true;

        [Parameter]
        public string ImageUrl { get; set; } = string.Empty;

        [Parameter]
        public string Height { get; set; } = string.Empty;

        [Inject]
        private HttpClient HttpClient { get; set; }

        /// <summary>
        /// Inline style built from Height, so "200px" gives "height:200px;".
        /// </summary>
        public string SetHeight => $"height:{Height};";

        public string DefaultUrl
        {
            get { return IsEnglish ? "/Images/NoImageFound.png" : "/Images/NoImageFound-AR.png"; }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "img");
            builder.AddAttribute(1, "src", ImageUrl);
            builder.AddAttribute(2, "style", SetHeight);
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            ImageUrl = await ImageExistsAsync(ImageUrl);
        }

        private async Task<string> ImageExistsAsync(string url)
        {
            try
            {
                if (string.IsNullOrEmpty(url)) return DefaultUrl;
                // Only the status code of this GET is used. Exceptions other than
                // HttpRequestException propagate to OnInitializedAsync.
                var response = await HttpClient.GetAsync(url);
                return response.IsSuccessStatusCode == true ? url : DefaultUrl;
            }
            catch (HttpRequestException)
            {
                return DefaultUrl;
            }
        }
    }
}
