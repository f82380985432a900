using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.Validation;

/// <summary>
/// An imported Excel cell that must hold text.
/// </summary>
public class StringValueExcelAttribute : ValidationAttribute
{
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        => string.IsNullOrWhiteSpace(value as string)
            ? new ValidationResult(ErrorMessage ?? $"{validationContext.DisplayName} is required.", [validationContext.MemberName!])
            : ValidationResult.Success;
}
