/*
 * Describes one POS category with an optional parent id and an optional points percentage.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosCategory
{
    public int Id { get; set; }
    public int? ParentId { get; set; }
    public string CategoryName { get; set; } = string.Empty;
    public string PosCategoryName { get; set; } = string.Empty;
    public double? RoyalityPtsPercentage { get; set; }

    /// <summary>
    /// Clone fully copies, since no member is a reference type other than string.
    /// </summary>
    public PosCategory Clone() => (PosCategory)MemberwiseClone();
}
