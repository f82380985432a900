/*
 * Numbers seven sticker fields from 1 to 7, each stored in a single byte.
 */
namespace GaldaTra.Common.ViewModels.BarcodePrinting;

public enum BarcodeStickerFieldEnum : byte
{
    BusinessName = 1,
    ProductName = 2,
    Sku = 3,
    Barcode = 4,
    ProductPrice = 5,
    Suppliercode = 6,
    Date = 7,
}
