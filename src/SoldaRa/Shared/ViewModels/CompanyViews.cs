/*
 * Data shapes for a company's settings: a full settings record in two forms, a wrapper that binds
 * it with the company's account setup, a shorter company record, a dropdown item and the account
 * setup record with its exchange gain and loss accounts. None of the classes hold logic.
 * Validation rests on the Required attributes, which DataAnnotations checks wherever the models
 * are validated. CompaniesView and CompaniesViewModel carry the same members; the first defaults
 * its strings to empty, while the second leaves most of them nullable.
 */
using System.ComponentModel.DataAnnotations;


namespace SoldaRa.Shared.ViewModels
{
    /// <summary>
    /// Every string defaults to empty, so a new instance never holds null text; the Required
    /// strings still fail validation until filled, because Required rejects empty strings by
    /// default.
    /// </summary>
    public class CompaniesView
    {
        public byte Id { get; set; }
        [Required]
        public string CompanyName { get; set; } = string.Empty;
        public string CompanyLogo { get; set; } = string.Empty;
        public string CompanyLogoBase64 { get; set; } = string.Empty;
        [Required]
        public string CompanyAddress { get; set; } = string.Empty;
        [Required]
        public string Email { get; set; } = string.Empty;
        [Required]
        public string Phone { get; set; } = string.Empty;
        public string Mobile { get; set; } = string.Empty;
        public string UnifiedPhone { get; set; } = string.Empty;
        public string Website { get; set; } = string.Empty;
        public bool VATApplicable { get; set; }
        public bool MultiStore { get; set; }
        /// <summary>
        /// MainCurrencyId is nullable so Required can see an unset value: null fails validation,
        /// whereas a plain byte would always pass as zero.
        /// </summary>
        [Required]
        public byte? MainCurrencyId { get; set; }
        public string? CurrencyName { get; set; }
        public byte DecimalPlaces { get; set; }
        public string DateFormat { get; set; } = string.Empty;
        public string RegistrationNumber { get; set; } = string.Empty;
        public string TRN { get; set; } = string.Empty;
        public byte? SalesTaxId { get; set; }
        public byte? PurchaseTaxId { get; set; }
        public string TaxName { get; set; } = string.Empty;
        public string TaxLabel { get; set; } = string.Empty;
        /// <summary>
        /// Sales and purchase tax rates are kept apart here, each as a decimal beside its optional
        /// tax id.
        /// </summary>
        public decimal SalesTaxPercentage { get; set; }
        public decimal PurchaseTaxPercentage { get; set; }
        public byte LanguageId { get; set; }
        public string LanguageName { get; set; } = string.Empty;
        public string LanguageCode { get; set; } = string.Empty;
        public byte FinancialYearId { get; set; }
        public string PeriodName { get; set; } = string.Empty;
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool EnableCostCenteres { get; set; }
        public bool OrderByBankOrCash { get; set; }
        public string ForeignCompanyName { get; set; } = string.Empty;
        public string ForeignCompanyAddress { get; set; } = string.Empty;
        public byte AccountNoOfDigits { get; set; }
        public string EmailHost { get; set; } = string.Empty;
        public int? Port { get; set; }
        public string Password { get; set; } = string.Empty;
        public bool ShowSimpleLayout { get; set; }
        /// <summary>
        /// The tax adjustment bounds are double, unlike the decimal tax rates above, so arithmetic
        /// that mixes them needs an explicit conversion.
        /// </summary>
        public double MinTaxAdjustment { get; set; }
        public double MaxTaxAdjustment { get; set; }
        public string? FilePath { get; set; }
        public bool IsEcom { get; set; }
    }

    /// <summary>
    /// Holds the same members as CompaniesView, but most optional strings are nullable and the
    /// required strings have no initializer, so a new instance starts with null text and the caller
    /// must set it.
    /// </summary>
    public class CompaniesViewModel
    {
        public byte Id { get; set; }
        [Required]
        public string CompanyName { get; set; }
        public string?  CompanyLogo { get; set; }
        public string? CompanyLogoBase64 { get; set; }
        [Required]
        public string CompanyAddress { get; set; }
        [Required]
        public string Email { get; set; }
        [Required]
        public string Phone { get; set; }
        public string? Mobile { get; set; }
        public string? UnifiedPhone { get; set; }
        public string? Website { get; set; }
        public bool VATApplicable { get; set; }
        public bool MultiStore { get; set; }
        [Required]
        public byte? MainCurrencyId { get; set; }
        public string? CurrencyName { get; set; }
        public byte DecimalPlaces { get; set; }
        public string? DateFormat { get; set; }
        public string? RegistrationNumber { get; set; }
        public string? TRN { get; set; }
        public byte? SalesTaxId { get; set; }
        public byte? PurchaseTaxId { get; set; }
        public string? TaxName { get; set; }
        public string? TaxLabel { get; set; }
        public decimal SalesTaxPercentage { get; set; }
        public decimal PurchaseTaxPercentage { get; set; }
        public byte LanguageId { get; set; }
        public string? LanguageName { get; set; }
        public string? LanguageCode { get; set; }
        public byte FinancialYearId { get; set; }
        public string? PeriodName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool EnableCostCenteres { get; set; }
        public bool OrderByBankOrCash { get; set; }
        public string? ForeignCompanyName { get; set; }
        public string? ForeignCompanyAddress { get; set; }
        public byte AccountNoOfDigits { get; set; }
        public string? EmailHost { get; set; }
        public int? Port { get; set; }
        public string? Password { get; set; }
        public bool ShowSimpleLayout { get; set; }
        public double MinTaxAdjustment { get; set; }
        public double MaxTaxAdjustment { get; set; }
        public string? FilePath { get; set; }
        public bool IsEcom { get; set; }

    }
    /// <summary>
    /// Pairs a company's settings with its account setup so both can be bound from one form or
    /// request body; either part may be null.
    /// </summary>
    public class CompanyView
    {
        public CompaniesViewModel? Company { get; set; } //Added this for model Binding
        public CompanyAccountViewModel? companyAccount { get; set; } //Added this for model Binding
    }
    /// <summary>
    /// A shorter company record: VATApplicable and MultiStore are nullable, MainCurrencyId is a
    /// plain byte, and a single TaxPercentage takes the place of separate sales and purchase rates.
    /// </summary>
    public class Company
    {
        public byte Id { get; set; }
        [Required]
        public string CompanyName { get; set; } = string.Empty;
        public string CompanyLogo { get; set; } = string.Empty;
        [Required]
        public string CompanyAddress { get; set; } = string.Empty;
        [Required]
        public string Email { get; set; } = string.Empty;
        [Required]
        public string Phone { get; set; } = string.Empty;
        public string Mobile { get; set; } = string.Empty;
        public string Website { get; set; } = string.Empty;
        public bool? VATApplicable { get; set; }
        public bool? MultiStore { get; set; }
        public byte MainCurrencyId { get; set; }
        /// <summary>
        /// CurrencyName has no initializer, so it starts null and fails Required until set.
        /// </summary>
        [Required]
        public string CurrencyName { get; set; }
        public string DateFormat { get; set; } = string.Empty;
        public string RegistrationNumber { get; set; } = string.Empty;
        public string TRN { get; set; } = string.Empty;
        public byte? SalesTaxId { get; set; }
        public byte? PurchaseTaxId { get; set; }
        public string TaxName { get; set; } = string.Empty;
        public string TaxLabel { get; set; } = string.Empty;
        public decimal TaxPercentage { get; set; }
        public byte LanguageId { get; set; }
        public string LanguageName { get; set; } = string.Empty;
        public bool OrderByBankOrCash { get; set; }
        public bool ShowSimpleLayout { get; set; }
        public string FilePath { get; set; }
    }

    /// <summary>
    /// Id is an int here while the company records use byte, so company ids copied into it fit
    /// without loss.
    /// </summary>
    public class CompanyDropDown
    {
        public int Id { get; set; }
        public string CompanyName { get; set; }
    }

    /// <summary>
    /// CompanyId ties the row to a company Id; each exchange account is held as a nullable id plus
    /// its code and name for display.
    /// </summary>
    public class CompanyAccountViewModel
    {
        public byte Id { get; set; }
        public byte CompanyId { get; set; }
        public int? ExchangeGainAccountId { get; set; }
        public string ExchangeGainAccountCode { get; set; } = string.Empty;
        public string ExchangeGainAccountName { get; set; } = string.Empty;
        public int? ExchangeLossAccountId { get; set; }
        public string ExchangeLossAccountCode { get; set; } = string.Empty;
        public string ExchangeLossAccountName { get; set; } = string.Empty;
        public byte? AccountSetupTypeId { get; set; }
        public int? AccountId { get; set; }
    }
}
