namespace GaldaTra.Common.Enums;

/// <summary>
/// Ids the adjustment screen and the detail grids compare with or set; each matches the value the
/// server sends in the field named beside it.
/// </summary>
public enum DocumentStatuses : byte // DocumentStatusId
{
    UnApproved = 1,
    Approved = 8,
    Voided = 11,
}

public enum AccountsShownIds : byte // ReasonTypes.AccountsShownId
{
    StockOnly = 1,
    StockAndAccounts = 2,
}

public enum ReasonTypeCategories : byte // ReasonTypes.ReasonTypeCategoryId
{
    Adj = 1,
}

public enum DocumentTypes : byte // DocumentTypeId
{
    AdjustmentReport = 14,
}

public enum ProductCodeTypes : byte // ProductCodeTypeId: which lookup found the typed code
{
    SKU = 1,
    Reference = 2,
    Barcode = 3,
}

public static class GeneralEnums
{
    public enum Policies // policy ids for PolicySetupService.getSinglePolicyV2
    {
        ProductsBatchSize = 5,
    }
}
