/*
 * Unit of measure with its type and category ids and names, a ratio, a rounding precision, and
 * HasProducts and AllowChanging flags.
 */
namespace GaldaTra.Common.ViewModels.UOM;

public  class UnitOfMeasureDto
{
    public byte Id { get; set; }

    public byte UnitTypeId { get; set; }
    public string UnitName { get; set; } = string.Empty;

    public int UnitCategoryId { get; set; }
    public string  UnitCode { get; set; } = string.Empty;

    public bool HasProducts { get;   set; }
    public bool AllowChanging { get;   set; }

    /// <summary>
    /// Defaults to 1 rather than 0, as does UnitRoundingPrecision below.
    /// </summary>
    public decimal UnitRatio { get; set; } = 1 ;

    public decimal UnitRoundingPrecision { get; set; } = 1;

    public string UnitCategoryName { get; set; } = string.Empty;

    public string UnitTypeName { get; set; } = string.Empty;

    public string UnitTypeForeignName { get; set; } = string.Empty;

}
