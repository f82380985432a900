/*
 * A loyalty customer with contact details, barcode, registration data, total points and the list
 * of points entries.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosCustomerView
{
    public int Id { get; set; }
    public List<PosCustomerPtsView> PosCustomersPts { get; set; } = new();
    public string Name { get; set; } = string.Empty;
    public string Contact { get; set; } = string.Empty;
    public string Barcode { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public DateTime RegistrationDate { get; set; }
    public string RegistrationLocationName { get; set; } = string.Empty;
    public int RegistrationType { get; set; }
    public string RegistrationTypeName { get; set; } = string.Empty;
    public decimal TotalRoyaltyPts { get; set; }

    /// <summary>
    /// MemberwiseClone leaves PosCustomersPts shared, so adding to the copy's list also changes the
    /// original's.
    /// </summary>
    public PosCustomerView Clone() => (PosCustomerView)MemberwiseClone();
}
