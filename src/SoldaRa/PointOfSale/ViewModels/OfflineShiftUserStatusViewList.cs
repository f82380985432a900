/*
 * Byte-backed shift user status: Pending is 1, Active is 2.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public enum OfflineShiftUserStatusViewList : byte
{
    Pending = 1,
    Active = 2,
}
