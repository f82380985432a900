namespace SoldaRa.Shared.Helpers;

/// <summary>
/// The unit types of a product unit (UnitOfMeasure.UnitTypeId), as InventoryUtilities converts
/// them: the base unit, a carton or dozen holding the ratio in base units, a package of which the
/// ratio makes one base unit.
/// </summary>
public enum ProductUnitType : byte
{
    BaseUnit = 1,
    CartonOrDozen = 2,
    Package = 3,
}

