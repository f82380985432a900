/*
 * Carries the input for building a bundle product out of other products: a description of the
 * master product, the list of component products and per-location quantities. Each location entry
 * holds its own component list. CombineProductRequest starts with empty lists and a master whose
 * ProductTypeId is 2. ConditionResult pairs a boolean outcome with the condition text it belongs
 * to. Components can be copied through Clone, so a copy's unit list can be edited without changing
 * the source.
 */
using System.ComponentModel.DataAnnotations;
using GaldaTra.Common.ViewModels.Products;
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;
public class ConditionResult
{
    public bool Result { get; set; }
    public string Condition { get; set; } = string.Empty;
}
public class CombineProductRequest
{
    /// <summary>
    /// The object initializer sets ProductTypeId to 2 on every new request. A caller that assigns a
    /// different MasterProduct replaces that default.
    /// </summary>
    public MainBundleProduct MasterProduct { get; set; } = new() { ProductTypeId = 2 };
    public List<CombinedProduct> CombinedProducts { get; set; } = new List<CombinedProduct>();
    public List<LocationAdjustment> Locations { get; set; } = new List<LocationAdjustment>();
}

public class MainBundleProduct
{
    public string ProductTitle { get; set; } = string.Empty;
    public string ProductTitle2 { get; set; } = string.Empty;
    public string Sku { get; set; } = string.Empty;
    public byte ProductTypeId { get; set; }
    public string TypeName { get; set; } = string.Empty;
    public int CategoryId { get; set; }
    public byte UnitCategoryId { get; set; }
    public bool HasVariants { get; set; }
    public byte UnitOfMeasureId { get; set; }
    /// <summary>
    /// PackUnits and ProductQty start at 1, not 0, so a freshly created master already counts as
    /// one unit in one pack.
    /// </summary>
    public double PackUnits { get; set; } = 1;
    public string Barcode { get; set; } = string.Empty;
    public double ProductQty { get; set; } = 1;
    public double Price { get; set; }
    public double Cost { get; set; }
    public double AdditionalCosts { get; set; }
    public short? LocationId { get; set; }

    public double AutoCalculatedCost { get; set; }
    public bool CustomCost { get; set; }
}
public class CombinedProduct
{
    public int Id { get; set; }
    public int MainProductId { get; set; }
    public int CombinedProductId { get; set; }
    public short? LocationId { get; set; }
    public double Quantity { get; set; }
    public double Cost { get; set; }
    public int ProductUnitId { get; set; }
    public double UnitCost { get; set; }
    public double BaseCost { get; set; }
    public double StockInBaseUnit { get; set; }
    public int CombinedProductMaster { get; set; }
    public string LocationName { get; set; } = string.Empty;
    public string MainProductName { get; set; } = string.Empty;
    public string CombinedProductName { get; set; } = string.Empty;
    public string CombinedProductSku { get; set; } = string.Empty;
    public string CombinedProductImage { get; set; } = string.Empty;
    public bool Disabled { get; set; }
    public string UnitName { get; set; } = string.Empty;
    public byte UnitCategoryId { get; set; }
    public string BaseUnit { get; set; } = string.Empty;
    public double PackUnits { get; set; }
    public double AvailableStock { get; set; }
    public double NeededStock { get; set; }
    public double QuantityInBaseUnit { get; set; }
    public string ImageBase64 { get; set; } = string.Empty;
    public List<ProductUnitPO> ProductUnits { get; set; } = new List<ProductUnitPO>();

    /// <summary>
    /// MemberwiseClone copies value and string members and leaves reference members shared.
    /// ProductUnits is then swapped for a new list built from each unit's own Clone, so adding or
    /// removing units in the copy does not touch the original list.
    /// </summary>
    public CombinedProduct Clone()
    {
        var clone = (CombinedProduct)MemberwiseClone();
        clone.ProductUnits = clone.ProductUnits.Select(v => v.Clone()).ToList();
        return clone;
    }
}
public class LocationAdjustment
{
    public short LocationId { get; set; }
    public string LocationName { get; set; } = string.Empty;
    public double Quantity { get; set; }

    /// <summary>
    /// Components for this location start as an empty list, not null.
    /// </summary>
    public List<CombinedProduct> products { get; set; } = new();
}
