/*
 * Builds request URLs for the server's TaxDeclaration endpoints and passes them to
 * HttpClientHelper, returning the deserialized headers, details or paged lists. Date and search
 * values are escaped before they go into the query string, and other values are inserted as they
 * are. Nothing is stored between calls; each method makes a single request.
 */
using System.Globalization;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.Reports;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Services.General;

public class TaxDeclarationService
{
    /// <summary>
    /// Shared by every request method here; the instance is supplied by the caller through the
    /// constructor.
    /// </summary>
    private readonly HttpClientHelper httpClientHelper;
    public TaxDeclarationService(HttpClientHelper httpClientHelper)
    {
        this.httpClientHelper = httpClientHelper;
    }
    /// <summary>
    /// A null Id renders as an empty Id= parameter. The dates are formatted with the invariant
    /// culture in sortable form and escaped.
    /// </summary>
    public async Task<List<TaxDeclarationDetailDto>?> GenerateTaxDeclarationDetails(DateTime From, DateTime To, int? Id = null)
    {
        return await httpClientHelper.Get<List<TaxDeclarationDetailDto>?>($"api/TaxDeclaration/Generate?From={Uri.EscapeDataString(From.ToString("s", CultureInfo.InvariantCulture))}&To={Uri.EscapeDataString(To.ToString("s", CultureInfo.InvariantCulture))}&Id={Id}", true);
    }

    public async Task<TaxDeclarationHeaderDto?> GetTaxDeclaration(int Id)
    {
        return await httpClientHelper.Get<TaxDeclarationHeaderDto?>($"api/TaxDeclaration/{Id}", true);
    }

    public async Task<TaxDeclarationHeaderDto?> GetLastTaxDeclaration()
    {
        // Asks the server for its latest entry; no id is sent.
        return await httpClientHelper.Get<TaxDeclarationHeaderDto?>("api/TaxDeclaration/LastEntry", true);
    }

    /// <summary>
    /// SearchString is escaped, so spaces, ampersands or equals signs in it stay part of the search.
    /// </summary>
    public async Task<PagedList<TaxDeclarationDto>?> GetTaxDeclaration(PaginationParams paginationParams)
    {
        // A null SearchString is sent as an empty value, so the parameter is always present.
        return await httpClientHelper.Get<PagedList<TaxDeclarationDto>?>($"api/TaxDeclaration?PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}&SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}", true);
    }

    public async Task<TaxDeclarationHeaderDto?> CreateTaxDeclaration(TaxDeclarationHeaderDto taxDeclarationHeaderDto)
    {
        return await httpClientHelper.Add<TaxDeclarationHeaderDto, TaxDeclarationHeaderDto?>($"api/TaxDeclaration", taxDeclarationHeaderDto, true);
    }

    public async Task<TaxDeclarationHeaderDto?> UpdateTaxDeclaration(TaxDeclarationHeaderDto taxDeclarationHeaderDto)
    {
        // The same route as create; the two calls differ only in that update goes through the
        // helper's Update method and create through Add.
        return await httpClientHelper.Update<TaxDeclarationHeaderDto, TaxDeclarationHeaderDto?>($"api/TaxDeclaration", taxDeclarationHeaderDto, true);
    }

    public async Task<TaxDeclarationHeaderDto?> UpdateTaxDeclarationStatus(int Id, byte status)
    {
        // Only the id and the status value are sent, in the route and the query string; no
        // declaration body goes with the request.
        return await httpClientHelper.Update<TaxDeclarationHeaderDto?>($"api/TaxDeclaration/UpdateStatus/{Id}?status={status}", true);
    }

}
