namespace GaldaTra.Common.ViewModels.POS;

public class ShiftBillView
{
    public string InvoiceBarcode { get; set; } = string.Empty;
    public byte StatusId { get; set; }
    public List<GroupedInvoicePaymentDto> InvoicePayments { get; set; } = new();
}
