/*
 * Reads the stored POS invoice design from a database context created for this call. When no
 * design row exists, it returns an unsaved default with fixed caption texts, linked to the
 * lowest-Id company.
 */
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Services.BillingServices
{
	public class PosInvoiceDesignerService
	{
		private readonly ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext;
        public PosInvoiceDesignerService(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext)
        {
			this._POSDbContext = _POSDbContext;
		}
		public async Task<PosInvoiceDesignerView> GetPosInvoiceDesign()
		{
            // The context is disposed when the method returns, so the caller gets the record after
            // its context is gone.
            await using var _PosDbContextTables = await _POSDbContext.CreateDbContextAsync();
			var setting = await _PosDbContextTables.PosInvoiceDesign.FirstOrDefaultAsync();

            if (setting is null)
            {
				// Ordering by Id picks the same company each time. With no companies, CompanyId
				// falls back to 0.
				var comp = await _PosDbContextTables.Company.OrderBy(v => v.Id).FirstOrDefaultAsync();

				// The default is never added or saved, so the next call builds it again.
				setting = new()
				{
					Id = 0,
					CompanyId = comp?.Id ?? 0,
					Description = "Description",
					TotalAmount = "Total Amount",
					Paid = "Paid",
					Balance = "Balance",
					Reference = "Reference",
					ReferenceNumber = "Reference Number",
					Comment = "Comment"
				};
			}
            return setting;
		}
	}
}
