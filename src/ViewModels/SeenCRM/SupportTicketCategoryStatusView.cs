/*
 * Lookup entry for a support category: byte id with primary and foreign names, both defaulting to
 * empty.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public  class SupportTicketCategoryStatusView
    {

        public byte  Id { get; set; }
        public string SupportCategoryName { get; set; } = string.Empty;
        public string ForeignSupportCategoryName { get; set; } = string.Empty;
    }
}
