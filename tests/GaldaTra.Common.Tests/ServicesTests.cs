/*
 * Checks that every service RegisterServices adds can be resolved from the test host's container,
 * and how a translated message places its bracketed values.
 */
using GaldaTra.Common;
using GaldaTra.Common.Extensions;
using Microsoft.Extensions.DependencyInjection;
using SoldaRa.PointOfSale.Data;
using SoldaRa.Shared.ViewModels;

namespace GaldaTra.Common.Tests;

public class ServicesTests
{
    [Fact]
    public async Task RegisterServices_resolves_every_type_it_registers()
    {
        await using var host = new TestHost();
        var registered = new ServiceCollection().RegisterServices(new ApplicationSettings());
        foreach (var type in registered.Select(d => d.ServiceType).Distinct())
        {
            // Open generic types are closed so they can be resolved: single-parameter ISqliteWasm
            // ones with POSDbContext, and every other with object for each of its type parameters.
            var service = type.IsGenericTypeDefinition
                ? type.MakeGenericType(type.GetGenericArguments().Length == 1 && type.Name.StartsWith("ISqliteWasm") ? [typeof(POSDbContext)] : type.GetGenericArguments().Select(_ => typeof(object)).ToArray())
                : type;
            Assert.NotNull(host.Context.Services.GetRequiredService(service));
        }
    }

    [Fact]
    public void A_translation_puts_each_value_in_its_own_numbered_slot()
    {
        var arabic = new Dictionary<string, string> { ["Please check ([s1]) at row: [s2]"] = "السطر [s2]: تحقق من ([s1])" };
        // The bracketed values fill [s1] and [s2] in order (Cost, then 3) and then land wherever
        // the Arabic text puts those slots.
        Assert.Equal("السطر 3: تحقق من (Cost)", arabic.ReplaceAndTranslateTxt2("Please check ([Cost]) at row: [3]"));
    }
}
