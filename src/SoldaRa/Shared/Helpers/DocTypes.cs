namespace SoldaRa.Shared.Helpers;

/// <summary>
/// Document type ids as the server sends them in DocumentTypeId (GRN 3, adjustment 14, purchase
/// return 19, delivery note 27, sale return 30, as the transaction routes use them). The types of
/// the other modules only need ids that differ from these.
/// </summary>
public enum DocTypes : byte
{
    PurchaseOrder = 2,
    GRN = 3,
    SalesOrder = 5,
    Adjustments = 14,
    PurchaseReturn = 19,
    DeliveryNoteUrl = 27,
    SaleReturn = 30,
    QuotationRequest = 50,
    Quotation = 51,
    WorkOrder = 52,
    GateRequisition = 53,
    ProductionOrder = 54,
    Request = 55,
    ARInvoice = 56,
    ARCreditNotes = 57,
    ARDebitNotes = 58,
    PackingList = 59,
}
