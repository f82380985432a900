namespace SoldaRa.Shared.Enums;

/// <summary>
/// Unit types as the adjustment screen converts a base quantity into them (numbered as
/// SoldaRa.Shared.Helpers.ProductUnitType, so both conversions agree).
/// </summary>
public enum UOMTypes : byte
{
    BASE = 1,
    SMALLER = 2,
    BIGGER = 3,
}
