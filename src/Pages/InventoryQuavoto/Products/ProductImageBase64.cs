/*
 * Pairs an image path with its Base64 content; both default to empty.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products
{
    public class ProductImageBase64
    {
        public string ImagePath { get; set; } = string.Empty;
        public string Base64 { get; set; } = string.Empty;
    }
}
