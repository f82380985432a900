using GaldaTra.Common.ViewModels.POS;

namespace SoldaRa.PointOfSale.ViewModels;

/// <summary>
/// What a hold slip print needs: the held invoice's barcode, the printer, the company and the cashier.
/// </summary>
public class PrintHoldRequest
{
    public string InvoiceBarcode { get; set; } = string.Empty;
    public PrinterView PrinterView { get; set; }
    public CompanyView CompanyInfoView { get; set; }
    public bool IsArabic { get; set; }
    public string ShiftId { get; set; } = string.Empty;
    public string Date { get; set; } = string.Empty;
    public string UserName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
    public string SellerName { get; set; } = string.Empty;
    public PosShiftUserView ShiftDetails { get; set; }
    public string Trn { get; set; } = string.Empty;
}
