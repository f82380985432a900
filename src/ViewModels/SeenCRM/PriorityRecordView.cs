using System;

namespace GaldaTra.Common.ViewModels.SeenCRM
{
    /// <summary>
    /// Records a priority change made by an agent, keeping both the old and the new priority Id.
    /// </summary>
    public class PriorityRecordView
    {
        public byte Id { get; set; }
        public int AgentId { get; set; }
        public string AgentName { get; set; } = string.Empty;
        public byte SupportTicketTimelineId { get; set; }

        public byte OldPriorityId { get; set; }

        public byte NewPriorityId { get; set; }
        public byte SupportTicketid { get; set; }
        public byte TimelineStatusId { get; set; }

        public DateTime? CreationDate { get; set; }

 
    }
}
