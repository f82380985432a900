namespace SoldaRa.Application.Shared.Custom_Exceptions;

/// <summary>
/// A document line that fails a check on one of its fields; the message names that field.
/// </summary>
public class InventoryDetailException(string fieldName, string propertyName)
    : Exception($"{fieldName} is not valid ({propertyName})")
{
}
