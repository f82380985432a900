/*
 * Wraps the category endpoints of the API in typed calls, each delegating to the shared
 * HttpClientHelper with the same trailing true argument. The list reads and the add call turn a
 * null result into an empty sequence or a new DTO. The single-item read, update, usage and
 * hierarchy calls return whatever the helper returns.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Categories;

namespace GaldaTra.Common.Services.Product;
public class CategoriesService
{
    private readonly HttpClientHelper _httpClientHelper;

    public CategoriesService(HttpClientHelper httpClientHelper)
    {
        _httpClientHelper = httpClientHelper;
    }

    public async Task<IEnumerable<CategoriesDto>> GetCategories()
    {
        var response = await _httpClientHelper.Get<IEnumerable<CategoriesDto>>("api/Categories", true);
        // A null from the helper becomes an empty sequence, so callers can enumerate without a
        // null check.
        return response ?? Enumerable.Empty<CategoriesDto>();
    }

    public async Task DeleteCategory(int id)
    {
        await _httpClientHelper.Delete($"api/Categories/DeleteCategory/{id}", true);
    }

    public async Task<CategoriesDto> UpdateCategory(int id, CategoriesDto category)
    {
        return await _httpClientHelper.Update<CategoriesDto, CategoriesDto>($"api/Categories/UpdateCategory/{id}", category, true);
    }

    public async Task<CategoriesDto> AddCategory(CategoriesDto newCategory)
    {
        // When the helper yields null, the caller gets a fresh default CategoriesDto rather than
        // null.
        return await _httpClientHelper.Add<CategoriesDto, CategoriesDto>("api/Categories/AddCategory", newCategory, true) ?? new CategoriesDto();
    }
    public async Task<int> CategoryUsage(int Id)
    {
        return await _httpClientHelper.Get<int>($"api/Categories/CategoryUsage/{Id}", true);
    }

    public async Task<List<CategoryHierarchy>> GetCategoryHierarchy(int id)
    {
        return await _httpClientHelper.Get<List<CategoryHierarchy>>($"api/Categories/CategoryHierarchy/{id}",true);
    }

    public async Task<CategoriesDto> GetCategory(int id)
    {
        return await _httpClientHelper.Get<CategoriesDto>($"api/Categories/GetCategory/{id}", true);
    }

    public async Task<IEnumerable<SearchCategories>> GetSearchCategories()
    {
        // Reads the same endpoint as GetCategories but binds the JSON to the SearchCategories
        // shape instead.
        var response = await _httpClientHelper.Get<IEnumerable<SearchCategories>>("api/Categories", true);
        return response ?? Enumerable.Empty<SearchCategories>();
    }

}
