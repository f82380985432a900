/*
 * Byte-backed transaction status whose only defined value is Invoice, 1.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public enum CustomerTransactionStatus : byte
{
    Invoice = 1,
}
