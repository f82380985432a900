/*
 * Records and queries report retrieval history: listing all records, listing reason types,
 * checking whether a record exists for a shift and report type, and adding a record.
 * AddNewretrivalRecord performs no existence check of its own, so a caller that needs one must
 * call CheckretrivalRecordExsistance first.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosReportRetrivalRecService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosReportRetrivalRecService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        public async Task<IEnumerable<ReportRetrivalHistoryView>> GetRetrivalHistory()
        {
            return await httpClientHelper.Get<IEnumerable<ReportRetrivalHistoryView>>($"api/PosReportRetrival/AllRetrivalHistory", true);
        }
        public async Task<List<ReportRetrivalRznTypeView>> GetReportRetrivalRznTypes()
        {
            return await httpClientHelper.Get<List<ReportRetrivalRznTypeView>>($"api/PosReportRetrival/GetReasonTypes", true);
        }
        /// <summary>
        /// All three values are route segments. UserAsscoiationId defaults to 0, so
        /// CheckretrivalRecordExsistance(10, 2) requests CheckRecordExsistance/10/2/0.
        /// </summary>
        public async Task<bool> CheckretrivalRecordExsistance(int ShiftId,int ReportType, int UserAsscoiationId = 0)
        {
            return await httpClientHelper.Get<bool>($"api/PosReportRetrival/CheckRecordExsistance/{ShiftId}/{ReportType}/{UserAsscoiationId}", true);
        }
        /// <summary>
        /// Goes through the helper's Update method and returns the record as deserialized from the
        /// response.
        /// </summary>
        public async Task<ReportRetrivalHistoryView> AddNewretrivalRecord(ReportRetrivalHistoryView reportRetrivalHistory)
        {
            return await httpClientHelper.Update<ReportRetrivalHistoryView,ReportRetrivalHistoryView>($"api/PosReportRetrival/AddRetrivalRecord", reportRetrivalHistory, true);
        }
    }
}
