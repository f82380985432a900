namespace GaldaTra.Common.ViewModels.Products;

public class BatchProductUnitVm
{
}
