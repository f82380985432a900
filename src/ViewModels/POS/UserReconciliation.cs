namespace GaldaTra.Common.ViewModels.POS;

public class UserReconciliation
{
    public int Id { get; set; }
    public int ShiftUserId { get; set; }
    public byte? PaymentTypeId { get; set; }
    public string PaymentTypeName { get; set; } = string.Empty;
    public int? CurrencyId { get; set; }
    public string CurrencyName { get; set; } = string.Empty;
    public string CurrencyFullName { get; set; } = string.Empty;
    public double? ExchangeRate { get; set; }
    public double BookValue { get; set; }
    public double ActualValue { get; set; }
    public double GainLoss { get; set; }
    public List<UserReconciliationDenominationView> ActualValueDenomination { get; set; } = new();

    /// <summary>
    /// A copy whose denomination rows are copies too, so counting on it leaves this row as it is.
    /// </summary>
    public UserReconciliation Clone()
    {
        var copy = (UserReconciliation)MemberwiseClone();
        copy.ActualValueDenomination = ActualValueDenomination?.Select(v => v.Clone()).ToList();
        return copy;
    }
}
