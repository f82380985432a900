using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;

namespace GaldaTra.Common.Services.Settings;

/// <summary>
/// Company settings client for the administration screens, which add the calls they make.
/// </summary>
public class CompanyService(HttpClientHelper httpClientHelper)
{
    public async Task<CompaniesView> GetCompany(int companyId) => await httpClientHelper.Get<CompaniesView>($"api/Company/{companyId}");

    /// <summary>
    /// The stored logo at the given relative path, read back as base64 for the preview.
    /// </summary>
    public async Task<ProductImageBase64> GetBase64Logo(string path, int companyId)
        => await httpClientHelper.Get<ProductImageBase64>($"api/Company/Base64CompanyLogo/{companyId}?RelativePath={path}");
}
