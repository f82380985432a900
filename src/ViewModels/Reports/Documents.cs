/*
 * Lists the two report document kinds, Sales and Purchase.
 */
namespace GaldaTra.Common.ViewModels.Reports;

public enum Documents
{
    Sales,
    Purchase
}
