using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.ViewModels.UOM;

namespace GaldaTra.Common.ViewModels.Products;

public class ProductUnitPO
{

    public int Id { get; set; }
    public byte UnitOfMeasureId { get; set; }
    public decimal PackUnits { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; } = new();

    /// <summary>
    /// Shallow copy: UnitOfMeasure and both lists stay shared with the original object.
    /// </summary>
    public ProductUnitPO Clone() => (ProductUnitPO)MemberwiseClone();
    public List<ProductSearchBarcodeDto>? ProductBarcodes { get; set; }
    public List<RetailDto>? Retails { get; set; }
}
