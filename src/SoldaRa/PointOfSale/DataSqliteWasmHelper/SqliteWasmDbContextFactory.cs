using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;

namespace SoldaRa.PointOfSale.DataSqliteWasmHelper;

/// <summary>
/// Opens contexts over the SQLite file that the registered options name, creating its tables the
/// first time.
/// </summary>
public class SqliteWasmDbContextFactory<TContext>(IDbContextFactory<TContext> factory) : ISqliteWasmDbContextFactory<TContext>
    where TContext : DbContext
{
    private bool _created;

    public async Task<TContext> CreateDbContextAsync()
    {
        var context = await factory.CreateDbContextAsync();
        if (!_created)
        {
            await context.Database.EnsureCreatedAsync();
            _created = true;
        }
        return context;
    }
}
