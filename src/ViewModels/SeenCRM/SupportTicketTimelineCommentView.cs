/*
 * Comment-only projection of a timeline entry, built by SupportTicketView.CommentsTimeLine. In
 * that list CommentRecord is never null, and Attachments is null unless the comment has at least
 * one attachment.
 */
using System;
using System.Collections.Generic;

namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class SupportTicketTimelineCommentView
    {
        public int Id { get; set; }
        public int SupportTicketid { get; set; }
        public byte TimelineStatusId { get; set; }
        public string TimelineStatusName { get; set; } = string.Empty;

        public string TimelineStatusForeignName { get; set; } = string.Empty;
        public DateTime? CreationDate { get; set; }

        public SupportTicketCommentView? CommentRecord { get; set; }

        public List<AttachmentView>? Attachments { get; set; }


    }
}
