/*
 * Holds one product image as a path, optional base64 data and a type id.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;
public class ProductImagesDto
{
    public int Id { get; set; }
    public string ImagePath { get; set; } = string.Empty;
    public string? ImageBase64 { get; set; }
    public byte ImageTypeId { get; set; }

}
