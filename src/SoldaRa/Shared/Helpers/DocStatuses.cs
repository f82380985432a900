namespace SoldaRa.Shared.Helpers;

/// <summary>
/// Document status ids as the server sends them in DocumentStatusId: 1 draft, 8 posted (the status
/// Post sets and a return or an invoice reads from), 21 pending.
/// </summary>
public enum DocStatuses : byte
{
    Draft = 1,
    ScrapPreparedBacSheet = 6,
    CollectionApproved = 8,
    MoveToApproved = 17,
    Pending = 21,
}
