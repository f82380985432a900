/*
 * Minimal user listing: an id and a name that defaults to empty.
 */
namespace GaldaTra.Common.ViewModels.SeenCRM
{
    public class CompanyUserListView
    {

        public int UserId { get; set; }

        public string UserName { get; set; } = string.Empty;

    }
}
