/*
 * Flat receipt data: the company fields of CompanyView except CurrencyDecimalPlaces, plus one
 * invoice header flattened into Header_ fields. It also carries the invoice barcode and QR code,
 * the printing user and a foreign-description flag. Strings not marked nullable start empty, while
 * most Header_ values are nullable.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class CompanyReciptView
{
    public string Base64Logo { get; set; } = string.Empty;
    public string CompanyAddress { get; set; } = string.Empty;
    public string CompanyLogo { get; set; } = string.Empty;
    public string CompanyName { get; set; } = string.Empty;
    public string CurrencyName { get; set; } = string.Empty;
    public string CurrencyNameLabel { get; set; } = string.Empty;
    public string CurrencyNameSubLabel { get; set; } = string.Empty;
    /// <summary>
    /// Held as a byte, while CompanyView keeps a string CurrencyDecimalPlaces beside its own byte
    /// DecimalPlaces.
    /// </summary>
    public byte DecimalPlaces { get; set; }
    public string Email { get; set; } = string.Empty;
    public string ForeignCompanyAddress { get; set; } = string.Empty;
    public string ForeignCompanyName { get; set; } = string.Empty;
    public string GarrerelLogo { get; set; } = string.Empty;
    /// <summary>
    /// The Header_ fields start here; the nullable ones can arrive with no value, so code reading
    /// them has to handle null.
    /// </summary>
    public string? Header_Barcode { get; set; }
    public string? Header_Called { get; set; }
    public double? Header_DiscountAmount { get; set; }
    public int Header_Id { get; set; }
    public string? Header_InvoiceCode { get; set; }
    public DateTime Header_InvoiceDate { get; set; }
    public string? Header_InvoiceGuid { get; set; }
    public int? Header_InvoiceNo { get; set; }
    public string? Header_InvoiceQrcode { get; set; }
    public byte Header_StatusId { get; set; }
    public int? Header_UserId { get; set; }
    /// <summary>
    /// A byte like CompanyView.Id, so only values 0 to 255 fit.
    /// </summary>
    public byte Id { get; set; }
    public string InvoiceBarecode { get; set; } = string.Empty;
    public string InvoiceQRCode { get; set; } = string.Empty;
    public byte LanguageId { get; set; }
    public bool LogoExists { get; set; }
    public byte? MainCurrencyId { get; set; }
    public string Mobile { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public bool PrintforignDescription { get; set; }
    public string RegistrationNumber { get; set; } = string.Empty;
    public decimal SalesTaxPercentage { get; set; }
    public string TRN { get; set; } = string.Empty;
    public string UserPrinted { get; set; } = string.Empty;
    public bool VATApplicable { get; set; }
    public string Website { get; set; } = string.Empty;
}
