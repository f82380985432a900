/*
 * Holds a constant key for an inventory details page parameter.
 */
namespace GaldaTra.Common.ViewModels.Documents;

public static class InventoryDetailsPageParameters
{
    /// <summary>
    /// The value equals the constant's own name.
    /// </summary>
    public const string RetrieveReferenceNumber = nameof(RetrieveReferenceNumber);
}
