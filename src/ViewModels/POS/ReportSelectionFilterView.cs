/*
 * Declares no members, so an instance carries no data at all.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ReportSelectionFilterView
{
}
