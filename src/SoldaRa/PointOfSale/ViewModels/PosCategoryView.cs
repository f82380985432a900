namespace SoldaRa.PointOfSale.ViewModels;

public class PosCategoryView
{
    public int Id { get; set; }
    public int ParentId { get; set; }
}
