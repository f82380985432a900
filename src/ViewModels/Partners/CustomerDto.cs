namespace GaldaTra.Common.ViewModels.Partners;

public class CustomerDto
{
}
