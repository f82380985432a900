/*
 * Byte-sized status ids for a POS shift user: 1 Offline, 2 OfflineReconsilationRequired.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public enum PosShiftUserStatusEnum : byte
{
    Offline = 1,
    OfflineReconsilationRequired = 2,
}
