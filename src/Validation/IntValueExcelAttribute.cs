using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.Validation;

/// <summary>
/// An imported Excel cell whose text must read as a whole number.
/// </summary>
public class IntValueExcelAttribute : ValidationAttribute
{
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        => int.TryParse(value as string, out _)
            ? ValidationResult.Success
            : new ValidationResult(ErrorMessage ?? $"{validationContext.DisplayName} must be a whole number.", [validationContext.MemberName!]);
}
