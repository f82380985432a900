/*
 * Request to create a user with login details, role, company and a list of location ids. Required
 * and email-check messages come from CustomResources entries.
 */
using System.ComponentModel.DataAnnotations;
using GaldaTra.Common.Resources;

namespace GaldaTra.Common.ViewModels.RequestViewModel
{
    public class CreateUserRequestViewModel
    {
        [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
        public string UserName { get; set; }
        [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
        public string Password { get; set; }
        [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
        [EmailAddress(ErrorMessageResourceName = "EmailValidation", ErrorMessageResourceType = typeof(CustomResources))]
        [Display(Name = "Email")]
        public string Email { get; set; }
        /// <summary>
        /// Nullable so that Required can fail when no value is sent; on a non-nullable int the
        /// value could never be null and Required would always pass.
        /// </summary>
        [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
        public int? RoleId { get; set; }
        [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
        public byte? CompanyId { get; set; }
        public bool IsPosUser { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is never null unless it is set to null.
        /// </summary>
        public List<short> Locations { get; set; } = new List<short>();
    }
}
