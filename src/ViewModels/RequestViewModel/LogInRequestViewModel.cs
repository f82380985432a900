/*
 * Login request: Email is checked by the custom attribute below, and Password must not be blank;
 * both start empty, so an unset field fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.ViewModels.RequestViewModel;

public class LogInRequestViewModel
{
    [RequireIdOrEmail(ErrorMessage = "Please provide either ID or Email")]
    public string Email { get; set; } = string.Empty;

    [Required(ErrorMessage = "Please provide a password")]
    public string Password { get; set; } = string.Empty;
}

public class RequireIdOrEmailAttribute : ValidationAttribute
{
    /// <summary>
    /// Reads Email from the object being validated rather than from value, so it works only on
    /// LogInRequestViewModel members; on any other type the cast throws InvalidCastException.
    /// </summary>
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        if (string.IsNullOrWhiteSpace(((LogInRequestViewModel)validationContext.ObjectInstance).Email))
        {
            return new ValidationResult("Please provide either ID or Email");
        }
        return ValidationResult.Success;
    }
}
