/*
 * Fetches inventory and POS report rows through HttpClientHelper, which deserializes each response
 * as a list. The two category stock reports share one query string built by Query. The live POS
 * report sends only the escaped barcode.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Reports;

namespace GaldaTra.Common.Services;

/// <summary>
/// Inventory and POS performance report client for the report screens, which add the calls they
/// make.
/// </summary>
public class InventoryAndPosReportService
{
    private readonly HttpClientHelper httpClientHelper;

    public InventoryAndPosReportService(HttpClientHelper httpClientHelper)
    {
        this.httpClientHelper = httpClientHelper;
    }

    /// <summary>
    /// The sales and purchase versions differ only in their endpoint; both send the same query,
    /// with the caller's IsSales value passed as given.
    /// </summary>
    public async Task<IEnumerable<StockReportView>> GetCategoryWiseSalesPerformanceReport(StockReportParameters reportParameters)
    {
        return await httpClientHelper.Get<List<StockReportView>>($"api/InventoryReports/CategoryWiseSalesStockReport{Query(reportParameters)}", true);
    }

    public async Task<IEnumerable<StockReportView>> GetCategoryWisePurchasePerformanceReport(StockReportParameters reportParameters)
    {
        return await httpClientHelper.Get<List<StockReportView>>($"api/InventoryReports/CategoryWisePurchaseStockReport{Query(reportParameters)}", true);
    }

    public async Task<IEnumerable<PosCategorySalesPerformanceView>> GetCategoryWiseLiveSalesPerformanceReport(PosSalesPerformanceReportParametersView reportParameters)
    {
        // A null barcode goes out as an empty value rather than being left out.
        return await httpClientHelper.Get<List<PosCategorySalesPerformanceView>>($"api/PosReports/CategorySalesPerformance?Barcode={Uri.EscapeDataString(reportParameters.Barcode ?? string.Empty)}", true);
    }

    /// <summary>
    /// Both dates are formatted yyyy-MM-dd. Code and the document type list are escaped, and a null
    /// becomes an empty value, so a code of "A&amp;B" goes out as Code=A%26B.
    /// </summary>
    private static string Query(StockReportParameters reportParameters) =>
        $"?IsSales={reportParameters.IsSales}&DateFrom={reportParameters.DateFrom:yyyy-MM-dd}&DateTo={reportParameters.DateTo:yyyy-MM-dd}" +
        $"&Code={Uri.EscapeDataString(reportParameters.Code ?? string.Empty)}&DocumentTypesListString={Uri.EscapeDataString(reportParameters.DocumentTypesListString ?? string.Empty)}";
}
