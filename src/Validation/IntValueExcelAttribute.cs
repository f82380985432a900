using System.ComponentModel.DataAnnotations;

namespace GaldaTra.Common.Validation;

public class IntValueExcelAttribute : ValidationAttribute
{
}
