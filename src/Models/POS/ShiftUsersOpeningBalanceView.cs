namespace GaldaTra.Common.Models.POS;

/// <summary>
/// One counted currency denomination of a shift user's opening balance.
/// </summary>
public class ShiftUsersOpeningBalanceView
{
    public int Id { get; set; }
    public int ShiftUserId { get; set; }
    public int PosCurrencyDenominationsId { get; set; }
    public double DenominationValue { get; set; }
    public string DenominationUnit { get; set; } = string.Empty;
    public int Count { get; set; }
}
