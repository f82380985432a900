namespace GaldaTra.Common.ViewModels.Partners;

public class CustomerActionResponseView
{
}
