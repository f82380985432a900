using GaldaTra.Common.ViewModels.Transactions.Common;

namespace GaldaTra.Common.ViewModels.Documents;

/// <summary>
/// An inventory document (goods received note, delivery note, return, adjustment, POS inventory
/// invoice) with its item lines and service lines.
/// </summary>
public class GrnHeader : StockHeader
{
    public List<GrnDetail> StockDetails { get; set; } = new();
    public List<StockServiceDetailView> StockServiceDetails { get; set; } = new();
    public List<PosStatementView> PosStatements { get; set; }
    public List<GrnDetail> AdditionalCosts { get; set; }
    public decimal CurrencyRate { get; set; } = 1;
    public double? NetAmount { get; set; }
    public bool IsPosted { get; set; }
    public DateTime? PostingDate { get; set; }
    public string PartnerDocumentRefNumber { get; set; }
    public byte? PriceRetrieveMethodId { get; set; }
    public byte? ReasonTypeId { get; set; }

    /// <summary>
    /// A copy whose lines are copies too, so editing one document leaves the other as it was.
    /// </summary>
    public GrnHeader GetClone()
    {
        var clone = (GrnHeader)MemberwiseClone();
        clone.StockDetails = StockDetails?.Select(x => x.GetClone()).ToList() ?? new();
        clone.StockServiceDetails = StockServiceDetails?.Select(x => x.GetClone()).ToList();
        return clone;
    }

    /// <summary>
    /// The quantity of a product over all lines, in its base unit.
    /// </summary>
    public double? GetProductQty(int productId) => this.GetProductQtyInBase(productId);

    /// <summary>
    /// The line of a product in a given unit; a document without it throws.
    /// </summary>
    public GrnDetail GetReferenceDetail(int productId, int productUnitId)
        => StockDetails.FirstOrDefault(x => x.ProductId == productId && x.ProductUnitId == productUnitId)
           ?? throw new InvalidOperationException("The product is not exist in the referenced document");
}
