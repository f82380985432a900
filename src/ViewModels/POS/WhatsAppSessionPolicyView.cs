namespace GaldaTra.Common.ViewModels.POS;

public class WhatsAppSessionPolicyView
{
    public byte ID { get; set; }
    public bool DoSendCustomerInvoice { get; set; }

    /// <summary>
    /// Both members are value types, so this copy is fully independent.
    /// </summary>
    public WhatsAppSessionPolicyView Clone() => (WhatsAppSessionPolicyView)MemberwiseClone();
}
