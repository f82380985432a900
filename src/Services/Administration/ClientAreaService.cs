/*
 * Calls the client area and email handler endpoints through HttpClientHelper for the current
 * tenant. It reads the tenant's details and termination reasons, and sends refund and machine
 * upgrade requests. Each method awaits one helper call and returns its result without handling
 * errors.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Dashboard;
using System.Net.Http;
using System.Threading.Tasks;
using GaldaTra.Common.ViewModels.RequestViewModel;
using System.Collections.Generic;
using System;

namespace GaldaTra.Common.Services.Administration
{
    public class ClientAreaService
    {
        private readonly HttpClientHelper httpClientHelper;

        public ClientAreaService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<TenantMinimalView> GetTenantDetails()
        {
            return await httpClientHelper.Get<TenantMinimalView>("api/ClientArea",true);
        }

        public async Task<List<TenantTerminationReasonView>> GetTerminationReasons()
        {
            return await httpClientHelper.Get<List<TenantTerminationReasonView>>("api/ClientArea/TerminationReasons", true);
        }
        
        /// <summary>
        /// Posts the tenant data to the email handler endpoint rather than the client area one, and
        /// the result comes back untyped as dynamic.
        /// </summary>
        public async Task<dynamic> AddRefundReqquest(TenantMinimalView TenantMinimalData)
        {
            return await httpClientHelper.Add<TenantMinimalView, dynamic>("api/EmailHandler", TenantMinimalData, true);
        }
        public async Task<TenantMinimalView> AddUpgradeRequest(TenantMachineUpgradeRequest Request)
        {
            return await httpClientHelper.Add<TenantMinimalView, TenantMachineUpgradeRequest>("api/ClientArea", Request, true);
        }
    }
}
