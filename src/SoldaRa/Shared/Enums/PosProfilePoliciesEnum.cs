namespace SoldaRa.Shared.Enums;

public enum PosProfilePoliciesEnum
{
    VoidInvoice = 1,
    HoldingSale = 2,
    CancelationOfInvoice = 3,
    Replacement = 4,
}
