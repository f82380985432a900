namespace SoldaRa.PointOfSale.ViewModels;

public class InventoryProductsPolicyView
{
}
