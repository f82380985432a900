namespace GaldaTra.Common.ViewModels.Products.Pricing;

public class PriceGroups
{
}
