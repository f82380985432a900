namespace GaldaTra.Common.ViewModels.POS;

public class UserReconciliationDenominationView
{
    public int Id { get; set; }
    public int UserReconciliationId { get; set; }
    public byte PosCurrenciesId { get; set; }
    public int PosCurrencyDenominationsId { get; set; }
    public double DenominationValue { get; set; }
    public string DenominationUnit { get; set; } = string.Empty;
    public byte PaymentTypeId { get; set; }
    public int Count { get; set; }

    /// <summary>
    /// Every member is a value type or an immutable string, so this shallow copy shares no mutable
    /// state.
    /// </summary>
    public UserReconciliationDenominationView Clone() => (UserReconciliationDenominationView)MemberwiseClone();
}
