/*
 * Associates a user id with a connection string that may be null.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class CrmAgentSessionView
    {
        public int UserId { get; set; }

        public string? ConnectionString { get; set; }
    }
}
