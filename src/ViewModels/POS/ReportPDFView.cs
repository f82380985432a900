/*
 * An empty class with no members, so instances carry nothing.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ReportPDFView
{
}
