/*
 * Four independent ticket counters for a dashboard, each starting at zero.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class CrmDashBoardCountView
    {
        public int TotalLevelTicket { get; set; }
        public int OpenTickets { get; set; }
        public int PendingTickets { get; set; }
        public int ClosedTickets { get; set; }
    }
}
