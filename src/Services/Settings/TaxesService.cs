/*
 * Wraps tax endpoints in HttpClientHelper calls for listing tax types, adding, updating and
 * deleting taxes, and listing taxes for a company. Only GetTaxTypes changes the exceptions callers
 * see.
 */
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;


namespace GaldaTra.Common.Services.Settings;

public class TaxesService
{
    private readonly HttpClientHelper _httpClientHelper;


    public TaxesService(HttpClientHelper httpClientHelper)
    {
        _httpClientHelper = httpClientHelper;

    }
    public async Task<IEnumerable<TaxTypesView>> GetTaxTypes()
    {
        try
        {
            return await _httpClientHelper.Get<IEnumerable<TaxTypesView>>("api/Taxes/Types", true);
        }
        catch (Exception ex)
        {
            // Rewraps any failure as a plain Exception with the same message, dropping the
            // original exception type.
            throw new Exception(ex.Message);
        }
    }
    public async Task<TaxesView> AddTax(TaxesView taxes, byte? Id)
    {
        // A null Id interpolates as an empty string, giving customcompany= with no value, while an
        // Id of 3 gives customcompany=3.
        return await _httpClientHelper.Add<TaxesView, TaxesView>($"/api/Taxes?customcompany={Id}", taxes, true);
    }
    public async Task<TaxesView> UpdateTax(TaxesView taxes)
    {
        return await _httpClientHelper.Update<TaxesView, TaxesView>($"/api/Taxes/{taxes.Id}", taxes, true);
    }
    public async Task DeleteTax(byte id)
    {
        try
        {

            await _httpClientHelper.Delete($"api/Taxes/{id}", true);
        }
        catch (Exception)
        {

            throw;
        }
    }
    public async Task<IEnumerable<TaxesView>> GetTaxesForCompany(byte? CompanyId)
    {
        // Same nullable handling as AddTax: a null CompanyId sends CompanyId= with no value.
        return await _httpClientHelper.Get<IEnumerable<TaxesView>>($"api/Taxes/GetTaxesForCompany?CompanyId={CompanyId}", true);
    }

}
