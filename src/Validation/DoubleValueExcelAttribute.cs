using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.Validation;

/// <summary>
/// An imported Excel cell whose text must read as a number.
/// </summary>
public class DoubleValueExcelAttribute : ValidationAttribute
{
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        => double.TryParse(value as string, out _)
            ? ValidationResult.Success
            : new ValidationResult(ErrorMessage ?? $"{validationContext.DisplayName} must be a number.", [validationContext.MemberName!]);
}
