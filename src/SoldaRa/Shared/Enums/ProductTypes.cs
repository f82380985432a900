namespace SoldaRa.Shared.Enums;

/// <summary>
/// Product type ids as the server sends them in ProductTypeId.
/// </summary>
public static class ProductTypes
{
    public const byte Product = 1;
    public const byte Service = 2;

    public static string GetProductTypeName(int productTypeId) => productTypeId switch
    {
        Product => "Product",
        Service => "Service",
        _ => string.Empty
    };
}
