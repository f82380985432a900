namespace GaldaTra.Common.ViewModels.SeenCRM
{
    /// <summary>
    /// A priority lookup row with local and foreign names.
    /// </summary>
    public class SupportTicketPriorityStatusView
    {
        public byte Id { get; set; }

        public string PriorityName { get; set; } = string.Empty;

        public string ForeignPriorityName { get; set; } = string.Empty;
    }
}
