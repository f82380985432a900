/*
 * Form model for changing a password, where every field is required through data-annotation
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.Pages;

public class ChangePasswordView
{
    [Required(ErrorMessage = "Current Password is required")]
    public string CurrentPassword { get; set; } = string.Empty;

    [Required(ErrorMessage = "New Password is required")]
    public string NewPassWord { get; set; } = string.Empty;

    [Required(ErrorMessage = "Confirm Password is required")]
    [Compare("NewPassWord", ErrorMessage = "Passwords do not match")]
    public string ConfirmPassword { get; set; } = string.Empty;
}
