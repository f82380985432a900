/*
 * Font bytes with an id and name; the POS store keys them by FontId.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosInvoiceFont
{
    public byte[] FontData { get; set; }
    public int FontId { get; set; }
    public string FontName { get; set; } = string.Empty;
}
