/*
 * Holds a short POS customer record: contact fields, optional currency and partner ids, the
 * partner's currencies and tax details. IsIndividual starts true and the list starts empty, so a
 * new instance reads as an individual with no currencies.
 */
using GaldaTra.Common.ViewModels.Partners;

namespace GaldaTra.Common.ViewModels.POS;

public class PosCustomerMinimalView
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string CountryCode { get; set; } = string.Empty;
    public string Contact { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Address { get; set; } = string.Empty;
    public byte? CurrencyId { get; set; }
    public string CurrencyName { get; set; } = string.Empty;
    public int? PartnerId { get; set; }
    public List<PartnerCurrencyDto> partnerCurrencyDto { get; set; } = new();
    public bool IsIndividual { get; set; } = true;
    public string TaxRegistrationNumber { get; set; } = string.Empty;
}
