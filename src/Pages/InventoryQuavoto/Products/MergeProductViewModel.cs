/*
 * Holds the state of merging products into one main product: the main product, the products merged
 * into it, supplier references to add or to remove from the main product, and units that are new
 * or edited. VariantToMerge pairs a main product id with a variant combination and the products to
 * merge. Every list starts empty.
 */
using System.Diagnostics.CodeAnalysis;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;
public class MergeProductViewModel
{
    public ProductToMerge MainProduct { get; set; } = new ProductToMerge();
    public List<ProductToMerge> MergeProducts { get; set; } = new List<ProductToMerge>();
    public List<ProductSearchSupplierReferenceDto> NewReferences { get; set; } = new List<ProductSearchSupplierReferenceDto>();
    public List<ProductSearchSupplierReferenceDto> RefsToDeleteFromMain { get; set; } = new List<ProductSearchSupplierReferenceDto>();
    public List<ProductUnitPO> NewUnits { get; set; } = new List<ProductUnitPO>();
    public List<ProductUnitPO> EditedUnits { get; set; } = new List<ProductUnitPO>();
    public byte UnitCategoryId { get; set; }

}

public class VariantToMerge
{
    public int MainProduct { get; set; }
    /// <summary>
    /// List&lt;Int16&gt; and List&lt;short&gt; are the same type, so this initializer matches the
    /// declared type.
    /// </summary>
    public List<Int16> VariantsCombination { get; set; } = new List<short>();
    public List<ProductForSearch> ProductsToMerge { get; set; } = new();
}
