/*
 * POS invoice status ids 1 to 6, stored in a byte and named by InvoiceStatuses.
 */
namespace SoldaRa.Shared.Enums;

public enum InvoiceStatusesEnum : byte
{
    Pending = 1,
    Paid = 2,
    Hold = 3,
    Canceled = 4,
    Replacement = 5,
    ProForma = 6,
}
