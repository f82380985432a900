/*
 * Wraps the report, shift, company-currency and cash-handover endpoints used for shift
 * reconciliation behind one HttpClientHelper. Each method builds its URL by putting the shift,
 * user and shift-user ids into the query string or path, awaits one helper call and returns what
 * it deserializes. The save and edit calls send the list of user reconciliations as the request
 * body and get back a ReportHeader. The breakdown report comes back as raw bytes and leaves this
 * class as a Base64 string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;

using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class ConcilReportService
    {
        /// <summary>
        /// Shared by every method; each request here goes through it with true as the final
        /// argument.
        /// </summary>
        private readonly HttpClientHelper httpClientHelper;

        public ConcilReportService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
        /// <summary>
        /// Sales statement rows for a whole shift, keyed only by ShiftId.
        /// </summary>
        public async Task<IEnumerable<ConcilReportView>> GetConcilreport (int ShiftId)
        {             
            return await httpClientHelper.Get<IEnumerable<ConcilReportView>>($"api/PosReports/SalesStatment?ShiftId={ShiftId}", true);

        }
        /// <summary>
        /// Statement for one user within a shift; both ids go into the query, so the result is a
        /// single view rather than a list.
        /// </summary>
        public async Task<ConcilReportView> GetUserConcilreport(int ShiftId , int ShiftUserId)
        {
            return await httpClientHelper.Get<ConcilReportView>($"api/PosReports/UserSalesStatment?ShiftId={ShiftId}&ShiftUserId={ShiftUserId}", true);
        }
        /// <summary>
        /// Calls the same endpoint with the same result type as GetCompanyCurrrency below, so the
        /// two return the same data.
        /// </summary>
        public async Task<CompanyCurrencyView> GetCompanyInfo()
        {
            return await httpClientHelper.Get<CompanyCurrencyView>("api/PosDownloads/CompanyCurrencyInfo", true);
        }
        /// <summary>
        /// All three ids are sent, for example ShiftId=5&amp;UserId=12&amp;ShiftUserId=40, and the
        /// server returns that user's funds lines.
        /// </summary>
        public async Task<IEnumerable<UserReconciliation>> GetUserReconciliation(int ShiftId, int UserId, int ShiftUserId)
        {
            return await httpClientHelper.Get<IEnumerable<UserReconciliation>>($"api/PosReports/GetUserFundsReconciliation?ShiftId={ShiftId}&UserId={UserId}&ShiftUserId={ShiftUserId}", true);
        }

        public async Task<IEnumerable<ReconciliationDone>> GetReconciliationUserId(int ShiftId)
        {
            return await httpClientHelper.Get<IEnumerable<ReconciliationDone>>($"api/PosReports/GetUserIDReconciliation?ShiftId={ShiftId}", true);
        }


        public async Task<ReportHeader> GetHeaderInfo(int ShiftId)
        {
            return await httpClientHelper.Get<ReportHeader>($"api/PosReports/GetReportHeader?ShiftId={ShiftId}", true);
        }

        /// <summary>
        /// The shift id goes in the path and the reconciliation list in the body; the server's
        /// ReportHeader is returned to the caller.
        /// </summary>
        public async Task<ReportHeader> SaveUserData(IEnumerable<UserReconciliation> userReconciliations, int shiftId)
        {
            return await httpClientHelper.Add<ReportHeader, IEnumerable<UserReconciliation>>($"api/PosReports/CreateUserFundsReconciliation/{shiftId}", userReconciliations, true);

        }

        /// <summary>
        /// Same body as SaveUserData, but sent through the helper's Update with both the shift and
        /// the user id in the path.
        /// </summary>
        public async Task<ReportHeader> EditUserData(IEnumerable<UserReconciliation> userReconciliations, int shiftId,int UserId)
        {
            return await httpClientHelper.Update<ReportHeader, IEnumerable<UserReconciliation>>($"api/PosReports/EditUserFundsReconciliation/{shiftId}/{UserId}", userReconciliations, true);

        }

        public async Task<ShiftView> GetShift(int Id)
        {
            return await httpClientHelper.Get<ShiftView>($"api/Shifts/{Id}", true);
        }

        public async Task<CompanyCurrencyView> GetCompanyCurrrency()
        {
            return await httpClientHelper.Get<CompanyCurrencyView>("api/PosDownloads/CompanyCurrencyInfo", true);
        }
        public async Task<Dictionary<short, CompanyCurrencyView>> GetProfileCurrencies()
        {
            return await httpClientHelper.Get<Dictionary<short, CompanyCurrencyView>>("api/PosProfile/ProfileCurrencies", true);
        }

        /// <summary>
        /// The flag is written as 1 or 0, so ByDenomination=true gives "&amp;ByDenomination=1", and
        /// IsPOS=1 is always appended. The bytes are Base64-encoded so callers receive a string.
        /// </summary>
        public async Task<string> Getbreakdownreport(int ShiftId, int UserId, int ShiftUserId, bool ByDenomination = false)
        {
            return Convert.ToBase64String(await httpClientHelper.GetArrayOfBytes($"api/CashHandoverReport?ShiftId={ShiftId}&UserId={UserId}&ShiftUserId={ShiftUserId}&ByDenomination={(ByDenomination ? 1 : 0)}&IsPOS=1", true));
        }
    }

}
