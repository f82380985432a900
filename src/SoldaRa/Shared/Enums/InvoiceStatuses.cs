/*
 * Turns an invoice status byte into a display name: the English enum member name, or a fixed
 * Arabic text. Both give empty for an unknown id.
 */
namespace SoldaRa.Shared.Enums;

/// <summary>
/// Display names of the POS invoice statuses (InvoiceStatusesEnum).
/// </summary>
public static class InvoiceStatuses
{
    /// <summary>
    /// The byte is passed as it is because Enum.IsDefined requires the value's type to match the
    /// enum's byte base type. For example, 3 gives "Hold" and 9 gives empty.
    /// </summary>
    public static string GetStatusName(byte statusId)
        => Enum.IsDefined(typeof(InvoiceStatusesEnum), statusId) ? ((InvoiceStatusesEnum)statusId).ToString() : string.Empty;

    /// <summary>
    /// Arabic names cover ids 1 to 6, and any other id gives empty.
    /// </summary>
    public static string GetStatusNameAr(byte statusId) => statusId switch
    {
        (byte)InvoiceStatusesEnum.Pending => "معلقة",
        (byte)InvoiceStatusesEnum.Paid => "مدفوعة",
        (byte)InvoiceStatusesEnum.Hold => "محجوزة",
        (byte)InvoiceStatusesEnum.Canceled => "ملغاة",
        (byte)InvoiceStatusesEnum.Replacement => "استبدال",
        (byte)InvoiceStatusesEnum.ProForma => "فاتورة مبدئية",
        _ => string.Empty
    };
}
