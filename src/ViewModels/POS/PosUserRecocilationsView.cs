/*
 * Holds one amount with its user name, payment type name and date.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosUserRecocilationsView
{
    public string UserName { get; set; } = string.Empty;
    public string PaymentTypeName { get; set; } = string.Empty;
    public DateTime Date { get; set; }
    public double Amount { get; set; }
}
