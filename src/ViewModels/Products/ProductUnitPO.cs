using GaldaTra.Common.ViewModels.UOM;

namespace GaldaTra.Common.ViewModels.Products;

public class ProductUnitPO
{

    public int Id { get; set; }
    public byte UnitOfMeasureId { get; set; }
    public decimal PackUnits { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; } = new();

    public ProductUnitPO Clone() => (ProductUnitPO)MemberwiseClone();
}
