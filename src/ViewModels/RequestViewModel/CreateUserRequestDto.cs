/*
 * Request to create a user with employee, contact and login details. Each required field rejects
 * null, empty or whitespace text, and its error message is read from the CustomResources entry
 * named Required. Email must also pass the EmailAddress check, whose message comes from the
 * EmailValidation entry. RoleId and IsPosUser are optional.
 */
using System.ComponentModel.DataAnnotations;
using GaldaTra.Common.Resources;
namespace GaldaTra.Common.ViewModels.RequestViewModel;

public class CreateUserRequestDto
{
    [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
    public string EmployeeName { get; set; }
    [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
    public string Phone { get; set; }
    [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
    public string UserName { get; set; }
    [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
    public string Password { get; set; }
    [Required(ErrorMessageResourceName = "Required", ErrorMessageResourceType = typeof(CustomResources))]
    [EmailAddress(ErrorMessageResourceName = "EmailValidation", ErrorMessageResourceType = typeof(CustomResources))]
    [Display(Name = "Email")]
    public string Email { get; set; }
    public int? RoleId { get; set; }
    public bool IsPosUser { get; set; }
}
