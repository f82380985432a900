/*
 * Timeline entry describing an agent assignment on a support ticket, linked by timeline id and
 * ticket id; CreationDate may be null.
 */
using System;

namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class AssignmentRecordView
    {
        public int Id { get; set; }
        public int AgentId { get; set; }
        public string AgentName { get; set; } = string.Empty;
        public string AgentEmail { get; set; } = string.Empty;
        public bool IsTransferred { get; set; }
        public int SupportTicketTimelineId { get; set; }    
        public int SupportTicketid { get; set; }
        public byte TimelineStatusId { get; set; }

        public DateTime? CreationDate { get; set; }
    }
}
