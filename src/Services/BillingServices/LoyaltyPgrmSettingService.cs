/*
 * Loads the loyalty program settings from the local database and keeps the first result in memory
 * for later calls on the same instance.
 */
using Microsoft.EntityFrameworkCore;
using SQLitePCL;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Services.BillingServices
{
    public class LoyaltyPgrmSettingService
    {
        private LoyaltyPgrmSettingsView? LoyaltyPgrmSettings { get; set; } = null;
        public ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext { get; }
        public HttpClientHelper HttpClientHelper { get; }

        public LoyaltyPgrmSettingService(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext, HttpClientHelper httpClientHelper)
        {
            this.LoyaltyPgrmSettings = null;
            this._POSDbContext = _POSDbContext;
            HttpClientHelper = httpClientHelper;
            // Initializes the SQLitePCL provider bundle when the service is constructed, before
            // any query runs.
            Batteries_V2.Init();
        }
        public async Task<LoyaltyPgrmSettingsView?> GetLoyaltySettings()
        {
            // Only a non-null result is reused; when the table has no row the property stays null
            // and every call queries again.
            if (LoyaltyPgrmSettings != null)
            {
                return LoyaltyPgrmSettings;
            }
            POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
            try
            {
                // Takes the first row with no ordering applied.
                var loyaltyPgrmSettings = await dbContext.LoyaltyPgrm.FirstOrDefaultAsync();
                LoyaltyPgrmSettings = loyaltyPgrmSettings;
                return loyaltyPgrmSettings;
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
