/*
 * Plain settings record for a company, holding identity and contact text, VAT and store flags, the
 * main currency, default sales and purchase accounts with their tax rates, a language code and a
 * start and end date. It holds data only, with no validation or behaviour.
 */
namespace GaldaTra.Common.Pages;

public class ComanySettings
{
    public byte Id { get; set; }
    public string CompanyName { get; set; } = string.Empty;
    public string CompanyLogo { get; set; } = string.Empty;
    public string CompanyAddress { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public string Mobile { get; set; } = string.Empty;
    public string Website { get; set; } = string.Empty;
    public string DateFormat { get; set; } = string.Empty;
    public string RegistrationNumber { get; set; } = string.Empty;
    public string TRN { get; set; } = string.Empty;
    public bool VATApplicable { get; set; }
    public bool MultiStore { get; set; }
    /// <summary>
    /// Nullable, unlike the other flags, so an unset value stays distinct from false.
    /// </summary>
    public bool? EnableCostCenteres { get; set; }
    public byte MainCurrencyId { get; set; }
    /// <summary>
    /// CurrencyName and the account name and code strings have no initializer, so they start null,
    /// unlike the other text properties.
    /// </summary>
    public string CurrencyName { get; set; }
    public decimal Rate { get; set; }
    public byte DecimalPlaces { get; set; }
    public decimal SalesTax { get; set; }
    public int SalesAccountId { get; set; }
    public string SalesAccountName { get; set; }
    public string salesAccountCode { get; set; }
    public decimal PurchaseTax { get; set; }
    public int PurchaseAccountId { get; set; }
    public string PurchaseAccountName { get; set; }
    public string PurchaseAccountCode { get; set; }
    public byte AccountNoOfDigits { get; set; }
    public string LanguageCode { get; set; } = string.Empty;
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
