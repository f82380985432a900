namespace SoldaRa.PointOfSale.ViewModels;

/// <summary>
/// Status of a cashier's place in a shift as the billing layout checks it: 2 is a started (open)
/// session, as OfflineShiftUserStatusViewList.Active.
/// </summary>
public enum ShiftStatus : byte
{
    Open = 2,
}
