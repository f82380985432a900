using Microsoft.EntityFrameworkCore;

namespace SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;

/// <summary>
/// Hands out a new context over the POS SQLite store for each unit of work; the caller disposes it.
/// </summary>
public interface ISqliteWasmDbContextFactory<TContext> where TContext : DbContext
{
    Task<TContext> CreateDbContextAsync();
}
