using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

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

    /// <summary>
    /// The company the user works in (the CompanyId header), as the company profile edits it.
    /// </summary>
    public async Task<CompaniesView> GetDefaultCompany() => await httpClientHelper.Get<CompaniesView>("api/Company/DefaultCompany");

    public async Task<IEnumerable<LanguagesView>> GetLanguages() => await httpClientHelper.Get<IEnumerable<LanguagesView>>("api/Company/Languages");

    public async Task<CompaniesView> UpdateCompany(CompaniesView company) => await httpClientHelper.Update<CompaniesView, CompaniesView>($"api/Company/{company.Id}", company);

    public async Task<PagedList<CompaniesView>> GetCompaniesV2(PaginationParams paginationParams)
        => await httpClientHelper.Get<PagedList<CompaniesView>>($"api/Company/V2?SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}&PageNumber={paginationParams.PageNumber}&PageSize={paginationParams.PageSize}");

    /// <summary>
    /// The companies a user belongs to, each with the user's locations in it.
    /// </summary>
    public async Task<IEnumerable<UserCompanyView>> GetUserCompanies(int userId) => await httpClientHelper.Get<IEnumerable<UserCompanyView>>($"api/Company/UserCompanies/{userId}");

    public async Task<UserCompanyView> AddUserCompany(UserCompanyView userCompany) => await httpClientHelper.Add<UserCompanyView, UserCompanyView>("api/Company/UserCompany", userCompany);

    public async Task DeleteUserCompany(UserCompanyView userCompany) => await httpClientHelper.Delete($"api/Company/UserCompany?UserId={userCompany.UserId}&CompanyId={userCompany.CompanyId}");

    /// <summary>
    /// Makes the given company the user's main one; the server clears the flag on the others.
    /// </summary>
    public async Task<UserCompanyView> ChangeMainCompany(UserCompanyView userCompany) => await httpClientHelper.Update<UserCompanyView, UserCompanyView>("api/Company/ChangeMainCompany", userCompany);
}
