/*
 * Links a user to one company, flags whether it is their main company, and lists that user's
 * location access records, empty by default.
 */
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace SoldaRa.Shared.ViewModels
{
    public class UserCompanyView 
    {
        public int UserId { get; set; }
        public byte CompanyId { get; set; }
        public string CompanyName { get; set; } = string.Empty;
        public bool MainCompany { get; set; }
        public List<UserLocationAccessView> locations { get; set; }=[];
    }
}
