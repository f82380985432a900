using GaldaTra.Common.ViewModels.POS;

namespace SoldaRa.PointOfSale.ViewModels;

/// <summary>
/// What a receipt print needs: the invoice, the printer, the company, the profile and the cashier.
/// </summary>
public class PrintRequest
{
    public InvoiceHeaderViewModel InvoiceHeaderView { get; set; }
    public PrinterView PrinterView { get; set; }
    public CompanyView CompanyInfoView { get; set; }
    public PosProfileView PosProfile { get; set; }
    public bool IsArabic { get; set; }
    public string ShiftId { get; set; } = string.Empty;
    public string Date { get; set; } = string.Empty;
    public string UserName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
    public string SellerName { get; set; } = string.Empty;
    public PosShiftUserView ShiftDetails { get; set; }
    public string Trn { get; set; } = string.Empty;
}
