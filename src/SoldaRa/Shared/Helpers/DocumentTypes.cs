namespace SoldaRa.Shared.Helpers;

/// <summary>
/// The inventory document type ids the transaction screens compare DocumentTypeId with, and the
/// English name of each (a dictionary key for the screens' captions).
/// </summary>
public static class DocumentTypes
{
    public const byte PurchaseOrder = (byte)DocTypes.PurchaseOrder;
    public const byte PurchaseOrderDelivery = 6;
    public const byte GRN = (byte)DocTypes.GRN;
    public const byte Adjustments = (byte)DocTypes.Adjustments;
    public const byte PurchaseReturn = (byte)DocTypes.PurchaseReturn;
    public const byte DeliveryNote = (byte)DocTypes.DeliveryNoteUrl;
    public const byte SaleReturnFromPos = (byte)DocTypes.SaleReturn;

    /// <summary>
    /// The documents that take stock out of a location.
    /// </summary>
    public static readonly List<byte> OutGoingDocTypeIds = new() { DeliveryNote, PurchaseReturn };

    public static string DocumentName(byte documentTypeId) => documentTypeId switch
    {
        GRN => "Goods Received Note",
        Adjustments => "Adjustments",
        PurchaseReturn => "Purchase Return",
        DeliveryNote => "Delivery Note",
        SaleReturnFromPos => "Sale Return",
        _ => string.Empty,
    };

    public static bool CheckDocumentTypeMultiple(byte documentTypeId, List<DocTypes> types)
        => types.Any(t => (byte)t == documentTypeId);
}
