namespace SoldaRa.Shared.Helpers;

/// <summary>
/// The policy group that holds the inventory transaction policies, and the ids of those policies.
/// </summary>
public static class PolicyGroups
{
    public const int TransactionPolicies = 3;
}

public static class TransactionPolicies
{
    public const int AllowReturnWithoutReference = 40;
    public const int AllowNegativeStock = 41;
    public const int AllowSellingExpiredProducts = 42;
    public const int AutoPostTransactionsFromScreen = 43;
}
