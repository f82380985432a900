namespace GaldaTra.Common.Pages.Transactions;

/// <summary>
/// The document type ids of the inventory transaction screens (DocumentTypeId of their headers).
/// </summary>
public enum InventoryTransactionHeaderId : byte
{
    GoodsReceivedNote = 3,
    Adjustments = 14,
    PurchaseReturn = 19,
    DeliveryNote = 27,
    SaleReturn = 30,
    POSInventoryInvoice = 44,
}

public static class InventoryTransactionHeaderIdExtensions
{
    public static byte GetByteValue(this InventoryTransactionHeaderId id) => (byte)id;
}
