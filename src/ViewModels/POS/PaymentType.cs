namespace GaldaTra.Common.ViewModels.POS;

public class PaymentType
{
    public int Id { get; set; }
}
