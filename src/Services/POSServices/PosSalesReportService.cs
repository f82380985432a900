/*
 * Asks the server which users had shifts within a sales report's range. It passes every filter
 * from PosSalesReportParameters in the query string and returns the list the helper deserializes.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosSalesReportService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosSalesReportService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;

        }

        /// <summary>
        /// All six parameters are sent whatever the report type. The three dates go as eight digits
        /// (year, month, day, no separators) formatted with the invariant culture, so the query
        /// does not change with the user's locale. The other values are interpolated without
        /// escaping.
        /// </summary>
        public async Task<List<ShiftUsersInSalesResportRangeView>> GetShiftUsers(PosSalesReportParameters ReportParameters)
        {
            return await httpClientHelper.Get<List<ShiftUsersInSalesResportRangeView>>(
                                        $"api/Shifts/SalesStamentHistory?InvoiceDetailsReportType=" +
                                        $"{ReportParameters.InvoiceDetailsReportType}&" +
                                        $"SelectedFilterValue=" +
                                        $"{ReportParameters.SelectedFilterValue}&" +
                                        $"ShiftIdValue=" +
                                        $"{ReportParameters.ShiftIdValue}&" +
                                        $"DateFrom=" +
                                        $"{ReportParameters.DateFrom.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)}&" +
                                        $"DateTo=" +
                                        $"{ReportParameters.DateTo.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)}&" +
                                        $"Date=" +
                                        $"{ReportParameters.Date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)}", true);
        }
    }
}
