namespace GaldaTra.Common.ViewModels.POS;

/// <summary>
/// An operator choice of the report filters: the id and text of an Operator.
/// </summary>
public class CustomOperator : GaldaTra.Common.ViewModels.Reports.Operator
{
}
