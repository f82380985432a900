using System.ComponentModel.DataAnnotations;
using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.Validation;

/// <summary>
/// The discount of a document line: its percentage must lie between 0 and 100 and its amount
/// between 0 and the line amount, so the price after discount is never negative.
/// </summary>
public class ValidateDiscountAmountPercentageTransDetailsAttribute : ValidationAttribute
{
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        if (validationContext.ObjectInstance is TransactionDetailParentView line
            && (line.DiscountPercentage is < 0 or > 100 || line.DiscountAmount < 0 || line.DiscountAmount > (line.Amount ?? 0)))
        {
            return new ValidationResult(ErrorMessage ?? "The discount must lie between 0 and the line amount.", [validationContext.MemberName!]);
        }
        return ValidationResult.Success;
    }
}
