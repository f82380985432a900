/*
 * Reads every POS shortcut row from the local database on each call, with no caching, opening a
 * new context per call and disposing it in finally even when the query throws.
 */
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper.BillingHelpers;

namespace GaldaTra.Common.Services.BillingServices
{
    public class BillingShortcutsService(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext, SQlitePopulatorHelper _SQlitePopulatorHelper)
    {
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext = _POSDbContext;
        private readonly SQlitePopulatorHelper _SQlitePopulatorHelper = _SQlitePopulatorHelper;

        public async Task<IEnumerable<PosShortcutsView>> GetShortcuts()
        {
            POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            try
            {
                // ToListAsync materializes the rows before finally disposes the context, so the
                // returned list stays usable.
                return await dbContext.PosShortcuts.ToListAsync();
            }
            finally
            {
                if (dbContext != null)
                {
                    await dbContext.DisposeAsync();
                }
            }
        }

    }
}
