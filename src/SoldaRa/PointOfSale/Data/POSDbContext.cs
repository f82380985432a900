using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.ViewModels.POS;

namespace SoldaRa.PointOfSale.Data;

/// <summary>
/// The POS store: the local SQLite copy of what the till needs offline (profile, users, products,
/// shifts, invoices), filled from the server by SQlitePopulatorHelper.
/// </summary>
public class POSDbContext(DbContextOptions<POSDbContext> options) : DbContext(options)
{
}
