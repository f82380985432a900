namespace SoldaRa.Application.Shared.Custom_Exceptions;

/// <summary>
/// A document line that fails a check; the message says which, for the user.
/// </summary>
public class InventoryDetailException(string message, string itemCode = "") : Exception(message)
{
    public string ItemCode { get; } = itemCode;
}
