/*
 * A POS profile: location, opening balance, delivery, payments, policies, devices, receipt header
 * and footer, print count, and limits on discount, quantity, refund and replacement periods.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosProfileView
{
    public decimal DefaultOpeningBalance { get; set; }
    public bool EnableDelivery { get; set; }
    public short Id { get; set; }
    public short LocationId { get; set; }
    public string LocationName { get; set; } = string.Empty;
    public List<PosProfilePolicyView> PosProfilePolicies { get; set; } = new();
    /// <summary>
    /// Unlike the lists it has no default, so it is null until set; the POS store links it
    /// one-to-one by PosProfileId.
    /// </summary>
    public PosDeliveryProfileView PosDeliveryPolicies { get; set; }
    public List<PosProfilePaymentView> PosProfilePayments { get; set; } = new();
    public List<CustomerServiceDeviceView> CustomerServiceDevices { get; set; } = new();
    public int? RefundExpiryPeriod { get; set; }
    public string Footer { get; set; } = string.Empty;
    public string Header { get; set; } = string.Empty;
    public short MaxDiscountPermissible { get; set; }
    public short MaximumQtyPermissible { get; set; }
    public short ReplacementExpiryPeriod { get; set; }
    public int? NumberOfPrints { get; set; }
}
