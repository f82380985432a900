namespace SoldaRa.Shared.Helpers;

/// <summary>
/// Unit conversions for stock lines. A line's unit is described by its type (1 the base unit, 2 a
/// bigger unit holding PackageUnitRatio base units, 3 a smaller unit of which PackageUnitRatio make
/// one base unit) and its ratio. A missing value or a zero ratio gives null.
/// </summary>
public static class InventoryUtilities
{
    /// <summary>
    /// How many base units one chosen unit holds.
    /// </summary>
    private static double? BaseUnitsPerUnit(byte unitTypeId, decimal unitRatio)
    {
        if (unitTypeId == 1) return 1;
        if (unitRatio == 0) return null;
        return unitTypeId == 3 ? 1 / (double)unitRatio : (double)unitRatio;
    }

    public static double? ConvertQtyFromChoosenUnitToBaseUnit(double? qty, byte unitTypeId, decimal unitRatio)
        => qty * BaseUnitsPerUnit(unitTypeId, unitRatio);

    public static double? ConvertPriceFromChoosenUnitToBaseUnit(double? price, byte unitTypeId, decimal unitRatio)
        => price / BaseUnitsPerUnit(unitTypeId, unitRatio);

    public static double? ConvertPriceFromBaseUnitToChoosenUnit(double? price, byte unitTypeId, decimal unitRatio)
        => price * BaseUnitsPerUnit(unitTypeId, unitRatio);

    public static double? ConvertPriceFromChoosenUnitToOtherChosenUnit(double? price, byte unitTypeId, decimal unitRatio, byte prevUnitTypeId, decimal prevUnitRatio)
        => ConvertPriceFromBaseUnitToChoosenUnit(ConvertPriceFromChoosenUnitToBaseUnit(price, prevUnitTypeId, prevUnitRatio), unitTypeId, unitRatio);

    /// <summary>
    /// Expresses a base-unit value in the chosen unit: a price (isPrice) is multiplied, a quantity
    /// divided, by the base units one chosen unit holds.
    /// </summary>
    public static double? ConvertUnit(bool isPrice, double? value, byte unitTypeId, decimal unitRatio)
        => isPrice ? value * BaseUnitsPerUnit(unitTypeId, unitRatio) : value / BaseUnitsPerUnit(unitTypeId, unitRatio);
}
