namespace GaldaTra.Common.ViewModels.Partners;

public class SupplierActionResponseView
{
}
