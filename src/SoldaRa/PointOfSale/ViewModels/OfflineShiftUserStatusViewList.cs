namespace SoldaRa.PointOfSale.ViewModels;

public enum OfflineShiftUserStatusViewList : byte
{
    Active = 1,
    Pending = 2,
}
