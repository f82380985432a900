/*
 * Wraps the REST routes under api/Machines in typed async calls for fetching, listing, creating,
 * updating and deleting machines, plus listing machine devices and allowed machines. Each method
 * builds a relative URL, passes it to the shared HttpClientHelper and returns the result
 * deserialized into the requested view type. Every call passes true as the helper's last argument,
 * and the class keeps no state beyond the injected helper.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;
namespace GaldaTra.Common.Services.POSServices
{
    public class MachineService
    {
        private readonly HttpClientHelper httpClientHelper;

        public MachineService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }
         
        /// <summary>
        /// The id is inserted into the path, so api/Machines/5 fetches machine 5.
        /// </summary>
        public async Task<MachineView> GetMachine(int Id)
        {
            return await httpClientHelper.Get<MachineView>($"api/Machines/{Id}", true);
        }
        public async Task<List<MachineDeviceView>> GetMachineDevices()
        {
            return await httpClientHelper.Get<List<MachineDeviceView>>("api/Machines/GetMachineDevices", true);
        }
         
        public async Task<MachineView> GetMachineByName(string Name)
        {
            // The name goes into the path without escaping, unlike the search string in
            // GetMachines.
            return await httpClientHelper.Get<MachineView>($"api/Machines/GetMachineByName/{Name}", true);
        }

        public async Task<PagedList<MachineView>> GetMachines(PaginationParams paginationParams)
        {
            // A null SearchString becomes empty, and escaping keeps spaces and ampersands from
            // breaking the query, e.g. "a b" becomes a%20b.
            return await httpClientHelper.Get<PagedList<MachineView>>($"api/Machines?SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}", true);
        }

        public async Task<MachineView> AddMachine()
        {
            // Posts to the same route as the other overload but sends no machine body.
            return await httpClientHelper.Add<MachineView>("api/Machines", true);
        }

        public async Task<MachineView> AddMachine(MachineView NewMachine)
        {
            return await httpClientHelper.Add<MachineView, MachineView>("api/Machines", NewMachine, true);
        }

        public async Task<MachineView> DeleteMachine(int Id)
        {
            return await httpClientHelper.Delete<MachineView>($"api/Machines/{Id}", true);
        }

        public async Task<MachineView> UpdateMachine(MachineView machine)
        {
            // The machine goes in the body; the route itself carries no id.
            return await httpClientHelper.Update<MachineView, MachineView>("api/Machines", machine, true);
        }

        public async Task<AllowedMachinesView> GetAllowedMachines()
        {
            return await httpClientHelper.Get<AllowedMachinesView>("api/Machines/AllowedMachines", true);
        }

    }
}
