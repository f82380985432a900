namespace GaldaTra.Common.ViewModels.Partners;

/// <summary>
/// Only SupplierName starts empty; the other strings and the nullable members start null, so
/// readers must handle unset values.
/// </summary>
public class SupplierDto
{
    public int Id { get; set; }
    public string SupplierCode { get; set; }
    public string SupplierName { get; set; } = string.Empty;
    public string Address { get; set; }
    public string Phone { get; set; }
    public string Mobile { get; set; }
    public string Email { get; set; }
    public string WebSite { get; set; }
    public string Trn { get; set; }
    public string CommercialRegistration { get; set; }
    public byte? CountryId { get; set; }
    public byte? CurrencyId { get; set; }
    public string CurrencyName { get; set; }
    public string CountryName { get; set; }
    public byte? DefaultTax { get; set; }
    public bool? IsActive { get; set; }
    public List<PartnerCurrencyDto> partnerCurrencyDto { get; set; } = new();
}
