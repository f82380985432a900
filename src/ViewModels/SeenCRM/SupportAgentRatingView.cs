/*
 * Agent rating on a ticket, scored out of TotalPossibleRating (default 5); RatingGiven stays null
 * until set.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class SupportAgentRatingView
    {
        public int Id { get; set; }
        public int SupportTicketId { get; set; }
        public int Agentid { get; set; }
        public string AgentName { get; set; } = string.Empty;
        public int TotalPossibleRating { get; set; } = 5 ;
        public int? RatingGiven { get; set; }
        public string? Feedback { get; set; }

        /// <summary>
        /// Shallow copy; every member is a value or a string, so the copy can be edited
        /// independently.
        /// </summary>
        public SupportAgentRatingView Clone() => (SupportAgentRatingView)MemberwiseClone();
    }
}
