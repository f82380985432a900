/*
 * Full support ticket: requester, company, category, type and priority ids with their names,
 * escalation state, timeline, attachments, agent info and rating. CommentsTimeLine is recomputed
 * from TimeLine on every read, so it follows later changes to TimeLine, but edits made to the
 * returned list are lost. Defaults set escalation level 1 and category id 2.
 */
using System.Collections.Generic;
using System.Linq;

namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class SupportTicketView
    {

        public int Id { get; set; }
        public string? ReferenceId { get; set; }
        public int Userid { get; set; }

        public string UserName { get; set; } = string.Empty;

        public string UserEmail { get; set; } = string.Empty;

        public byte CompanyId { get; set; }
        public string? CompanyName { get; set; }

        public string TenantName { get; set; } = string.Empty;


        public string? Subject { get; set; }
        public string? Description { get; set; }

        public int EsculationLevel { get; set; } = 1;
        public string? BrowserName { get; set; }
        public string? OsName { get; set; }

        public byte SupportCategoryId { get; set; } = 2;
        public string SupportCategoryName { get; set; } = string.Empty;

        public string SupportCategoryForeignName { get; set; } = string.Empty;
        public bool IsClosedByAgent { get; set; }
        public bool IsEsculated { get; set; }
        public byte SupportTypeId { get; set; } 

        public string SupportTypeName { get; set; } = string.Empty  ; 

        public string SupportTypeForeignName { get; set; } = string.Empty;

        public byte SupportpriorityId { get; set; }

        public string SupportpriorityName { get; set; } = string.Empty ;

        public string SupportpriorityForeignName { get; set; } = string.Empty;
        public int AgentId { get; set; }
        public List<SupportTicketTimelineView> TimeLine { get; set; } = new List<SupportTicketTimelineView>();

        /// <summary>
        /// Maps each timeline entry to a comment view, then drops entries without a CommentRecord.
        /// For example, three entries where only the second has a comment yield a one-item list.
        /// Attachments is taken only when the comment's list has items, so an empty list becomes
        /// null. CommentRecord is the same object, so edits through it reach TimeLine.
        /// </summary>
        public List<SupportTicketTimelineCommentView> CommentsTimeLine
           => TimeLine.Select(v => new SupportTicketTimelineCommentView
           {
               Id = v.Id,
               SupportTicketid = v.SupportTicketid,
               TimelineStatusId = v.TimelineStatusId,
               TimelineStatusName = v.TimelineStatusName,
               TimelineStatusForeignName = v.TimelineStatusForeignName,
               CreationDate = v.CreationDate,
               CommentRecord = v.CommentRecord,
               Attachments = (v.CommentRecord?.Attachments?.Any() ?? false) ? v.CommentRecord.Attachments : null

           })
           .Where(v => v.CommentRecord is not null).ToList();

        public List<AttachmentView> Attachments { get; set; } = new List<AttachmentView>();

        /// <summary>
        /// No initializer, so null until assigned; AgentsRating below behaves the same.
        /// </summary>
        public SupportAgentView AgentInfo { get; set; }

        public SupportAgentRatingView AgentsRating { get; set; }


    }
}
