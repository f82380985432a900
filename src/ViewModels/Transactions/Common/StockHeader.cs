using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.ViewModels.Transactions.Common;

/// <summary>
/// The header of a stock document, with the documents that reference it (its returns).
/// </summary>
public class StockHeader : TransactionHeaderParentView
{
    public List<HeadersUseReferenceDto> HeadersUseReferences { get; set; }
}
