/*
 * A payment type offered by a POS profile, with main and foreign names, a bank flag and whether it
 * is shown in the POS.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosProfilePaymentView
{
    public int Id { get; set; }
    public bool IsBank { get; set; }
    public string PaymentTypeForignName { get; set; } = string.Empty;
    public byte? PaymentTypeId { get; set; }
    public string PaymentTypeName { get; set; } = string.Empty;
    public bool ShowInPos { get; set; }

    public PosProfilePaymentView Clone() => (PosProfilePaymentView)MemberwiseClone();
    public short PosProfileId { get; set; }
}
