using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using System.Net.Http.Json;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using static System.Net.Mime.MediaTypeNames;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class ProductGridImage
    {
        [Inject] public HttpClient HttpClient { get; set; }
        [Inject] public PosProductService PosProductService { get; set; }
        [Inject] public DictionaryService DictionaryService { get; set; }
        [Inject] public SQlitePopulatorHelper SqlitePopulatorHelper { get; set; }


        [Parameter] public int ProductId { get; set; }
        [Parameter] public string Barcode { get; set; } = string.Empty;
        [Parameter] public string ImageSRC { get; set; } = string.Empty;
        [Parameter] public bool HasImage { get; set; }
        [Parameter] public string ProductName { get; set; } = string.Empty;
        [Parameter] public bool IsProductGrid { get; set; } = true;

        private bool isBase64Checked;  // Tracks if Base64 has already been checked
        [Parameter] public bool ShowImage { get; set; } = false;  // Tracks if the image should be displayed

        private string NoImageAvailable => DictionaryService.IsEnglish ? "/Images/NoImageFound.png" : "/Images/NoImageFound-AR.png";

        // Helper property: Determines the image to display
        private string ImageToDisplay
        {
            get
            {
                if (!ShowImage) return string.Empty;

                return string.IsNullOrEmpty(ImageSRC) ? NoImageAvailable : ImageSRC;
            }
        }

        // Lifecycle event: Handles parameter changes
        protected override async Task OnParametersSetAsync()
        {
            // Immediately hide the existing image and prepare for new fetch
            ShowImage = false;

            if (!HasImage)
            {
                ResetImageProperties();
                return;
            }

            // If Base64 is already valid and has been checked, no need to fetch again
            if (isBase64Checked && IsValidBase64(ImageSRC))
            {
                ShowImage = true;
                return;
            }

            // Only fetch if the image is not already a valid Base64 string
            if (!string.IsNullOrEmpty(ImageSRC) && !IsBase64String(ImageSRC) && !IsValidBase64(ImageSRC))
            {
                await FetchAndStoreBase64Image();
            }

            // Mark Base64 check as done to prevent redundant fetches
            isBase64Checked = true;
            ShowImage = true;
            StateHasChanged();
        }

        // Fetches the Base64 image from the server
        private async Task FetchAndStoreBase64Image()
        {
            try
            {
                // An image is saved to local storage and swapped in only when the reply is a data
                // URI that decodes, so a bad reply falls back to the placeholder image.
                var result = await PosProductService.GetBase64Image(ImageSRC);
                var base64Image = result?.Base64 ?? string.Empty;

                if (IsValidBase64(base64Image))
                {
                    await SqlitePopulatorHelper.SaveProductBase64Image(ProductId, Barcode, base64Image);
                    ImageSRC = base64Image;
                }
                else
                {
                    ResetImageProperties();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error fetching image: {ex.Message}");
            }

            ShowImage = true; // Show the image regardless of success
        }

        // Resets the image properties to their default state
        private void ResetImageProperties()
        {
            ImageSRC = string.Empty;
            ShowImage = true;
            isBase64Checked = true; // Mark as checked to prevent re-fetch
        }

        // Checks if a string is a Base64-encoded string
        private bool IsBase64String(string base64)
        {
            if (string.IsNullOrWhiteSpace(base64)) return false;

            // The buffer is sized to the string length, which is always enough, since decoding
            // gives at most 3 bytes for every 4 characters.
            Span<byte> buffer = new Span<byte>(new byte[base64.Length]);
            return Convert.TryFromBase64String(base64, buffer, out _);
        }

        /// <summary>
        /// Accepts only a data URI: the text after "base64," must be non-blank, a multiple of 4
        /// long, and decode. For example, "data:image/png;base64,QUJD" passes; "QUJD" alone fails.
        /// </summary>
        public bool IsValidBase64(string? base64String)
        {
            if (string.IsNullOrWhiteSpace(base64String)) return false;

            int index = base64String.IndexOf("base64,");

            if (index != -1)
            {
                base64String = base64String.Substring(index + "base64,".Length);
                if (string.IsNullOrEmpty(base64String) || string.IsNullOrWhiteSpace(base64String)) return false;
                if (base64String.Length % 4 != 0) return false;

                try
                {
                    var data = Convert.FromBase64String(base64String);
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
    }

}
