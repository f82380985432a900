/*
 * Loads the POS profile, the company WhatsApp policy, the inventory products policy and the
 * currency list from the local database, each behind CacheService.GetOrAddAsync under its own key.
 * Every getter passes a factory that opens a fresh context, runs one query and disposes the
 * context in finally, so a context never outlives a load. When the cached call yields null, the
 * profile, inventory policy and currency getters throw InvalidOperationException, while the
 * WhatsApp getter falls back to an empty WhatsAppPolicyView.
 */
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Services.BillingServices
{
    public class BillingProfileService(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext, CacheService cacheService)
    {
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext = _POSDbContext;
        private readonly CacheService _cacheService = cacheService;

        public async Task<PosProfileView> GetProfile()
        {
            return await _cacheService.GetOrAddAsync("PosProfile", async () =>
            {
                POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
                try
                {
                    // Takes the first profile row with no ordering, eagerly loading its policies,
                    // delivery policies, payments and customer service devices so callers can read
                    // them without further queries.
                    return await
                        dbContext.PosProfile
                       .Include(v => v.PosProfilePolicies)
                       .Include(v => v.PosDeliveryPolicies)
                       .Include(v => v.PosProfilePayments)
                       .Include(v => v.CustomerServiceDevices)
                       .FirstOrDefaultAsync();
                }
                finally
                {
                    if (dbContext != null)
                    {
                        await dbContext.DisposeAsync();
                    }
                }
            }) ?? throw new InvalidOperationException("Profile could not be loaded.");
        }
        public async Task<WhatsAppPolicyView> GetCompanyWhatsAppPolicies()
        {
            // Unlike the other getters, a missing row here is not an error: a default
            // WhatsAppPolicyView is returned instead.
            return await _cacheService.GetOrAddAsync("CompanyWhatsAppPolicies", async () =>
            {
                POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
                try
                {
                    return await dbContext.WhatsAppPolicies.FirstOrDefaultAsync();
                }
                finally
                {
                    if (dbContext != null)
                    {
                        await dbContext.DisposeAsync();
                    }
                }
            }) ?? new WhatsAppPolicyView();
        }
        public async Task<InventoryProductsPolicyView> GetInventoryProductsPolicy()
        {
            return await _cacheService.GetOrAddAsync("Policies", async () =>
            {
                POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
                try
                {
                    // Only the first row is read, so with several policy rows the one returned
                    // depends on the order the database yields them.
                    return await dbContext.InventoryProductsPolicies.FirstOrDefaultAsync();
                }
                finally
                {
                    if (dbContext != null)
                    {
                        await dbContext.DisposeAsync();
                    }
                }
            }) ?? throw new InvalidOperationException("Policies could not be loaded.");
        }

        public async Task<IEnumerable<Currency>> GetCurrencies()
        {
            return await _cacheService.GetOrAddAsync("Currencies", async () =>
            {
                POSDbContext dbContext = await _POSDbContext.CreateDbContextAsync();
                try
                {
                    // Each currency comes with its denominations loaded through Include; an empty
                    // table gives an empty list rather than null.
                    return await dbContext.PosCurrencies
                       .Include(v => v.PosCurrencyDenominations)
                       .ToListAsync();
                }
                finally
                {
                    if (dbContext != null)
                    {
                        await dbContext.DisposeAsync();
                    }
                }
            }) ?? throw new InvalidOperationException("Currencies could not be loaded.");
        }
    }
}
