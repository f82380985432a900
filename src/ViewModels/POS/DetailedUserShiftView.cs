/*
 * Describes one user's shift: shift and user ids, sequence name, optional start and end dates,
 * activity as both a string and a bool, the bill count, and payment amounts per type id.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class DetailedUserShiftView
{
    public int ShiftId { get; set; }
    public int UserId { get; set; }
    public int ShiftUserId { get; set; }
    public string SequenceName { get; set; } = string.Empty;
    public string UserName { get; set; } = string.Empty;
    public DateTime? StartingDate { get; set; }
    public DateTime? EndingDate { get; set; }
    public string IsShiftActive { get; set; } = string.Empty;
    public bool IsShiftActiveBool { get; set; }
    public int NumberOfBills { get; set; }
    public List<GroupedInvoicePaymentDto> InvoicePayments { get; set; } = new();
}
