namespace SoldaRa.PointOfSale.ViewModels;

public class InventoryProductsPolicyView
{
    public int Id { get; set; }
}
