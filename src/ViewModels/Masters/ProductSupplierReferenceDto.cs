namespace GaldaTra.Common.ViewModels.Masters;

public class ProductSupplierReferenceDto
{
}
