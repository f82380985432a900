/*
 * Checks that the POS store, pointed by the configure hook at a SQLite file of this test's own,
 * keeps a profile with its nested collections, two policies and a currency with denominations. It
 * also checks that BillingProfileService reads each of them back. The data is committed through
 * the app's ISqliteWasm factory and that context is disposed before any of the service's reads.
 */
using GaldaTra.Common.Services.BillingServices;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Tests;

public class PosStoreTests
{
    [Fact]
    public async Task The_store_opens_on_a_SQLite_file_and_gives_back_what_BillingProfileService_reads()
    {
        var file = Path.Combine(Path.GetTempPath(), $"pos-{Guid.NewGuid():N}.db");
        // Pooling=false lets SQLite let go of the file once the contexts and the host are
        // disposed, so the File.Delete at the end can run.
        await using (var host = new TestHost(configure: s => s.AddDbContextFactory<POSDbContext>(o => o.UseSqlite($"Data Source={file};Pooling=false"))))
        {
            await using (var db = await host.Get<ISqliteWasmDbContextFactory<POSDbContext>>().CreateDbContextAsync())
            {
                // The nested lists and the delivery policy are each checked below, so GetProfile
                // has to return them loaded along with the profile.
                db.PosProfile.Add(new PosProfileView
                {
                    Id = 3,
                    LocationId = 2,
                    PosProfilePolicies = [new PosProfilePolicyView { PolicyId = 30, IsActive = true }],
                    PosDeliveryPolicies = new PosDeliveryProfileView(),
                    PosProfilePayments = [new PosProfilePaymentView()],
                    CustomerServiceDevices = [new CustomerServiceDeviceView()],
                });
                db.WhatsAppPolicies.Add(new WhatsAppPolicyView());
                db.InventoryProductsPolicies.Add(new InventoryProductsPolicyView());
                db.PosCurrencies.Add(new Currency { Id = 7, PosCurrencyDenominations = [new PosCurrencyDenominationView(), new PosCurrencyDenominationView()] });
                await db.SaveChangesAsync();
            }

            var profiles = host.Get<BillingProfileService>();
            var profile = await profiles.GetProfile();
            Assert.Equal(2, profile.LocationId);
            Assert.True(profile.PosProfilePolicies.Single(p => p.PolicyId == 30).IsActive);
            Assert.NotNull(profile.PosDeliveryPolicies);
            Assert.Single(profile.PosProfilePayments);
            Assert.Single(profile.CustomerServiceDevices);
            Assert.NotNull(await profiles.GetCompanyWhatsAppPolicies());
            Assert.NotNull(await profiles.GetInventoryProductsPolicy());
            Assert.Equal(2, (await profiles.GetCurrencies()).Single(c => c.Id == 7).PosCurrencyDenominations.Count);
        }
        // This runs after the host is disposed; TestHost deletes only its own store file, so this
        // file still exists only if the writes went to it.
        Assert.True(File.Exists(file));
        File.Delete(file);
    }
}
