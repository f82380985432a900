/*
 * Timeline entry recording an agent's change of ticket priority, holding the previous and new
 * priority ids; CreationDate may be null.
 */
using System;

namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class PriorityRecordView
    {
        public int Id { get; set; }
        public int AgentId { get; set; }
        public string AgentName { get; set; } = string.Empty;
        public int SupportTicketTimelineId { get; set; }

        public byte OldPriorityId { get; set; }

        public byte NewPriorityId { get; set; }
        public int SupportTicketid { get; set; }
        public byte TimelineStatusId { get; set; }

        public DateTime? CreationDate { get; set; }

 
    }
}
