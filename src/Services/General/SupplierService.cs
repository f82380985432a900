/*
 * Reads and changes suppliers and the currencies tied to them, partly through the raw HttpClient
 * and partly through HttpClientHelper. The raw-client methods check the status code themselves and
 * throw an Exception that carries the status code and the response body. GetSuppliers and
 * GetSupplier treat 204 No Content as success, returning an empty list or null. No data is kept
 * between calls.
 */
using System.Net;
using System.Net.Http.Json;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Partners;

namespace GaldaTra.Common.Services.General;

public class SupplierService
{
    /// <summary>
    /// Used directly by the methods that inspect the response status themselves; the helper is used
    /// for the rest.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly HttpClientHelper _httpClientHelper;

    public SupplierService(HttpClient httpClient, HttpClientHelper httpClientHelper)
    {
        _httpClient = httpClient;
        _httpClientHelper = httpClientHelper;
    }

    public async Task<IEnumerable<SupplierDto>> GetSuppliers()
    {
        // This request runs outside the try block, so an exception from sending it reaches the
        // caller as it was thrown.
        var response = await _httpClient.GetAsync("/api/Supplier/GetAllSuppliers");
        try
        {
            if (response.IsSuccessStatusCode)
            {
                return response.StatusCode == HttpStatusCode.NoContent ?
                       Enumerable.Empty<SupplierDto>() :
                       await response.Content.ReadFromJsonAsync<IEnumerable<SupplierDto>>();
            }
            else
            {
                string message = await response.Content.ReadAsStringAsync();
                throw new Exception($"Http status code: {response.StatusCode} message: {message}");
            }
        }
        catch (Exception ex)
        {
            // Any failure inside the try, including the status-code exception above, reaches the
            // caller as a plain Exception with only the original message.
            throw new Exception(ex.Message);
        }

    }


    public async Task<SupplierDto> GetSupplier(int id)
    {
        try
        {
            var response = await _httpClient.GetAsync($"/api/Supplier/{id}");
            if (response.IsSuccessStatusCode)
            {
                // A 204 reply gives null, so callers must handle a missing supplier as well as an
                // exception.
                return response.StatusCode == HttpStatusCode.NoContent ?
                       null : await response.Content.ReadFromJsonAsync<SupplierDto>();
            }
            else
            {
                string message = await response.Content.ReadAsStringAsync();
                throw new Exception($"Http status code: {response.StatusCode} message: {message}");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }

    }

    public async Task<SupplierDto> AddSupplier(SupplierDto Supplier)
    {
        return await _httpClientHelper.Add<SupplierDto, SupplierDto>("api/Supplier", Supplier, true);
    }

    public async Task<SupplierDto> UpdateSupplier(SupplierDto Supplier)
    {
        // A failed update throws with the status code and message; otherwise the body is
        // deserialized.
        var response = await _httpClient.PutAsJsonAsync($"/api/Supplier/{Supplier.Id}", Supplier);
        // A failed update throws before any attempt to read a supplier from the body.
        if (!response.IsSuccessStatusCode)
        {
            string message = await response.Content.ReadAsStringAsync();
            throw new Exception($"Http status code: {response.StatusCode} message: {message}");
        }
        return await response.Content.ReadFromJsonAsync<SupplierDto>();
    }

    public async Task<SupplierActionResponseView> DeleteSupplier(int id)
    {
        return await _httpClientHelper.Delete<SupplierActionResponseView>($"/api/Supplier/{id}", true);
    }
    public async Task<bool> SupplierHasTemplate(byte PaymentTemplateId)
    {
        return await _httpClientHelper.Get<bool>($"api/Supplier/PaymentTemplateId?PaymentTemplateId={PaymentTemplateId}", true);
    }

    public async Task<PartnerCurrencyDto> AddSupplierCurrency(int PartnerId, byte CurrencyId)
    {
        PartnerCurrencyDto partnerCurrencyDto = new() { PartnerId = PartnerId, CurrencyId = CurrencyId };
        // The partner and currency ids are sent both in the query string and in the request body.
        return await _httpClientHelper.Add<PartnerCurrencyDto, PartnerCurrencyDto>($"api/Supplier/AddSupplierCurrency?PartnerId={PartnerId}&CurrencyId={CurrencyId}", partnerCurrencyDto, true);
    }

    public async Task DeleteSupplierCurrency(int PartnerId, byte CurrencyId)
    {
        // Completes without reading the response returned by the server.
        await _httpClient.DeleteAsync($"api/Supplier?PartnerId={PartnerId}&CurrencyId={CurrencyId}");
    }

    public async Task<IEnumerable<PartnerCurrencyDto>> GetSupplierCurrencies(int PartnerId)
    {
        return await _httpClientHelper.Get<IEnumerable<PartnerCurrencyDto>>($"api/Supplier/GetSupplierCurrencies?PartnerId={PartnerId}", true);
    }
}
