/*
 * Company details: main and foreign names and addresses, contact details, logo data, currency
 * labels, tax registration, sales tax and VAT settings. Every string starts empty, never null.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class CompanyView
{
    public string Base64Logo { get; set; } = string.Empty;
    public string CompanyAddress { get; set; } = string.Empty;
    public string CompanyLogo { get; set; } = string.Empty;
    public string CompanyName { get; set; } = string.Empty;
    /// <summary>
    /// Decimal places appear twice, as this string and as the byte DecimalPlaces below; nothing
    /// here keeps the two in step.
    /// </summary>
    public string CurrencyDecimalPlaces { get; set; } = string.Empty;
    public string CurrencyName { get; set; } = string.Empty;
    public string CurrencyNameLabel { get; set; } = string.Empty;
    public string CurrencyNameSubLabel { get; set; } = string.Empty;
    public byte DecimalPlaces { get; set; }
    public string Email { get; set; } = string.Empty;
    public string ForeignCompanyAddress { get; set; } = string.Empty;
    public string ForeignCompanyName { get; set; } = string.Empty;
    public string GarrerelLogo { get; set; } = string.Empty;
    /// <summary>
    /// A byte, so only values 0 to 255 fit.
    /// </summary>
    public byte Id { get; set; }
    public byte LanguageId { get; set; }
    public bool LogoExists { get; set; }
    public byte? MainCurrencyId { get; set; }
    public string Mobile { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public string RegistrationNumber { get; set; } = string.Empty;
    public decimal SalesTaxPercentage { get; set; }
    public string TRN { get; set; } = string.Empty;
    public bool VATApplicable { get; set; }
    public string Website { get; set; } = string.Empty;
}
