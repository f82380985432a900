/*
 * Payment type ids, of which only the credit note (21) is listed here.
 */
namespace SoldaRa.Shared.Enums;

public enum PaymentTypes : byte
{
    CreditNote = 21,
}
