/*
 * Turns a numeric StatusId into a name: on every parameter update it asks the injected statuses
 * service and stores the returned name.
 */
using Microsoft.AspNetCore.Components;
using EldeLin.Blazor.Shared.Services.InventoryServices.Transaction;

namespace GaldaTra.Common.Components.Utilities
{
	public partial class InventoryStatus
	{
		[Parameter]
		public byte StatusId { get; set; }

		[Inject]
		private InventoryStatusesService InventoryStatusesService { get; set; } = null!;

		private string StatusName { get; set; } = string.Empty;

		protected override void OnParametersSet()
		{
			StatusName = InventoryStatusesService.GetStatusName(StatusId);
		}
	}
}
