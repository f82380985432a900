namespace SoldaRa.Shared.Helpers;

/// <summary>
/// Where a new document line takes its unit price from (the header's PriceRetrieveMethodId).
/// </summary>
public static class PriceRetrieveMethodsList
{
    public const byte CompanyAverageCostPrice = 1;
    public const byte LandingPurchase = 2;
    public const byte SupplierPrice = 3;
    public const byte SalePrice = 4;
    public const byte RetailPrice = 5;
}
