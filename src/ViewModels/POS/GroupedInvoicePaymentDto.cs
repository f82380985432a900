/*
 * Pairs an int payment type id with a double amount.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class GroupedInvoicePaymentDto
{
    public int TypeId { get; set; }
    public double amount { get; set; }
}
