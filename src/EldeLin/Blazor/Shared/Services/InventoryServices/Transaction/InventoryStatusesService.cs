/*
 * Keeps document statuses in memory after fetching them once. GetStatusName reads only that list,
 * so it returns "" for every id until GetStatuses has loaded it.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Documents;

namespace EldeLin.Blazor.Shared.Services.InventoryServices.Transaction
{
    public class InventoryStatusesService(HttpClientHelper httpClientHelper)
    {
        public List<DocumentStatus> documentStatuses { get; set; } = new List<DocumentStatus>();
        public async Task<List<DocumentStatus>> GetStatuses()
        {
            if (documentStatuses.Count == 0)
            {
                // Fetched only while the list is empty; an empty reply means the next call fetches
                // again.
                documentStatuses = await httpClientHelper.Get<List<DocumentStatus>>("api/Dashboard/GetStatus", true);
            }
            return documentStatuses;
        }

        public string GetStatusName(byte StatusId)
        {
            DocumentStatus? status = documentStatuses.FirstOrDefault(x => x.Id == StatusId);
            // An id not in the list gives "".
            return status?.StatusName ?? "";
        }
    }
}
