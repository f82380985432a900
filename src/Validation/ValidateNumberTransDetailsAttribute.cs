using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.Validation;

/// <summary>
/// A number on a document line that must not be negative; an empty value passes.
/// </summary>
public class ValidateNumberTransDetailsAttribute : ValidationAttribute
{
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        => value is double number && (double.IsNaN(number) || number < 0)
            ? new ValidationResult(ErrorMessage ?? $"{validationContext.DisplayName} must not be negative.", [validationContext.MemberName!])
            : ValidationResult.Success;
}
