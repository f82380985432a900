namespace GaldaTra.Common.ViewModels.POS;

public class PosCustomerMinimalView
{
}
