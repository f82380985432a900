/*
 * Gives client-side access to location, company, location-type, shipment-method and report-header
 * endpoints, mixing raw HttpClient calls with HttpClientHelper calls. It talks to two route
 * families, api/Location with the LocationViewModel shape and api/Locations with the LocationsView
 * shape, which is why UpdateLocation and DeleteLocation each have two overloads told apart by
 * parameter type. The locations property is a cached list that StoreCompanyLocations replaces and
 * that CreateLocation refreshes after a successful post. Most raw GET methods share one pattern: a
 * 204 yields an empty sequence or null, another success status is read as JSON, and any other
 * status throws with the status code and response body.
 */
using System.Net.Http.Json;
using System.Net;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Services.Settings;

public class LocationsService
{
    private readonly HttpClient httpClient;
    private readonly HttpClientHelper httpClientHelper;

    /// <summary>
    /// Cached list of locations; StoreCompanyLocations replaces it wholesale, so references taken
    /// earlier keep pointing at the old list.
    /// </summary>
    public List<LocationViewModel> locations { get; set; } = new();

    public LocationsService(HttpClient httpClient, HttpClientHelper httpClientHelper)
    {
        this.httpClient = httpClient;
        this.httpClientHelper = httpClientHelper;
    }
    public async Task CreateLocation(LocationViewModel location)
    {
        // A rejected location throws here, so the cache is only reloaded after a successful create.
        var response = await httpClient.PostAsJsonAsync("api/Location/NewLocation", location);
        response.EnsureSuccessStatusCode();
        await StoreCompanyLocations();
    }
    public async Task<bool> DeleteLocation(short id)
    {
        // Goes through the helper and returns its bool; a short argument selects this overload
        // over DeleteLocation(byte).
        return await httpClientHelper.Delete<bool>($"api/Location/DeleteLocation/{id}", true);
    }
    /// <summary>
    /// Template for the GET methods below: 204 counts as a success code, so it is checked first to
    /// return an empty sequence instead of reading JSON from an empty body.
    /// </summary>
    public async Task<IEnumerable<CompanyDto>> GetAllCompanies()
    {
        try
        {
            HttpResponseMessage response = await httpClient.GetAsync("api/Company");
            if (response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.NoContent)
                    return Enumerable.Empty<CompanyDto>();
                return await response.Content.ReadFromJsonAsync<IEnumerable<CompanyDto>>();
            }
            var messageBody = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {messageBody}");
        }
        catch (Exception ex)
        {
            // Every failure, including the status exception just above, is rethrown as a plain
            // Exception carrying only the message, so callers cannot catch it by its original
            // exception type.
            throw new Exception(ex.Message);
        }
    }
    public async Task<IEnumerable<LocationViewModel>> GetAllLocationsOfThisCompany(byte id)
    {
        var response = await httpClient.GetAsync($"api/Location");
        IEnumerable<LocationViewModel> Locations = await response.Content.ReadFromJsonAsync<IEnumerable<LocationViewModel>>();
        return Locations;
    }
    public async Task<IEnumerable<LocationViewModel>> GetLocationsForInventory(byte id)
    {
        // Reads a separate purchases route and, like GetAllLocationsOfThisCompany, reads the JSON
        // without checking the status code first.
        var response = await httpClient.GetAsync($"api/Location/LocationsForPurchaces");
        IEnumerable<LocationViewModel> Locations = await response.Content.ReadFromJsonAsync<IEnumerable<LocationViewModel>>();
        return Locations;
    }
    public async Task<IEnumerable<LocationTypeDto>> GetAllLocationTypes()
    {
        try
        {
            HttpResponseMessage response = await httpClient.GetAsync("api/Location/Locations/Types");
            if (response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.NoContent)
                    return Enumerable.Empty<LocationTypeDto>();
                return await response.Content.ReadFromJsonAsync<IEnumerable<LocationTypeDto>>();
            }
            var messageBody = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {messageBody}");
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    public async Task<IEnumerable<ShipmentMethodDto>> GetShipmentMethods(int skip, int take)
    {
        try
        {
            // skip and take select the window; for example, skip 20 and take 10 request
            // ?skip=20&take=10.
            HttpResponseMessage response = await httpClient.GetAsync($"api/Location/Locations/ShipmentMethods?skip={skip}&take={take}");
            if (response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.NoContent)
                    return Enumerable.Empty<ShipmentMethodDto>();
                return await response.Content.ReadFromJsonAsync<IEnumerable<ShipmentMethodDto>>();
            }
            var messageBody = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {messageBody}");
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    public async Task StoreCompanyLocations()
    {
        // GetFromJsonAsync throws on a non-success status before the assignment, so a failed fetch
        // leaves the previous cache in place.
        var response = await httpClient.GetFromJsonAsync<List<LocationViewModel>>($"api/Location/Locations");
        locations = response;
    }
    public async Task<LocationViewModel> GetSingleLocation(short id)
    {

        var response = await httpClient.GetFromJsonAsync<LocationViewModel>($"api/Location/Locations/{id}");

        return response;
    }
    /// <summary>
    /// Fetches the same api/Location/Locations list as StoreCompanyLocations but returns it without
    /// touching the cache.
    /// </summary>
    public async Task<IEnumerable<LocationViewModel>> ReturnLocations()
    {
        try
        {

            HttpResponseMessage response = await httpClient.GetAsync("api/Location/Locations");
            if (response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.NoContent)
                    return Enumerable.Empty<LocationViewModel>();
                return await response.Content.ReadFromJsonAsync<IEnumerable<LocationViewModel>>();
            }
            var messageBody = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {messageBody}");
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }

    }

    public async Task<LocationViewModel> UpdateLocation(LocationViewModel Location)
    {
        // Overload for the api/Location route family; the LocationsView overload further down uses
        // a raw PUT on api/Locations instead.
        return await httpClientHelper.Update<LocationViewModel, LocationViewModel>($"api/Location/UpdateLocation/{Location.Id}", Location, true);
    }

    public async Task<IEnumerable<LocationViewModel>> ReturnShopLocations()
    {
        // Uses the api/Locations family through the helper, asking for a List and handing it back
        // as a sequence.
        return await httpClientHelper.Get<List<LocationViewModel>>($"api/Locations/Shops", true);
    }
    public async Task<IEnumerable<LocationsView>> GetAllLocations()
    {
        return await httpClientHelper.Get<IEnumerable<LocationsView>>($"api/Locations/All", true);
    }


    public async Task<IEnumerable<LocationsView>> GetLocations()
    {
        try
        {

            // Same status pattern as above, over the api/Locations family, yielding LocationsView
            // items.
            HttpResponseMessage response = await httpClient.GetAsync("api/Locations");


            if (response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.NoContent)
                    return Enumerable.Empty<LocationsView>();
                return await response.Content.ReadFromJsonAsync<IEnumerable<LocationsView>>();
            }
            var messageBody = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {messageBody}");
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }

    }

    public async Task<PagedList<LocationsView>> GetLocationsV2(PaginationParams paginationParams)
    {
        // The search text is escaped so it stays one query value; for example, "a&b c" becomes
        // a%26b%20c, and a null search is sent as an empty SearchString.
        return await httpClientHelper.Get<PagedList<LocationsView>>($"api/Locations/V2?SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}", true);

    }

    public async Task<IEnumerable<LocationsTypesView>> GetLocationsTypes()
    {
        try
        {

            HttpResponseMessage response = await httpClient.GetAsync("api/Locations/LocationsTypes");


            if (response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.NoContent)
                    return Enumerable.Empty<LocationsTypesView>();
                return await response.Content.ReadFromJsonAsync<IEnumerable<LocationsTypesView>>();
            }
            var messageBody = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {messageBody}");
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }

    }


    /// <summary>
    /// Unlike the sequence readers, a 204 here yields null, so callers must check the result before
    /// using it.
    /// </summary>
    public async Task<LocationsView> GetLocation(byte id)
    {
        try
        {
            HttpResponseMessage response;
            response = await httpClient.GetAsync($"api/Locations/{id}");


            if (response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.NoContent)
                    return null;
                return await response.Content.ReadFromJsonAsync<LocationsView>();
            }
            var messageBody = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {messageBody}");
        }
        catch (Exception)
        {
            // Rethrows unchanged, keeping the original exception type and stack trace, unlike the
            // wrapping catches earlier in the class.
            throw;
        }
    }
    public async Task<IEnumerable<LocationsView>> GetCompanyLocations(byte companyId)
    {
        try
        {
            HttpResponseMessage response;
            response = await httpClient.GetAsync($"api/Locations/GetCompanyLocations/{companyId}");


            if (response.IsSuccessStatusCode)
            {
                // A 204 returns null rather than an empty sequence, so enumerating the result
                // without a null check can throw.
                if (response.StatusCode == HttpStatusCode.NoContent)
                    return null;
                return await response.Content.ReadFromJsonAsync<IEnumerable<LocationsView>>();
            }
            var messageBody = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {messageBody}");
        }
        catch (Exception)
        {
            throw;
        }
    }
    public async Task<PagedList<LocationsView>> GetCompanyLocationsV2(byte companyId, PaginationParams paginationParams)
    {
        try
        {
            // Same paging and escaping as GetLocationsV2, scoped to one company by the route
            // segment.
            return await httpClientHelper.Get<PagedList<LocationsView>>($"api/Locations/GetCompanyLocations/V2/{companyId}?SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}", true);
        }
        catch (Exception)
        {
            throw;
        }
    }
    public async Task<LocationsView> AddLocation(LocationsView locationsView)
    {
        try
        {

            // The leading slash resolves this path from the root of the client's base address
            // host, unlike the relative paths used elsewhere in the class.
            HttpResponseMessage response = await httpClient.PostAsJsonAsync("/api/Locations", locationsView);
            // Throws HttpRequestException on a non-success status before any attempt to read the
            // body.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<LocationsView>();

        }
        catch (Exception)
        {
            throw;
        }
    }
    public async Task<LocationsView> UpdateLocation(LocationsView locationsView)
    {
        try
        {
            // PUT to api/Locations/{Id}; the route id is read from the object, so it must be set
            // before calling.
            HttpResponseMessage response = await httpClient.PutAsJsonAsync("api/Locations/" + locationsView.Id.ToString(), locationsView);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<LocationsView>();

        }
        catch (Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// A byte argument, or an int constant that fits in a byte, binds here rather than to
    /// DeleteLocation(short), because byte converts implicitly to short.
    /// </summary>
    public async Task<LocationsView> DeleteLocation(byte id)
    {
        HttpResponseMessage response = await httpClient.DeleteAsync($"api/Locations/{id}");

        // A non-success status throws with the status and body; a 204 answer returns null.
        if (!response.IsSuccessStatusCode)
            throw new Exception($"Http status code: {response.StatusCode} message: {await response.Content.ReadAsStringAsync()}");
        if (response.StatusCode == HttpStatusCode.NoContent)
            return null;
        return await response.Content.ReadFromJsonAsync<LocationsView>();
    }
    public async Task<IEnumerable<DocumentHeaderForReportsViewModel>> getAllReports(short id)
    {
        // The short id is sent as the locationid query value; for example, 7 gives
        // AllReports?locationid=7.
        return await httpClientHelper.Get<IEnumerable<DocumentHeaderForReportsViewModel>>($"api/DocumentTypes/AllReports?locationid={id}", true);
    }

}
