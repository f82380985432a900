/*
 * Builds printable point-of-sale invoice documents by turning invoice, printer-line, profile and
 * company data into named datasets that a report service renders to bytes. The sale receipt,
 * credit note and hold paths share the same printer-line grouping and footer fallback. The sale
 * and credit note paths also share helpers that compute print flags, QR text, payment totals and
 * per-rate tax groups. The A4 path instead flattens company and header fields onto one receipt
 * view before rendering. The sale and credit note paths change the invoice they receive, and the
 * sale path can also replace the company logo with one re-encoded through ImageSharp.
 */
using Neodynamic.Blazor;
using NPOI.Util;
using PointOfSale.Client.Pages.Sale;
using SixLabors.ImageSharp.Processing;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.ViewModels.POS;
using PosProfileView = SoldaRa.PointOfSale.ViewModels.PosProfileView;

namespace PointOfSale.Client.Helpers;
/// <summary>
/// The rendering methods use the report service and the designer service from the constructor, and
/// each returns whatever byte array the report service produces.
/// </summary>
public class InvoiceBitmapHelper
{
    private readonly JSPrintManager jSPrintManager;
    private readonly IReportService reportService;
    private readonly PosInvoiceDesignerService posInvoiceDesignerService;

    /// <summary>
    /// Print flags and header text passed as dataset "root2". CreatePrintInfo fills it for sale and
    /// credit note receipts. The hold receipt sets only seller, TRN, clerk, machine, barcode and
    /// the current time, so InvoiceStatus keeps its default of 2 and every other print flag stays
    /// false.
    /// </summary>
    public class PrintinvoiceInformation
    {
        public string SellerName { get; set; } = string.Empty;
        public string Reference { get; set; } = string.Empty;
        public string Comment { get; set; } = string.Empty;
        /// <summary>
        /// Taxpayer Registration Number
        /// </summary>
        public string Trn { get; set; } = string.Empty;
        public string Clerk { get; set; } = string.Empty;       
        public string MachineName { get; set; } = string.Empty;
        public DateTime InvoiceDate { get; set; }
        public string InvoiceQrcode { get; set; } = string.Empty;
        public bool PrintQrCode { get; set; }
        public string Barcode { get; set; } = string.Empty;
        public double TotalDiscount { get; set; }
        public int InvoiceStatus { get; set; } = 2;
        public bool PrintForeignDesc { get; set; }
        public bool PrintLogo { get; set; }
        public bool PrintBarcode { get; set; }
        public bool PrintSignature { get; set; }
        public bool PrintDelivery { get; set; }
        public bool PrintLoyaltyProgram { get; set; }
        public bool IsRePrint { get; set; }
    }
    /// <summary>
    /// Totals in the base amount, filled by CalculatePaymentSummary and passed as "root7".
    /// </summary>
    public class PaymentSummary
    {
        public double Paid { get; set; }
        public double Balance { get; set; }
        public double TotalAmount { get; set; }
    }
    /// <summary>
    /// One row per distinct tax percentage among non-voided lines, passed as "root8".
    /// </summary>
    public class TaxDetails
    {
        public string Code { get; set; } = string.Empty;
        public double taxPercentage { get; set; }
        public double Amount { get; set; }
        public double TaxAmount { get; set; }
    }
    /// <summary>
    /// Customer block passed as "root12"; its text fields are empty strings when the invoice has no
    /// customer.
    /// </summary>
    public class CustomerDetail
    {
        public string CustomerName { get; set; } = string.Empty;
        public double PointsReceived { get; set; }
        public string PhoneNumber { get; set; } = string.Empty;
        public string Barcode { get; set; } = string.Empty;
    }
    private PosShiftUserView ShiftDeatils { get; set; } = new PosShiftUserView();
    public InvoiceBitmapHelper(JSPrintManager jSPrintManager, IReportService reportService,PosInvoiceDesignerService posInvoiceDesignerService)
    {
        this.jSPrintManager = jSPrintManager;
        this.reportService = reportService;
        this.posInvoiceDesignerService = posInvoiceDesignerService;
    }
    /// <summary>
    /// Renders the sale receipt. InvoiceHeader must carry a non-null InvoiceDetails list, because
    /// the voided-line step reads it before any null check.
    /// </summary>
    public async Task<byte[]> CreateReceipt(
    bool IsArabic,
    InvoiceHeaderViewModel InvoiceHeader,
    PrinterView printerSettings,
    PosProfileView profile,
    CompanyView CompanyInfo,
    string SellerName,
    string Trn,
    string Clerk,
    string MachineName,
    bool? darkenLogo = false,
    bool IsEmailInvoicePrinting = false)
    {
        // Printer lines are split by LineTypeId. Groups 1, 3 and 4 become the header, top-header
        // and bottom-header lists, each empty when that type has no lines. Only the first line of
        // group 2 is used, as the footer.
        var printLinesGroups = printerSettings.Lines.GroupBy(v => v.LineTypeId);
        var printHeaderLines = printLinesGroups.FirstOrDefault(v => v.Key == 1) ?? Enumerable.Empty<LineView>();
        var printTopHeaderLines = printLinesGroups.FirstOrDefault(v => v.Key == 3) ?? Enumerable.Empty<LineView>();
        var printBottomHeaderLines = printLinesGroups.FirstOrDefault(v => v.Key == 4) ?? Enumerable.Empty<LineView>();
        // Without a type-2 line the footer is a blank Arial line of size 19, so the report always
        // receives a footer object.
        var linefotter = printLinesGroups.FirstOrDefault(v => v.Key == 2)?.FirstOrDefault()
        ?? new LineView
        {
            Id = 0,
            FontSize = 19,
            Font = "arial",
            LineText = "",
            LineTypeName = "",
            LineTypeId = 2,
            IsBold = false
        };


        var invoicePrintDetails = printHeaderLines;
        // Unless the print-voided-items policy is active, voided lines are dropped by replacing
        // InvoiceHeader.InvoiceDetails, and the caller sees the shorter list afterwards.
        // Everything below, including the "root3" dataset, then works from that list.
        if (!profile.PosProfilePolicies.Any(policy => policy.PolicyId == (int)PosProfilePolicies.PrintVoidedItemsOnInvoice
                && policy.IsActive))
        {
            InvoiceHeader.InvoiceDetails = InvoiceHeader.InvoiceDetails.Where(v => v.IsVoided == false).ToList();
        }
        else
        {
            // With the policy active, voided lines stay in the list and "- " is prefixed to their
            // quantity text, so "3" prints as "- 3". The prefix is written onto the caller's line
            // objects, so calling again on the same header prefixes again.
            foreach (var voidedItems in InvoiceHeader.InvoiceDetails.Where(v => v.IsVoided == true))
            {
                voidedItems.Quantity = "- " + voidedItems.Quantity;
            }
        }
        // Points sum RoyaltyPts over non-voided lines only, so voided lines kept for printing add
        // nothing. Lines worth 10 and 5 points plus a voided one worth 7 give PointsReceived 15.
        var customerDetails = new CustomerDetail()
        {
            CustomerName = InvoiceHeader.PosCustomer != null ? InvoiceHeader.PosCustomer.Name : string.Empty,
            PhoneNumber = InvoiceHeader.PosCustomer?.Contact ?? string.Empty,
            Barcode = InvoiceHeader.PosCustomer != null ? InvoiceHeader.PosCustomer.Barcode : string.Empty,
            PointsReceived = InvoiceHeader.InvoiceDetails != null ? (double)InvoiceHeader.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.RoyaltyPts) : 0
        };

        // The logo is adjusted only when darkenLogo is true, a company with a non-empty logo is
        // given and the print-logo policy is active. The result overwrites CompanyInfo.Base64Logo
        // on the caller's object.
        if (darkenLogo.HasValue && darkenLogo.Value && CompanyInfo != null && !string.IsNullOrEmpty(CompanyInfo.Base64Logo))
        {
            if (profile.PosProfilePolicies.Any(policy => policy.PolicyId == (int)PosProfilePolicies.PrintLogo
                        && policy.IsActive))
                CompanyInfo.Base64Logo = ConvertBase64ImageToGrayscale(CompanyInfo.Base64Logo);
        }



        // Each "rootN" key names a dataset that the "POSInvoice" report reads, and the language
        // argument is "ar" or "en". Null payments or delivery details become empty lists so the
        // report always gets a collection. The invoice design is awaited while the dictionary is
        // built.
        var reportString = await reportService.GetReportDataAsBytes(
            new Dictionary<string, object>()
            {
                  { "root", invoicePrintDetails },
                  { "root2", CreatePrintInfo(profile, SellerName, Trn, Clerk, MachineName, CompanyInfo, InvoiceHeader)},
                  { "root3", InvoiceHeader.InvoiceDetails?.ToList() ?? new List<InvoiceDetailViewModel>() },
                  { "root4", CompanyInfo },
                  { "root5", linefotter },
                  { "root6", InvoiceHeader.InvoicePayments?.ToList() ?? new List<InvoicePaymentView>() },
                  { "root7", CalculatePaymentSummary(InvoiceHeader) },
                  { "root8", CalculateTaxDetails(InvoiceHeader) },
                  { "root9",printBottomHeaderLines },
                  { "root10", printTopHeaderLines },
                  { "root11",InvoiceHeader.InvoiceDeliveryDetail == null ? new  List<InvoiceDeliveryDetailView>() : InvoiceHeader.InvoiceDeliveryDetail.ToList() },
                  { "root12", customerDetails },
                  { "root13",await posInvoiceDesignerService.GetPosInvoiceDesign() }


            }, "POSInvoice"
            , IsArabic ? "ar" : "en",null,false);

        return reportString;
    }
    /// <summary>
    /// Follows the same flow as CreateReceipt but renders the "POSCreditNoteInvoice" report. It has
    /// no logo step and no "root10" entry.
    /// </summary>
    public async Task<byte[]> CreateCreditNoteReceipt(
    bool IsArabic,
    InvoiceHeaderViewModel InvoiceHeader,
    PrinterView printerSettings,
    PosProfileView profile,
    CompanyView CompanyInfo,
    string SellerName,
    string Trn,
    string Clerk,
    string MachineName)
    {
        var printLinesGroups = printerSettings.Lines.GroupBy(v => v.LineTypeId);
        var printHeaderLines = printLinesGroups.FirstOrDefault(v => v.Key == 1) ?? Enumerable.Empty<LineView>();
        var printFooterLines = printLinesGroups.FirstOrDefault(v => v.Key == 3) ?? Enumerable.Empty<LineView>();
        var printBottomHeaderLines = printLinesGroups.FirstOrDefault(v => v.Key == 4) ?? Enumerable.Empty<LineView>();
        var linefotter = printLinesGroups.FirstOrDefault(v => v.Key == 2)?.FirstOrDefault()
        ?? new LineView
        {
            Id = 0,
            FontSize = 19,
            Font = "arial",
            LineText = "",
            LineTypeName = "",
            LineTypeId = 2,
            IsBold = false
        };


        var invoicePrintDetails = printHeaderLines;
        // Voided lines are handled as on the sale receipt: either the caller's list is replaced or
        // voided quantities get the "- " prefix.
        if (!profile.PosProfilePolicies.Any(policy => policy.PolicyId == (int)PosProfilePolicies.PrintVoidedItemsOnInvoice
                && policy.IsActive))
        {
            InvoiceHeader.InvoiceDetails = InvoiceHeader.InvoiceDetails.Where(v => v.IsVoided == false).ToList();
        }
        else
        {
            foreach (var voidedItems in InvoiceHeader.InvoiceDetails.Where(v => v.IsVoided == true))
            {
                voidedItems.Quantity = "- " + voidedItems.Quantity;
            }
        }
        var customerDetails = new CustomerDetail()
        {
            CustomerName = InvoiceHeader.PosCustomer != null ? InvoiceHeader.PosCustomer.Name : string.Empty,
            PhoneNumber = InvoiceHeader.PosCustomer?.Contact ?? string.Empty,
            Barcode = InvoiceHeader.PosCustomer != null ? InvoiceHeader.PosCustomer.Barcode : string.Empty,
            PointsReceived = InvoiceHeader.InvoiceDetails != null ? (double)InvoiceHeader.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.RoyaltyPts) : 0
        };

        var reportString = await reportService.GetReportDataAsBytes(
            new Dictionary<string, object>()
            {
                  { "root", invoicePrintDetails },
                  { "root2", CreatePrintInfo(profile, SellerName, Trn, Clerk, MachineName, CompanyInfo, InvoiceHeader)},
                  { "root3", InvoiceHeader.InvoiceDetails?.ToList() ?? new List<InvoiceDetailViewModel>() },
                  { "root4", CompanyInfo },
                  { "root5", linefotter },
                  { "root6", InvoiceHeader.InvoicePayments?.ToList() ?? new List<InvoicePaymentView>() },
                  { "root7", CalculatePaymentSummary(InvoiceHeader) },
                  { "root8", CalculateTaxDetails(InvoiceHeader) },
                  { "root9",printBottomHeaderLines },
                  { "root11",InvoiceHeader.InvoiceDeliveryDetail == null ? new  List<InvoiceDeliveryDetailView>() : InvoiceHeader.InvoiceDeliveryDetail.ToList() },
                  { "root12", customerDetails },
                   { "root13",await posInvoiceDesignerService.GetPosInvoiceDesign() }
            }, "POSCreditNoteInvoice"
            , IsArabic ? "ar" : "en",
            null, 
            false);

        return reportString;
    }

    /// <summary>
    /// Renders a held sale with the "POSHoldedInvoice" report using only the footer line, the
    /// company data and a minimal print-info object. No invoice lines, payments or taxes are
    /// passed.
    /// </summary>
    public async Task<byte[]> CreateHoldReceipt(
    bool IsArabic,
    string InvoiceBarcode,
    PrinterView printerSettings,
    CompanyView CompanyInfo,
    string SellerName,
    string Trn,
    string Clerk,
    string MachineName)
    {
        var linefooter = printerSettings.Lines.GroupBy(v => v.LineTypeId).FirstOrDefault(v => v.Key == 2)?.FirstOrDefault()
                                      ?? new LineView
                                      {
                                          Id = 0,
                                          FontSize = 19,
                                          Font = "arial",
                                          LineText = "",
                                          LineTypeName = "",
                                          LineTypeId = 2,
                                          IsBold = false
                                      };

        // The date is the current clock time, not an invoice date, and the QR text stays empty
        // with PrintQrCode false.
        var invoicePrintDetails = new PrintinvoiceInformation()
        {
            SellerName = SellerName,
            Trn = Trn,
            Clerk = Clerk,
            MachineName = MachineName,
            PrintQrCode = false,
            InvoiceDate = DateTime.Now,
            Barcode = InvoiceBarcode,
            InvoiceQrcode = string.Empty
        };

        var reportString = await reportService.GetReportDataAsBytes(
            new Dictionary<string, object>()
            {
                  { "root2", invoicePrintDetails },
                  { "root4", CompanyInfo },
                  { "root5", linefooter },
            }, "POSHoldedInvoice"
            , IsArabic ? "ar" : "en",
            null,
            false);

        return reportString;
    }
    /// <summary>
    /// Builds the A4 layout from one flattened receipt view. Company fields are mapped first, then
    /// the QR text and the printing clerk are added and header fields overwrite the mapping's
    /// placeholders. Lines are filtered by policy without changing InvoiceInfo.
    /// </summary>
    public async Task<byte[]> GetA4Recipt(bool IsArabic, CompanyView Company,
        InvoiceHeaderViewModel InvoiceInfo, PosProfileView profile, string Clerk)
    {
        var data = MapToCompanyReciptDto(Company);
        // Format string for amounts: DecimalPlaces 2 gives "N2", so 1234.5 formats as 1,234.50
        // under an English culture.
        string Rounding = "N" + data.DecimalPlaces.ToString();
        // The QR code is built from InvoiceInfo before FilterInvoiceDetails runs, so its totals
        // skip voided lines themselves.
        data.InvoiceQRCode = GenerateQrCode(data, InvoiceInfo, Rounding);
        data.UserPrinted = Clerk;
        var InvoiceDetails = FilterInvoiceDetails(InvoiceInfo, profile);
        // Must run after MapToCompanyReciptDto, because it overwrites that method's header
        // placeholders such as zero ids, null codes and the current time.
        PopulateHeaderProperties(data, InvoiceInfo);


        string langCode = IsArabic == true ? "ar" : "en";

        // Payments are passed unchanged, so a null InvoicePayments reaches the report as null.
        return await GenerateReportData(data, InvoiceDetails, InvoiceInfo.InvoicePayments, langCode);
    }

    /// <summary>
    /// Only CompanyInfo has a null fallback, an empty receipt view; details and payments go to
    /// "A4InvoiceReport" as given.
    /// </summary>
    private async Task<byte[]> GenerateReportData(
       CompanyReciptView CompanyInfo,
       IEnumerable<InvoiceDetailViewModel> InvoiceDetails,
       object InvoicePayments,
       string langCode = "en"
   )
    {
        return await reportService.GetReportDataAsBytes(
            new Dictionary<string, object>()
            {
               { "root", CompanyInfo??new CompanyReciptView() },
               { "root2", InvoiceDetails},
               { "root3", InvoicePayments}
            }, "A4InvoiceReport"
            , langCode,
            null, false);
    }
    /// <summary>
    /// Lowers brightness to 65 percent and triples contrast on the decoded image. It then returns a
    /// PNG data URI whatever the input format was.
    /// </summary>
    public string ConvertBase64ImageToGrayscale(string base64Image)
    {
        string originalImage = base64Image.Copy();
        // A data URI prefix such as "data:image/jpeg;base64," is cut at the first comma, so only
        // the payload is decoded.
        if (base64Image.StartsWith("data:image"))
        {
            base64Image = base64Image.Substring(base64Image.IndexOf(",") + 1);
        }
        var img = base64Image;
        // Payloads shorter than 50 characters are not decoded; the original input, prefix
        // included, is returned.
        if (img.Length < 50) return originalImage;
        // Invalid base64 throws FormatException here, and bytes ImageSharp cannot read throw at
        // Load. Callers then get an exception rather than the original string.
        byte[] imageBytes = Convert.FromBase64String((string)base64Image);


        using (var ms = new MemoryStream(imageBytes))
        using (var outStream = new MemoryStream())
        {
            using (var image = SixLabors.ImageSharp.Image.Load<SixLabors.ImageSharp.PixelFormats.Rgba32>(ms))
            {

                image.Mutate(x =>
                {
                    x.Brightness(0.65f); // Decrease brightness
                    x.Contrast(3f); // Increase contrast
                });

                image.Save(outStream, new SixLabors.ImageSharp.Formats.Png.PngEncoder());
            }

            byte[] grayscaleBytes = outStream.ToArray();
            // The prefix is always PNG, because the image was re-encoded with the PNG encoder
            // above.
            return "data:image/png;base64," + Convert.ToBase64String(grayscaleBytes);
        }
    }

    /// <summary>
    /// Returns true when the string decodes and loads as an image, and throws otherwise instead of
    /// returning false. Unlike the converter it strips no data URI prefix, so a prefixed string
    /// fails to decode.
    /// </summary>
    public bool Validatebase64(string base64Data)
    {

        byte[] imageBytes = Convert.FromBase64String(base64Data);

        using (var ms = new MemoryStream(imageBytes))
        using (var image = SixLabors.ImageSharp.Image.Load(ms))
        {
            return image != null;
        }
    }

    /// <summary>
    /// Copies company fields one to one and sets the invoice fields to placeholders: zero ids, null
    /// codes, empty barcode and QR text, and the current time. GetA4Recipt later replaces the
    /// Header_ values, the QR text and UserPrinted.
    /// </summary>
    public CompanyReciptView MapToCompanyReciptDto(CompanyView companyView)
    {
      

        var companyReciptDto = new CompanyReciptView
        {
            Id = companyView.Id,
            CompanyName = companyView.CompanyName,
            CompanyLogo = companyView.CompanyLogo,
            CompanyAddress = companyView.CompanyAddress,
            Email = companyView.Email,
            Phone = companyView.Phone,
            Mobile = companyView.Mobile,
            Website = companyView.Website,
            MainCurrencyId = companyView.MainCurrencyId,
            VATApplicable = companyView.VATApplicable,
            CurrencyName = companyView.CurrencyName,
            CurrencyNameLabel = companyView.CurrencyNameLabel,
            CurrencyNameSubLabel = companyView.CurrencyNameSubLabel,
            RegistrationNumber = companyView.RegistrationNumber,
            TRN = companyView.TRN,
            SalesTaxPercentage = companyView.SalesTaxPercentage,
            DecimalPlaces = companyView.DecimalPlaces,
            ForeignCompanyName = companyView.ForeignCompanyName,
            ForeignCompanyAddress = companyView.ForeignCompanyAddress,
            LogoExists = companyView.LogoExists,
            GarrerelLogo = companyView.GarrerelLogo,
            LanguageId = companyView.LanguageId,
            Base64Logo = companyView.Base64Logo,

            // Header-specific fields
            InvoiceBarecode = string.Empty,
            InvoiceQRCode = string.Empty,
            Header_Id = 0,
            Header_InvoiceNo = null,
            Header_UserId = null,
            Header_StatusId = 0,
            Header_InvoiceDate = DateTime.Now,
            Header_InvoiceCode = null,
            Header_InvoiceQrcode = null,
            Header_InvoiceGuid = null,
            Header_DiscountAmount = null,
            Header_Called = null,
            Header_Barcode = null,
            UserPrinted = string.Empty,
           PrintforignDescription = false
        };

        return companyReciptDto;
    }
    /// <summary>
    /// The QR text uses the company name and TRN, with an empty TRN when null, plus the invoice
    /// date. It adds the non-voided total including tax and the non-voided tax, both formatted with
    /// the rounding string. The tax is first rounded to DecimalPlaces, so a tax sum of 7.456 with
    /// two places becomes "7.46".
    /// </summary>
    string GenerateQrCode(CompanyReciptView CompanyInfo, InvoiceHeaderViewModel InvoiceInfo, string Rounding)
    {
        return QrEncodingClass.QrEncoding(
                                      CompanyInfo.CompanyName,
                                      CompanyInfo.TRN ?? string.Empty,
                                      InvoiceInfo.InvoiceDate,
                                      InvoiceInfo.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Tax + v.Amount).ToString(Rounding),
                                      Math.Round(InvoiceInfo.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Tax), (int)CompanyInfo.DecimalPlaces).ToString(Rounding));
    }
    /// <summary>
    /// When no active profile policy with id 13 exists, a new list without voided lines is
    /// returned. Otherwise the original collection is returned, and InvoiceInfo itself is never
    /// changed.
    /// </summary>
    IEnumerable<InvoiceDetailViewModel> FilterInvoiceDetails(InvoiceHeaderViewModel InvoiceInfo, PosProfileView profile)
    {

        var InvoiceDetails = InvoiceInfo.InvoiceDetails;
        if (!profile.PosProfilePolicies.Any(v => v.IsActive == true && v.PolicyId == 13))
        {

            InvoiceDetails = InvoiceDetails.Where(v => v.IsVoided == false).ToList();
        }

        return InvoiceDetails;
    }
    /// <summary>
    /// Copies header values onto the view. The discount is the tax-inclusive discount cast to
    /// double, and Header_Called takes CalledInvoiceGuid.
    /// </summary>
    void PopulateHeaderProperties(CompanyReciptView CompanyInfo, InvoiceHeaderViewModel InvoiceInfo)
    {
        CompanyInfo.Header_Id = InvoiceInfo.Id;
        CompanyInfo.Header_InvoiceNo = InvoiceInfo.InvoiceNo;
        CompanyInfo.Header_UserId = InvoiceInfo.UserId;
        CompanyInfo.Header_StatusId = InvoiceInfo.StatusId;
        CompanyInfo.Header_InvoiceDate = InvoiceInfo.InvoiceDate;
        CompanyInfo.Header_InvoiceCode = InvoiceInfo.InvoiceCode;
        CompanyInfo.Header_InvoiceQrcode = InvoiceInfo.InvoiceQrcode;
        CompanyInfo.Header_InvoiceGuid = InvoiceInfo.InvoiceGuid;
        CompanyInfo.Header_DiscountAmount = (double)InvoiceInfo.TaxInclusiveDiscountAmt;
        CompanyInfo.Header_Called = InvoiceInfo.CalledInvoiceGuid;
        CompanyInfo.Header_Barcode = InvoiceInfo.Barcode;
    }

    /// <summary>
    /// Groups non-voided lines by TaxPercentage in order of first appearance and sums amount and
    /// tax per group. The code is "S8" for a positive rate and "S1" otherwise. Lines at 5 percent
    /// of 100/5 and 50/2.5 plus one at 0 percent of 20 give {5, 150, 7.5, "S8"} and {0, 20, 0,
    /// "S1"}.
    /// </summary>
    private List<TaxDetails> CalculateTaxDetails(InvoiceHeaderViewModel invoiceHeader)
    {
        var taxGroups = invoiceHeader.InvoiceDetails
            .Where(v => !v.IsVoided)
            .GroupBy(v => v.TaxPercentage)
            .ToList();

        var taxDetailsList = new List<TaxDetails>();

        foreach (var group in taxGroups)
        {
            var taxDetail = new TaxDetails
            {
                taxPercentage = (double)group.FirstOrDefault().TaxPercentage,
                Amount = (double)group.Sum(x => x.Amount),
                TaxAmount = (double)group.Sum(x => x.Tax),
                Code = group.FirstOrDefault().TaxPercentage > 0 ? "S8" : "S1",
            };
            taxDetailsList.Add(taxDetail);
        }

        return taxDetailsList;
    }

    /// <summary>
    /// Empty or whitespace comment and reference become "". Each print flag is true only when its
    /// policy is active, except delivery, which comes from the profile. The QR text uses the seller
    /// name and TRN passed in, and formats non-voided totals with CurrencyDecimalPlaces.
    /// </summary>
    private PrintinvoiceInformation CreatePrintInfo(PosProfileView profile, string sellerName, string trn, string clerk, string machineName, CompanyView companyInfo, InvoiceHeaderViewModel invoiceHeader)
    {
        var invoicePrintDetails = new PrintinvoiceInformation()
        {
            SellerName = sellerName,
            Trn = trn,
            Clerk = clerk,
            Comment = string.IsNullOrWhiteSpace(invoiceHeader.Comment) ? ""
            : invoiceHeader.Comment,

             Reference = string.IsNullOrWhiteSpace(invoiceHeader.Reference) ? ""
            : invoiceHeader.Reference,

            MachineName = machineName,
            PrintQrCode = profile.PosProfilePolicies.Any(policy => policy.PolicyId == (int)PosProfilePolicies.PrintQrCodeInReceipt
                        && policy.IsActive),
            InvoiceDate = invoiceHeader.InvoiceDate,
            Barcode = invoiceHeader.Barcode ?? string.Empty,
            InvoiceStatus = invoiceHeader.StatusId,
            InvoiceQrcode = ReceiptQR.QrEncoding(sellerName, trn, invoiceHeader.InvoiceDate,
                            invoiceHeader.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Tax + v.Amount).ToString(companyInfo.CurrencyDecimalPlaces),
                            invoiceHeader.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Tax).ToString(companyInfo.CurrencyDecimalPlaces)),
            PrintForeignDesc = profile.PosProfilePolicies.Any(p => p.PolicyId == (int)PosProfilePolicies.PrintArabicArticleDescription && p.IsActive),
            PrintLogo = profile.PosProfilePolicies.Any(p => p.PolicyId == (int)PosProfilePolicies.PrintLogo && p.IsActive),
            PrintBarcode = profile.PosProfilePolicies.Any(p => p.PolicyId == (int)PosProfilePolicies.PrintBarcodeOnInvoice && p.IsActive),
            PrintSignature = profile.PosProfilePolicies.Any(p => p.PolicyId == (int)PosProfilePolicies.PrintSignaturOnInvoice && p.IsActive),
            PrintDelivery = profile.EnableDelivery,
            PrintLoyaltyProgram = profile.PosProfilePolicies.Any(p => p.PolicyId == (int)PosProfilePolicies.PrintLoyaltyProgramDetails && p.IsActive),
            IsRePrint = invoiceHeader.IsRePrint
        };
        // TotalDiscount stays 0 unless at least one line has a positive DiscountAmount. Then it
        // takes the header's whole tax-inclusive discount, not a sum of line discounts.
        if (invoiceHeader.InvoiceDetails.Any(item => item.DiscountAmount.HasValue && item.DiscountAmount.Value > 0))
        {
            invoicePrintDetails.TotalDiscount = (double)invoiceHeader.TaxInclusiveDiscountAmt;
        }
        return invoicePrintDetails;
    }

    /// <summary>
    /// TotalAmount is amount plus tax over non-voided lines, and Paid and Balance are set after the
    /// payments are summed.
    /// </summary>
    private PaymentSummary CalculatePaymentSummary(InvoiceHeaderViewModel invoiceHeader)
    {
        var summary = new PaymentSummary()
        {
            Paid = 0,
            Balance = 0,
            TotalAmount = (double)invoiceHeader.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Amount + v.Tax)
        };

        double extra = 0;
        double paid = 0;

        if (invoiceHeader.InvoicePayments != null)
        {
            foreach (var payment in invoiceHeader.InvoicePayments)
            {
                // Payments without a CurrencyId count as given; the rest are multiplied by Rate,
                // which must then have a value or Rate.Value throws. An Amount of 10 at Rate 3.5
                // counts as 35, and ExtraAmount is converted the same way.
                paid += !payment.CurrencyId.HasValue ? (double)payment.Amount : (double)payment.Amount * (double)payment.Rate.Value;
                extra += !payment.CurrencyId.HasValue ? (double)payment.ExtraAmount : (double)payment.ExtraAmount * (double)payment.Rate.Value;
            }
        }

        // Extra amounts count as paid: a total of 100 with 80 paid and 30 extra gives Paid 110 and
        // Balance -10.
        summary.Paid = paid + extra;
        summary.Balance = summary.TotalAmount - summary.Paid;
        // This only affects a zero balance, turning a negative zero into positive zero so it does
        // not print as "-0"; non-zero balances keep their sign.
        summary.Balance = summary.Balance == 0 ? Math.Abs(summary.Balance) : summary.Balance;

        return summary;
    }


}
