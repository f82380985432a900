/*
 * Reads and updates policy setup records through HttpClientHelper. One call lists all policies,
 * two fetch a single policy by byte id from separate Policy and PolicyV2 routes into the same
 * Policy type, and one sends an edited policy back.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Services.Product;

public class PolicySetupService

{

    private readonly HttpClientHelper httpClientHelper;

    public PolicySetupService(HttpClientHelper httpClientHelper)
    {
        this.httpClientHelper = httpClientHelper;
    }

    public async Task<IEnumerable<PolicySetupViewModel>> GetAllPolicies()
    {
        return await httpClientHelper.Get<IEnumerable<PolicySetupViewModel>>("api/PolicySetup/AllPolicies", true);
    }
    public async Task<GaldaTra.Common.ViewModels.GeneralViewModels.Policy> getSinglePolicy(byte Id)
    {
        return await httpClientHelper.Get<Policy>($"api/PolicySetup/Policy/{Id}", true);
    }
    public async Task<GaldaTra.Common.ViewModels.GeneralViewModels.Policy> getSinglePolicyV2(byte Id)
    {
        return await httpClientHelper.Get<Policy>($"api/PolicySetup/PolicyV2/{Id}", true);
    }

    public async Task<Policy> UpdatePolicy(Policy newPolicy)
    {
        // The route id is read from the policy itself, so a null argument throws before any
        // request is made.
        return await httpClientHelper.Update<Policy,Policy>($"api/PolicySetup/UpdatePolicy/{newPolicy.Id}", newPolicy, true);
    }
}
