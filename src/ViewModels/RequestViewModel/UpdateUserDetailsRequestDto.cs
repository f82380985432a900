/*
 * User detail update. UserName, Email and EmployeeName are required and start empty, so each fails
 * validation unless set; DisplayName, Phone and IsPosUser are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.ViewModels.RequestViewModel;

public class UpdateUserDetailsRequestDto
{ 
    public int UserId { get; set; }
    [Required]
    public string UserName { get; set; } = string.Empty;
    [Required]
    [EmailAddress]
    public string Email { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    [Required]
    public string EmployeeName { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public bool IsPosUser { get; set; }
}
