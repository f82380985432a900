/*
 * Lists, creates, updates and deletes price groups, and links a location to a price group.
 * Listing, adding and changing use the raw HttpClient: they check the status code themselves, turn
 * a failure into an Exception carrying the response body, and read JSON from the content. The
 * by-location lookup, the delete and the location update go through HttpClientHelper instead.
 */
using System.Net;
using System.Net.Http.Json;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Products.Pricing;

namespace GaldaTra.Common.Services.Product;
public class PriceGroupService
{
    /// <summary>
    /// Used directly by getPriceGroups, AddPriceGroupsAsync and ChangePriceGroupAsync, which read
    /// the response themselves.
    /// </summary>
    private readonly HttpClient httpClient;
    /// <summary>
    /// Used by the remaining methods, which pass true as the helper's final argument.
    /// </summary>
    private readonly HttpClientHelper _HttpClientHelper;
    public PriceGroupService(HttpClient httpClient, HttpClientHelper httpClientHelper)
    {
        this.httpClient = httpClient;
        _HttpClientHelper = httpClientHelper;
    }

    /// <summary>
    /// The catch replaces any failure with a plain Exception carrying only the original message, so
    /// callers always receive type Exception from this method.
    /// </summary>
    public async Task<IEnumerable<PriceGroups>> getPriceGroups()
    {
        try
        {
            HttpResponseMessage result = await httpClient.GetAsync("api/PriceGroup");

            if (!result.IsSuccessStatusCode)
            {
                string errorMessage = await result.Content.ReadAsStringAsync();
                // Failure text is "Http status code: X message: Y", where Y is the raw response
                // body.
                throw new Exception($"Http status code: {result.StatusCode} message: {errorMessage}");
            }

            // 204 counts as success, so it passes the check above; it is answered with an empty
            // sequence here before any attempt to read JSON from an empty body.
            if (result.StatusCode == HttpStatusCode.NoContent)
            {
                return Enumerable.Empty<PriceGroups>();
            }
            else
            {
                return await result.Content.ReadFromJsonAsync<IEnumerable<PriceGroups>>();
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }

    }


    public async Task<PriceGroups> GetPriceGroupByLocation()
    {
        try
        {
            return await _HttpClientHelper.Get<PriceGroups>("api/PriceGroup/GetPriceGroupByLocation", true);



        }
        catch (Exception ex)
        {
            throw;
        }
    }


    public async Task<PriceGroups> AddPriceGroupsAsync(PriceGroups newPriceGroup)
    {
        try
        {

            var result = await httpClient.PostAsJsonAsync("api/PriceGroup", newPriceGroup);

            if (!result.IsSuccessStatusCode)
            {
                // Here the message is only the response body, without the status code the other
                // methods add.
                throw new Exception(await result.Content.ReadAsStringAsync() ?? "");
            }

            return await result.Content.ReadFromJsonAsync<PriceGroups>();


        }
        catch (Exception ex)
        {
            throw;
        }
    }


    public async Task<PriceGroups> ChangePriceGroupAsync(PriceGroups editedPriceGroup)
    {
        try
        {
            // The id is sent twice, in the path and inside the JSON body.
            var result = await httpClient.PutAsJsonAsync($"api/PriceGroup/updatePriceGroup/{editedPriceGroup.Id}", editedPriceGroup);

            if (!result.IsSuccessStatusCode)
            {
                string errorMessage = await result.Content.ReadAsStringAsync();
                throw new Exception($"Http status code: {result.StatusCode} message: {errorMessage}");
            }

            return await result.Content.ReadFromJsonAsync<PriceGroups>();
        }
        catch (Exception ex)
        {
            throw;
        }
    }


    public async Task DeletePriceGroupAsync(PriceGroups deletePriceGroup)
    {
        try
        {
            // Only the Id of the given group is used; the rest of the object is ignored.
            await _HttpClientHelper.Delete($"api/PriceGroup/deletePriceGroup/{deletePriceGroup.Id}", true);
        }
        catch (Exception ex)
        {
            throw;
        }
    }



    public async Task<LocationDto> UpdateLocationPriceGroup(short locationId, int priceGroupId)
    {

        // Both ids travel in the query and the body is null; the helper's result is read as a
        // LocationDto.
        return await _HttpClientHelper.Update<LocationDto, LocationDto>($"api/PriceGroup/UpdateLocationPriceGroup?locationId={locationId}&priceGroupId={priceGroupId}", null, true);
    }
}
