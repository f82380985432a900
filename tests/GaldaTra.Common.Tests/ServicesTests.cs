using GaldaTra.Common;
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
            var service = type.IsGenericTypeDefinition
                ? type.MakeGenericType(type.GetGenericArguments().Length == 1 && type.Name.StartsWith("ISqliteWasm") ? [typeof(POSDbContext)] : type.GetGenericArguments().Select(_ => typeof(object)).ToArray())
                : type;
            Assert.NotNull(host.Context.Services.GetRequiredService(service));
        }
    }
}
