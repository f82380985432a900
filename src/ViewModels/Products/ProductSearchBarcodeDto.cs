namespace GaldaTra.Common.ViewModels.Products;

public class ProductSearchBarcodeDto
{
    public string Barcode { get; set; } = string.Empty;
    public DateTime? ExpiryDate { get; set; }
    public double AvailableQty { get; set; }
}
