namespace GaldaTra.Common.ViewModels.POS;

public class PosPaymentSetupView
{
    public int LocationId { get; set; }
    public int PosPaymentTypeId { get; set; }
}
