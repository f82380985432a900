namespace SoldaRa.Shared.Enums;

/// <summary>
/// Screen ids whose translation set a screen loads from the screen dictionary.
/// </summary>
public enum ScreenIds
{
    InventoryReport = 3408
}
