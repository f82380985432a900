namespace GaldaTra.Common.ViewModels.Products.Pricing;

public class PriceGroups
{
    public int Id { get; set; }
    public string PriceGroupName { get; set; } = string.Empty;
}
