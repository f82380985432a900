namespace SoldaRa.PointOfSale.ViewModels;

public class PosCustomerView
{
    public int Id { get; set; }
    public List<PosCustomerPtsView> PosCustomersPts { get; set; } = new();
    public string Name { get; set; } = string.Empty;
    public string Contact { get; set; } = string.Empty;
    public string Barcode { get; set; } = string.Empty;
}
