/*
 * Thin wrappers over HttpClientHelper for unit-of-measure endpoints: listing units, base units,
 * categories and types, filtering units by category, usage checks, and create, update and delete
 * for units and categories. Category writes build their own UnitCategoryDto from a name rather
 * than taking a DTO from the caller.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.UOM;

namespace GaldaTra.Common.Services.Settings;

public class UnitsOfMeasureService
{

    private readonly HttpClientHelper _clientHelper;
    public UnitsOfMeasureService(HttpClientHelper clientHelper)
    {
        _clientHelper = clientHelper;
    }
    
    public async Task<IEnumerable<UnitOfMeasureDto>> GetUnits()
    {
        return await _clientHelper.Get<IEnumerable<UnitOfMeasureDto>>("api/UnitsOfMeasure/Units",true);
    }

    public async Task<List<UnitOfMeasureDto>> BaseUnits()
    {
        return await _clientHelper.Get<List<UnitOfMeasureDto>>("api/UnitsOfMeasure/BaseUnits", true);

    }
    public async Task<IEnumerable<UnitCategoryDto>> GetCategories()
    {
        return await _clientHelper.Get< IEnumerable<UnitCategoryDto>>("api/UnitsOfMeasure/categories", true);
    }

    public async Task<IEnumerable<UnitTypeDto>> getUnitTypes()
    {
        return await _clientHelper.Get< IEnumerable<UnitTypeDto>>("api/UnitsOfMeasure/Types", true);
    }



    public async Task<IEnumerable<UnitOfMeasureDto>> GetUnitsByCategory(int id)
    {
        return await _clientHelper.Get<IEnumerable<UnitOfMeasureDto>>($"api/UnitsOfMeasure/UnitsByCategory/{id}", true);
    }

    public async Task<int> CheckCategoryUsage(int id)
    {
        // Returns the int the server sends for the given category id; CheckUnitUsage mirrors this
        // for units.
        return await _clientHelper.Get<int>($"api/UnitsOfMeasure/CheckCategoryUsage/{id}",true);
    }
    public async Task<int> CheckUnitUsage(int id)
    {
        return await _clientHelper.Get<int>($"api/UnitsOfMeasure/CheckUnitUsage/{id}", true);
    }
    public async Task<UnitCategoryDto> UpdateCategory(int id, string name)
    {
        // The body is an empty DTO, and the new name travels only in the query string. It is
        // escaped so that, for example, "Mass & Weight" becomes Mass%20%26%20Weight, and a null
        // name becomes an empty value.
        UnitCategoryDto category=new();
        return await _clientHelper.Update<UnitCategoryDto,UnitCategoryDto>($"api/UnitsOfMeasure/updateCategory/{id}?name={Uri.EscapeDataString(name ?? string.Empty)}", category, true);
    }
    public async Task UpdateUnit(UnitOfMeasureDto Unit)
    {
        // Uses the single-type-argument Update overload and awaits it without returning a result;
        // CreateUnit does the same with Add.
        await _clientHelper.Update<UnitOfMeasureDto>($"api/UnitsOfMeasure/updateUnit/{Unit.Id}", Unit,true);
    }

    public async Task CreateUnit(UnitOfMeasureDto Unit)
    {

        await _clientHelper.Add<UnitOfMeasureDto>($"api/UnitsOfMeasure/newUnit", Unit,true);

    }


    public async Task<UnitCategoryDto> CreateCategory(string name)
    {
        // Only CategoryName is set, so every other field is posted with its default value.
        UnitCategoryDto category=new();
        category.CategoryName = name;
        return await _clientHelper.Add<UnitCategoryDto,UnitCategoryDto>($"api/UnitsOfMeasure/newCategory", category, true);

    }
    public async Task DeleteCategory(int id)
    {
        await _clientHelper.Delete($"api/UnitsOfMeasure/deleteCategory/{id}", true);

    }

    public async Task DeleteUnit(int id)
    {
        await _clientHelper.Delete($"api/UnitsOfMeasure/deleteUnit/{id}", true);

    }
}
