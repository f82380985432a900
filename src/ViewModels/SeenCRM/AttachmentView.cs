/*
 * Attachment on a ticket; CommentId is null when it belongs to no comment.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class AttachmentView
    {
        public int Id { get; set; }

        public int SupportTicketId { get; set; }

        public int? CommentId { get; set; }

        public string? AttachmentPath { get; set; }





    }
}
