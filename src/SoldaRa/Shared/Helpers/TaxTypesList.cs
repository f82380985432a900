namespace SoldaRa.Shared.Helpers;

/// <summary>
/// The tax types of a document header (TaxType), as ServiceTaxTypes numbers them.
/// </summary>
public static class TaxTypesList
{
    public const byte Inclusive = 1;
    public const byte Exclusive = 2;
    public const byte Exempt = 3;
}
