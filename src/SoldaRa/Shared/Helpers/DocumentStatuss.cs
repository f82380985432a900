namespace SoldaRa.Shared.Helpers;

/// <summary>
/// Status ids of an inventory document after it leaves draft (1): posting sets Approved (8);
/// making the invoice of a posted delivery note or goods received note sets Finalized or Invoiced.
/// </summary>
public static class DocumentStatuss
{
    public const byte Approved = (byte)DocStatuses.CollectionApproved;
    public const byte Finalized = 9;
    public const byte Invoiced = 10;
}

/// <summary>
/// The statuses of a posted inventory document.
/// </summary>
public static class InventoryDocumentStatuses
{
    public static readonly List<byte> PostedStatusIds = new() { DocumentStatuss.Approved, DocumentStatuss.Finalized, DocumentStatuss.Invoiced };
}
