/*
 * Fetches the company record from the local point-of-sale database, taking the row with the lowest
 * Id.
 */
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Services.BillingServices
{
    public class BillingCompanyService(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext)
    {
        public async Task<CompanyView> GetCompanyInfo()
        {
            await using var dbContext = await _POSDbContext.CreateDbContextAsync();

            // Ordering by Id keeps the pick stable when several rows exist; an empty table yields
            // null.
            var companyList = await dbContext.Company.OrderBy(v => v.Id).FirstOrDefaultAsync() ?? null;
            return companyList;
        }
    }
}
