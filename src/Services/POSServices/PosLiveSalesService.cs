/*
 * Gathers the data behind a live sales view: product categories, active shifts, per-category sales
 * for one shift, and the company currency info. The calls are independent of each other. GetSales
 * needs a shift id as input, and GetActiveShifts is the call here that reads shifts.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosLiveSalesService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosLiveSalesService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<IEnumerable<ProductCategoryView>> GetCategories()
        {
            return await httpClientHelper.Get<IEnumerable<ProductCategoryView>>(
                                "api/PosDownloads/GetProductCategories", true);
        }
        public async Task<IEnumerable<ShiftFundsView>> GetActiveShifts()
        {
            return await httpClientHelper.Get<IEnumerable<ShiftFundsView>>(
                                            $"api/PosReports/GetActiveShiftId", true);
        }
        /// <summary>
        /// The shift id is appended to the query string, so 12 gives LiveCategorySales?ShiftId=12.
        /// </summary>
        public async Task<IEnumerable<PosLivesalesView>> GetSales(int ShiftId)
        {
            return await httpClientHelper.Get<IEnumerable<PosLivesalesView>>(
                                            $"api/PosLivesales/LiveCategorySales?ShiftId=" + ShiftId, true);
        }
        /// <summary>
        /// Uses the same CompanyCurrencyInfo route as PosLoyaltyPgrmService.GetCompanyCurrrency.
        /// </summary>
        public async Task<CompanyCurrencyView> GetCompanyCurrrency()
        {
            return await httpClientHelper.Get<CompanyCurrencyView>(
                                            $"api/PosDownloads/CompanyCurrencyInfo", true);
        }
    }
}
