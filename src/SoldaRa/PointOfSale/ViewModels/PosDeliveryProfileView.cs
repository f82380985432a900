/*
 * Delivery start and end dates; the POS store links them one-to-one to a profile by PosProfileId.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosDeliveryProfileView
{
    public int Id { get; set; }
    public DateTime DeliveryStartDate { get; set; }
    public DateTime DeliveryEndDate { get; set; }

    public PosDeliveryProfileView Clone() => (PosDeliveryProfileView)MemberwiseClone();
}
