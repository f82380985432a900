/*
 * Comment tied to a timeline entry through SupportTicketTimelineId; agent fields and Attachments
 * are nullable.
 */
using System.Collections.Generic;

namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class SupportTicketCommentView
    {
        public int Id { get; set; }
        public string? Title { get; set; }
        public string Description { get; set; } = string.Empty;
        public bool? CommentByAgent { get; set; }
        public int? AgentId { get; set; }

        public string AgentName { get; set; } = string.Empty;

        public int SupportTicketTimelineId { get; set; }
        public bool HasAttachment { get; set; }
        /// <summary>
        /// SupportTicketView.CommentsTimeLine copies this list only when it has items and ignores
        /// HasAttachment.
        /// </summary>
        public List<AttachmentView>? Attachments { get; set; }
    }
}
