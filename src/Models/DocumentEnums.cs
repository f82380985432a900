namespace GaldaTra.Common.Models;

/// <summary>
/// Statuses of an inventory document as DocumentStatusId holds them: active (draft), posted, and
/// approved (21, the other status that locks a document).
/// </summary>
public enum eDocumentStatus : byte
{
    Active = 1,
    Posted = 8,
    Approved = 21,
}

/// <summary>
/// A document's tax types as TaxType holds them: tax contained in the amount, or withheld on top.
/// </summary>
public enum eTaxType : byte
{
    AddOnTax = 1,
    WhTax = 2,
}
