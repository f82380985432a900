/*
 * Holds a full POS customer: contact fields, barcode, currency and partner links, registration
 * type, date and location, and a points history. IsIndividual starts true and both lists start
 * empty. RegistrationDate is not nullable, so an unset one reads as DateTime.MinValue.
 * TotalRoyaltyPts is a stored field that this class does not sum from PosCustomersPts.
 */
using GaldaTra.Common.ViewModels.Partners;

namespace GaldaTra.Common.ViewModels.POS;

public class PosCustomerView
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Contact { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Address { get; set; } = string.Empty;
    public string Barcode { get; set; } = string.Empty;
    public byte? CurrencyId { get; set; }
    public int? PartnerId { get; set; }
    public List<PartnerCurrencyDto> PartnerCurrencies { get; set; } = new();
    public bool IsIndividual { get; set; } = true;
    public string TaxRegistrationNumber { get; set; } = string.Empty;
    public byte RegistrationType { get; set; }
    public string RegistrationTypeName { get; set; } = string.Empty;
    public DateTime RegistrationDate { get; set; }
    public int? RegistrationLocation { get; set; }
    public string RegistrationLocationName { get; set; } = string.Empty;
    public double TotalRoyaltyPts { get; set; }
    public List<PosCustomerPtsView> PosCustomersPts { get; set; } = new();
}
