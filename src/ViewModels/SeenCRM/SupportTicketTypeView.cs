/*
 * Lookup entry for a ticket type: byte id with primary and foreign names.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class SupportTicketTypeView
    {
        public byte Id { get; set; }
        public string TicketTypeName { get; set; } = string.Empty;

        public string ForeignTicketTypeName { get; set; } = string.Empty;

    }
}
