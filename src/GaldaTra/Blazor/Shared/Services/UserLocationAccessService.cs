/*
 * Client-side wrapper over the location-access HTTP endpoints: each method builds a relative api
 * path, hands it to HttpClientHelper and returns the deserialized result. The user's own location
 * list is cached in UserDataHelper through the UserLocations property, so every holder of the same
 * helper instance sees one shared list. GetUserLocations fills that cache on first use and filters
 * it locally on later calls.
 */
using Microsoft.IdentityModel.Tokens;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Blazor.Shared.Services;

public class UserLocationAccessService(HttpClientHelper httpClient,UserDataHelper _UserDataHelper)
{
    /// <summary>
    /// Reads and writes go straight to UserDataHelper and this class keeps no copy, so setting it
    /// to null or an empty list makes the next GetUserLocations call fetch again.
    /// </summary>
    public IEnumerable<UserLocationAccessView>? UserLocations
    {
        get { return _UserDataHelper.UserLocations; }
        set { _UserDataHelper.UserLocations = value; }
    }
    public async Task<IEnumerable<UserLocationAccessView>?> GetLocationsByUserId(int userId) => await httpClient.Get<IEnumerable<UserLocationAccessView>?>($"api/UserLocationAccess/LocationsAccess/{userId}");
    public async Task<IEnumerable<LocationsView>?> GetNonUserLocations(int userId) => await httpClient.Get<IEnumerable<LocationsView>?>($"api/UserLocationAccess/GetNonUserLocations/{userId}");
    public async Task<List<LocationViewModel>?> GetCompanyLocations()
    {
        try
        {
            return await httpClient.Get<List<LocationViewModel>?>("api/Location/Locations");
        }
        catch { throw; }
    }
    /// <summary>
    /// The record's Id goes into the path and the whole record is sent as the body.
    /// </summary>
    public async Task<UserLocationAccessView> UpdateDefaultLocation(UserLocationAccessView location) => await httpClient.Update<UserLocationAccessView, UserLocationAccessView>($"api/UserLocationAccess/UpdateUserLocationAccess/{location.Id}", location);
    /// <summary>
    /// Only the location id travels in the path; the body is the constant true.
    /// </summary>
    public async Task<UserLocationAccessView> SetDefaultLocation(short locationId) => await httpClient.Update<UserLocationAccessView>($"api/UserLocationAccess/SetDefaultLocation/{locationId}",true);
    public async Task<UserLocationAccessView?> GetLocationById(short LocationAccessId) => await httpClient.Get<UserLocationAccessView?>($"api/UserLocationAccess/LocationAccess/{LocationAccessId}");
    public async Task<IEnumerable<UserLocationAccessView>> GetUserLocations(bool isInventoryOnly = false)
    {
        // IsNullOrEmpty treats both null and an empty list as not loaded, so a user with no
        // locations triggers a request on every call.
        if (UserLocations.IsNullOrEmpty())
        {
            // The request always asks for the full list and the inventory filter below runs on the
            // cached copy, so one cache serves both kinds of caller.
            UserLocations = await httpClient.Get<IEnumerable<UserLocationAccessView>>($"api/Helper/GetUserLocations?isInventoryOnly={false}");
        }
        var locations = UserLocations ?? [];
        if (isInventoryOnly)
        {
            // Where is lazy and runs each time the result is enumerated; for example, a cache of
            // three locations with one marked IsInventory yields one item.
            locations = locations.Where(l => l.IsInventory);
        }
        return locations;
    }
    public async Task<UserLocationAccessView> AddUserLocatioin(UserLocationAccessView UserLocationAccessViewModel) => await httpClient.Update<UserLocationAccessView, UserLocationAccessView>("api/UserLocationAccess/AddUserLocation", UserLocationAccessViewModel);
    public async Task<UserLocationAccessView> DeleteUserLocatioin(UserLocationAccessView UserLocationAccessViewModel) => await httpClient.Update<UserLocationAccessView, UserLocationAccessView>("api/UserLocationAccess/DeleteUserLocation", UserLocationAccessViewModel);
}
