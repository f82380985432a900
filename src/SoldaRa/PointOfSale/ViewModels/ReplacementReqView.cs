/*
 * A replacement request that carries a barcode and an id.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class ReplacementReqView
{
    public string Barcode { get; set; } = string.Empty;
    public int Id { get; set; }
}
