/*
 * Request payload whose validation attributes mark user id, contact number and role as required;
 * SpecialRequest is optional.
 */
using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.ViewModels.RequestViewModel
{
    public class ApprovRequestDto
    {
        [Required]
        public int  userId { get; set; }
        [Required]
        public string? ContactNo { get; set; }
        [Required]
        public int? RoleId { get; set; }

        public string? SpecialRequest { get; set; }
    }
}
