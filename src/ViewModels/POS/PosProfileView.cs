using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.ViewModels.POS;

/// <summary>
/// A location's POS profile as the back office reads and saves it (the billing side keeps its own
/// copy in the POS store).
/// </summary>
public class PosProfileView
{
    public short Id { get; set; }
    public short LocationId { get; set; }
    public string LocationName { get; set; } = string.Empty;
    public double DefaultOpeningBalance { get; set; }
    public int NumberOfPrints { get; set; }
    public int PosConnectionChecksIntervarl { get; set; }
    public short MaximumQtyPermissible { get; set; }
    public short MaxDiscountPermissible { get; set; }
    public short ReplacementExpiryPeriod { get; set; }
    public short RefundExpiryPeriod { get; set; }
    public string Header { get; set; } = string.Empty;
    public string Footer { get; set; } = string.Empty;
    public List<PosProfilePolicyView> PosProfilePolicies { get; set; } = new();
    public List<PosProfilePaymentView> PosProfilePayments { get; set; } = new();
    public List<PosProfileProductView> PosProfileProducts { get; set; } = new();
    public List<CustomerServiceDeviceView> CustomerServiceDevices { get; set; } = new();
    public PosDeliveryProfileView PosDeliveryPolicies { get; set; } = new();

    public PosProfileView Clone() => (PosProfileView)MemberwiseClone();
}
