namespace SoldaRa.Shared.Enums;

/// <summary>
/// Display names of the POS invoice statuses (InvoiceStatusesEnum).
/// </summary>
public static class InvoiceStatuses
{
    public static string GetStatusName(byte statusId)
        => Enum.IsDefined(typeof(InvoiceStatusesEnum), statusId) ? ((InvoiceStatusesEnum)statusId).ToString() : string.Empty;
}
