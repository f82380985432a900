namespace GaldaTra.Common.ViewModels.Products;

public class ProductUnitPO
{

    public int UnitOfMeasureId { get; set; }

    public ProductUnitPO Clone() => (ProductUnitPO)MemberwiseClone();
}
