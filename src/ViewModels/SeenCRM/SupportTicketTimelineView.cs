/*
 * Timeline entries for a support ticket. SupportTicketTimelineView holds status data plus optional
 * assignment, priority and comment records. SupportTicketView.CommentsTimeLine keeps only the
 * entries whose CommentRecord is set. SupportTicketTimelineV2 is a flatter form that carries a
 * text note in place of nested records.
 */
using System;

namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class SupportTicketTimelineView
    {
        public int Id { get; set; }
        public int SupportTicketid { get; set; }
        public byte TimelineStatusId { get; set; }
        public string TimelineStatusName { get; set; } = string.Empty;

        public string TimelineStatusForeignName { get; set; } = string.Empty;
        public DateTime? CreationDate { get; set; }

        public  AssignmentRecordView? AssignmentRecord { get; set; }

        public PriorityRecordView? PriorityRecord { get; set; }

        public SupportTicketCommentView? CommentRecord { get; set; }
    }

    public class SupportTicketTimelineV2
    {
        public int Id { get; set; }
        public byte TimelineStatusId { get; set; }

        public string TimelineStatusName { get; set; } = string.Empty;

        public string TimelineStatusForeignName { get; set; } = string.Empty;
        public DateTime? CreationDate { get; set; }

        public string Note { get;  set; } = string.Empty;
    }
}
